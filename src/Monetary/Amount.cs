using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Runtime.CompilerServices;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Text.Json.Serialization.Metadata;
using Vogen;
using System;


namespace ProjectLegolas.Monetary
{
    #pragma warning disable
    // ReSharper disable CheckNamespace

    [ExcludeFromCodeCoverage]
    [DebuggerTypeProxy(typeof(AmountDebugView))]
    [DebuggerDisplay("Underlying type: System.Decimal, Value = { _value }")]
    [JsonConverter(typeof(AmountSystemTextJsonConverter))]
    [System.ComponentModel.TypeConverter(typeof(AmountTypeConverter))]
    [GeneratedCode("Vogen", "8.0.0.0")]
    public readonly struct Amount : IEquatable<Amount>, IEquatable<decimal>, IComparable<Amount>, IComparable, IParsable<Amount>, ISpanParsable<Amount>, IUtf8SpanParsable<Amount>, IFormattable, ISpanFormattable, IUtf8SpanFormattable
    {
        private readonly bool _isInitialized;
        private readonly decimal _value;
        
        [DebuggerStepThrough]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public Amount() 
        {
            _isInitialized = false;
            _value = default;
        }

        /// <summary>
        /// Creates a strongly-typed value object of <see cref="Amount"/> from the primitive <see cref="decimal"/>.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static Amount From(decimal value)
        {
            Validation validation = Validate(value);
            if (validation != Validation.Ok)
                ThrowHelper.ThrowWhenValidationFails(validation);
            return new Amount(value);
        }

        [DebuggerStepThrough]
        private Amount(decimal value)
        {
            _value = value;
            _isInitialized = true;
        }

        private static Validation Validate(decimal value)
        {
            #pragma warning disable CS0162 // Unreachable code detected
            return Validation.Ok;
            #pragma warning restore CS0162
        }

        public static bool TryFrom([NotNullWhen(true)] decimal value, [System.Diagnostics.CodeAnalysis.MaybeNullWhen(false)] out Amount vo)
        {
            if (!ReferenceEquals(Validate(value), Validation.Ok))
            {
                vo = default;
                return false;
            }

            vo = new Amount(value);
            return true;
        }

        /// <summary>
        /// Attempts to create a strongly-typed value object of <see cref="Amount"/> from the primitive <see cref="decimal"/>.
        /// Check <see cref="ValueObjectOrError{T}.IsError"/>, then <see cref="ValueObjectOrError{T}.ValueObject"/> or <see cref="ValueObjectOrError{T}.ErrorMessage"/> to see the outcome.
        /// <para>
        /// We don't return <see cref="Vogen.Validation"/> as memory can be lost under heavy GC pressure.
        /// By returning a struct we avoid allocation.
        /// This decision was benchmarked: https://github.com/SteveDunn/Vogen/pull/35
        /// </para>
        /// </summary>
        public static ValueObjectOrError<Amount> TryFrom(decimal value)
        {
            Validation validation = Validate(value);
            if (validation != Validation.Ok)
            {
                return new ValueObjectOrError<Amount>(validation);
            }

            return new ValueObjectOrError<Amount>(new Amount(value));
        }

        /// <summary>
        /// Determines if this value object has been instantiated with the <see langword="default"/> (e.g. <c>new Amount()</c>)
        /// which has an underlying primitive value of 0, and that kind of value object is not usually desired.
        /// <para>
        /// Check <see cref="EnsureInitialized"/> method and the default constructor (e.g. <c>new Amount()</c>)
        /// for information on why you'd be wise to either stop the default constructor from being emitted, or to
        /// use the `Skip-Init` option on the value object.
        ///</para>
        /// <para>
        /// You may wish to call this from a `when` clause in an exception filter in a catch block.
        /// </para>
        /// <example><![CDATA[
        /// catch (Exception ex) when (...e.IsInitialized())...
        /// ]]></example>
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public bool IsInitialized() => _isInitialized;


        /// <summary>
        /// Gets the underlying value.
        /// <remarks>
        /// This property exists for transparency — if you're going to expose a Value Object you better also provide
        /// a way for users to access the underlying value and this is it!
        /// <br />
        /// To get the value, you can use the <see cref="Value"/> property on an instance, but as a developer you should
        /// decide when you want to allow the underlying value to be exposed. You might, for example, create an
        /// extension method that represents what your domain means by its value. As an example, you may prefer
        /// an extension method named `ToGuid`, as that better represents the value.
        /// </remarks>
        /// </summary>
        /// <remarks>
        /// If the value object has been instantiated using the <see langword="default"/>
        /// keyword (or <c>default(Amount)</code>), or it was created without
        /// setting <see cref="IsInitialized"/> to <see langword="true"/>, you
        /// can use this property to ensure the value object has been initialized. If it
        /// hasn't then this property will throw.</remarks>
        /// <exception cref="ValueObjectValidationException">Thrown when the value object
        /// has not been correctly initialized</exception>
        public decimal Value
        {
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            [DebuggerStepThrough]
            get
            {
                EnsureInitialized();
                return _value;
            }
        }

        /// <summary>Allows you to use the explicit operator so your domain code is littered with casts everywhere.</summary>
        public static explicit operator Amount(decimal value) => From(value);

        /// <summary>Allows you to use the explicit operator so your domain code is littered with casts everywhere.</summary>
        public static explicit operator decimal(Amount value) => value.Value;

        [UnconditionalSuppressMessage("Trimming", "IL2046:'RequiresUnreferencedCodeAttribute' annotations must match across all interface implementations or overrides.")]
        [UnconditionalSuppressMessage("Interoperability", "SYSLIB1096:Convert to 'GeneratedComparer'")]
        public bool Equals(Amount other)
        {
            if (!IsInitialized() || !other.IsInitialized())
            {
                return false;
            }

            return EqualityComparer<decimal>.Default.Equals(Value, other.Value);
        }

        public bool Equals(Amount other, IEqualityComparer<Amount> comparer) => comparer.Equals(this, other);

        [UnconditionalSuppressMessage("Interoperability", "SYSLIB1096:Convert to 'GeneratedComparer'")]
        public bool Equals(decimal primitive) => Value.Equals(primitive);

        public override bool Equals(object? obj) => obj is Amount vo && Equals(vo);

        public static bool operator ==(Amount left, Amount right) => left.Equals(right);
        public static bool operator !=(Amount left, Amount right) => !(left == right);
            public static Amount Zero => 
                From(decimal.Zero);

        [UnconditionalSuppressMessage("Trimming", "IL2046:'RequiresUnreferencedCodeAttribute' annotations must match across all interface implementations or overrides.")]
        [UnconditionalSuppressMessage("Interoperability", "SYSLIB1096:Convert to 'GeneratedComparer'")]
        public static bool operator ==(Amount left, decimal right) => left.Value.Equals(right);

        [UnconditionalSuppressMessage("Interoperability", "SYSLIB1096:Convert to 'GeneratedComparer'")]
        [UnconditionalSuppressMessage("Trimming", "IL2046:'RequiresUnreferencedCodeAttribute' annotations must match across all interface implementations or overrides.")]
        public static bool operator ==(decimal left, Amount right) => right.Value.Equals(left);

        public static bool operator !=(decimal left, Amount right) => !(left == right);

        public static bool operator !=(Amount left, decimal right) => !(left == right);
        
        public static Amount operator +(Amount left, Amount right) =>
            From(left.Value + right.Value);
        public static Amount operator -(Amount left, Amount right) =>
            From(left.Value - right.Value);
        public static Amount operator +(Amount left, decimal right) =>
            From(left.Value + right);
        public static Amount operator -(Amount left, decimal right) =>
            From(left.Value - right);
        public static Amount operator -(Amount left) =>
            From(-left.Value);
        public static Amount operator *(Amount left, decimal right) =>
            From(left.Value * right);
        public static Amount operator *(decimal left, Amount right) =>
            From(left * right.Value);
        public static Amount operator *(Amount left, Amount right) =>
            From(left.Value * right.Value);
        public static Amount operator /(Amount left, decimal right) =>
            From(left.Value / right);
        public static Amount operator /(Amount left, Amount right) =>
            From(left.Value / right.Value);            
        public static bool operator >(Amount left, Amount right) =>
            left.Value > right.Value;
        public static bool operator <(Amount left, Amount right) =>
            left.Value < right.Value;
        public static bool operator >=(Amount left, Amount right) =>
            left.Value >= right.Value;
        public static bool operator <=(Amount left, Amount right) =>
            left.Value <= right.Value;
        public static bool operator >(Amount left, decimal right) =>
            left.Value > right;
        public static bool operator <(Amount left, decimal right) =>
            left.Value < right;
        public static bool operator >=(Amount left, decimal right) =>
            left.Value >= right;
        public static bool operator <=(Amount left, decimal right) =>
            left.Value <= right;

        [UnconditionalSuppressMessage("Interoperability", "SYSLIB1096:Convert to 'GeneratedComparer'")]
        public int CompareTo(Amount other) => Value.CompareTo(other.Value);

        public int CompareTo(object? other)
        {
            if (other is null)
            {
                return 1;
            }

            if (other is Amount vo)
            {
                return CompareTo(vo);
            }

            ThrowHelper.ThrowArgumentException("Cannot compare to object as it is not of type Amount", nameof(other));
            return 0;
        }
        
        private static Amount __Deserialize(decimal value)
        {
            Validation validation = Validate(value);
            if (validation != Validation.Ok)
                ThrowHelper.ThrowWhenValidationFails(validation);
            return new Amount(value);
        }

        public static bool TryParse(ReadOnlySpan<byte> utf8Text, [NotNullWhen(true)] out Amount result)
        {
            if (decimal.TryParse(utf8Text, out var value))
            {
                if (!ReferenceEquals(Validate(value), Validation.Ok))
                {
                    result = default;
                    return false;
                }
                result = new Amount(value);
                return true;
            }

            result = default;
            return false;
        }                

        public static bool TryParse(ReadOnlySpan<byte> utf8Text, NumberStyles style, IFormatProvider? provider, [NotNullWhen(true)] out Amount result)
        {
            if (decimal.TryParse(utf8Text, style, provider, out var value))
            {
                if (!ReferenceEquals(Validate(value), Validation.Ok))
                {
                    result = default;
                    return false;
                }

                result = new Amount(value);
                return true;
            }

            result = default;
            return false;
        }

        public static bool TryParse(ReadOnlySpan<byte> utf8Text, IFormatProvider? provider, [NotNullWhen(true)] out Amount result)
        {
            if (decimal.TryParse(utf8Text, provider, out var value))
            {
                if (!ReferenceEquals(Validate(value), Validation.Ok))
                {
                    result = default;
                    return false;
                }

                result = new Amount(value);
                return true;
            }

            result = default;
            return false;
        }

        public static bool TryParse(ReadOnlySpan<char> s, [NotNullWhen(true)] out Amount result)
        {
            if (decimal.TryParse(s, out var value))
            {
                if (!ReferenceEquals(Validate(value), Validation.Ok))
                {
                    result = default;
                    return false;
                }

                result = new Amount(value);
                return true;
            }

            result = default;
            return false;
        }
        public static bool TryParse(ReadOnlySpan<char> s, NumberStyles style, IFormatProvider? provider, [NotNullWhen(true)] out Amount result)
        {
            if (decimal.TryParse(s, style, provider, out var value))
            {
                if (!ReferenceEquals(Validate(value), Validation.Ok))
                {
                    result = default;
                    return false;
                }

                result = new Amount(value);
                return true;
            }

            result = default;
            return false;
        }
        public static bool TryParse(ReadOnlySpan<char> s, IFormatProvider? provider, [NotNullWhen(true)] out Amount result)
        {
            if (decimal.TryParse(s, provider, out var value))
            {
                if (!ReferenceEquals(Validate(value), Validation.Ok))
                {
                    result = default;
                    return false;
                }

                result = new Amount(value);
                return true;
            }

            result = default;
            return false;
        }

        public static bool TryParse(string? s, [NotNullWhen(true)] out Amount result)
        {
            if (decimal.TryParse(s, out var value))
            {
                if (!ReferenceEquals(Validate(value), Validation.Ok))
                {
                    result = default;
                    return false;
                }

                result = new Amount(value);
                return true;
            }

            result = default;
            return false;
        }
        public static bool TryParse(string? s, NumberStyles style, IFormatProvider? provider, [NotNullWhen(true)] out Amount result)
        {
            if (decimal.TryParse(s, style, provider, out var value))
            {
                if (!ReferenceEquals(Validate(value), Validation.Ok))
                {
                    result = default;
                    return false;
                }

                result = new Amount(value);
                return true;
            }

            result = default;
            return false;
        }
        public static bool TryParse(string? s, IFormatProvider? provider, [NotNullWhen(true)] out Amount result)
        {
            if (decimal.TryParse(s, provider, out var value))
            {
                if (!ReferenceEquals(Validate(value), Validation.Ok))
                {
                    result = default;
                    return false;
                }

                result = new Amount(value);
                return true;
            }

            result = default;
            return false;
        }

        public static Amount Parse(ReadOnlySpan<byte> utf8Text, NumberStyles style, IFormatProvider? provider)
        {
            return From(decimal.Parse(utf8Text, style, provider));
        }

        public static Amount Parse(ReadOnlySpan<byte> utf8Text, IFormatProvider? provider)
        {
            return From(decimal.Parse(utf8Text, provider));
        }

        public static Amount Parse(ReadOnlySpan<char> s, NumberStyles style, IFormatProvider? provider)
        {
            return From(decimal.Parse(s, style, provider));
        }

        public static Amount Parse(ReadOnlySpan<char> s, IFormatProvider? provider)
        {
            return From(decimal.Parse(s, provider));
        }

        public static Amount Parse(string s)
        {
            return From(decimal.Parse(s));
        }

        public static Amount Parse(string s, NumberStyles style)
        {
            return From(decimal.Parse(s, style));
        }

        public static Amount Parse(string s, NumberStyles style, IFormatProvider? provider)
        {
            return From(decimal.Parse(s, style, provider));
        }

        public static Amount Parse(string s, IFormatProvider? provider)
        {
            return From(decimal.Parse(s, provider));
        }

        public string ToString([StringSyntax(StringSyntaxAttribute.NumericFormat)] string? format, IFormatProvider? provider) =>
            !IsInitialized() ? "[UNINITIALIZED]" : Value.ToString(format, provider);

        public bool TryFormat(Span<char> destination, out int charsWritten, [StringSyntax(StringSyntaxAttribute.NumericFormat)] ReadOnlySpan<char> format, IFormatProvider? provider)
        {
            charsWritten = 0;
            return !IsInitialized() || Value.TryFormat(destination, out charsWritten, format, provider);
        }

        public bool TryFormat(Span<byte> utf8Destination, out int bytesWritten, [StringSyntax(StringSyntaxAttribute.NumericFormat)] ReadOnlySpan<char> format, IFormatProvider? provider)
        {
            bytesWritten = 0;
            return !IsInitialized() || Value.TryFormat(utf8Destination, out bytesWritten, format, provider);
        }

        public override int GetHashCode() => Value.GetHashCode();

        public override string ToString() => 
            !IsInitialized() ? "[UNINITIALIZED]" : Value.ToString() ?? "";

        public string ToString(IFormatProvider provider) => 
            !IsInitialized() ? "[UNINITIALIZED]" : Value.ToString(provider) ?? "";

        public string ToString([StringSyntax(StringSyntaxAttribute.NumericFormat)] string format) => 
            !IsInitialized() ? "[UNINITIALIZED]" : Value.ToString(format) ?? "";

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private void EnsureInitialized()
        {
            if (!IsInitialized())
            {
                ThrowHelper.ThrowWhenNotInitialized();
            }
        }
    
        /// <summary>
        /// A debugger view of the <see cref="Amount"/>.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        internal sealed class AmountDebugView
        {
            private readonly Amount _t;

            private AmountDebugView(Amount t)
            {
                _t = t;
            }
            
            /// <summary>
            /// Returns whether <see cref="Amount"/> is initialized or not.
            /// </summary>
            public bool IsInitialized => _t.IsInitialized();

            /// <summary>
            /// Returns the underlying type of <see cref="Amount"/>.
            /// </summary>
            public string UnderlyingType => "System.Decimal";

            /// <summary>
            /// Returns the underlying value of <see cref="Amount"/>.
            /// </summary>
            public string Value => !_t.IsInitialized() ? "[not initialized]" : _t._value.ToString();

            /// <summary>
            /// Returns the type conversion (if any) of <see cref="Amount"/>.
            /// </summary>
            public string Conversions => "Default";
        }
    
        private static class ThrowHelper
        {
            [DoesNotReturn]
            internal static void ThrowInvalidOperationException(string message) =>
                throw new InvalidOperationException(message);
            
            [DoesNotReturn]
            internal static void ThrowArgumentException(string message, string arg) =>
                throw new ArgumentException(message, arg);

            [DoesNotReturn]
            internal static void ThrowWhenCreatedWithNull() => throw CreateCannotBeNullException();

            [DoesNotReturn]
            internal static void ThrowWhenNotInitialized() => throw CreateValidationException("Use of uninitialized Value Object.");
        
            [DoesNotReturn]
            internal static void ThrowWhenNotInitialized(StackTrace? stackTrace) => throw CreateValidationException("Use of uninitialized Value Object at: " + stackTrace);

            [DoesNotReturn]
            internal static void ThrowWhenValidationFails(Validation validation) => throw CreateValidationException(validation);

            internal static Exception CreateValidationException(string message) => new ValueObjectValidationException(message);

            internal static Exception CreateCannotBeNullException() => new ValueObjectValidationException("Cannot create a value object with null.");

            internal static Exception CreateValidationException(Validation validation)
            {
                Exception exception = CreateValidationException(validation.ErrorMessage);

                if (validation.Data is not null)
                {
                    foreach (KeyValuePair<object, object> kvp in validation.Data)
                    {
                        exception.Data[kvp.Key] = kvp.Value;
                    }
                }

                return exception;
            }
        }
        
        /// <summary>
        /// Converts an <see cref="Amount"/> to and from JSON as its underlying type.
        /// </summary>
        public class AmountSystemTextJsonConverter : JsonConverter<Amount>
        {
            public override Amount Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
            {
                var typeInfo = options.GetTypeInfo(typeof(decimal));
                return __DeserializeSystemTextJson(JsonSerializer.Deserialize(ref reader, (JsonTypeInfo<decimal>)typeInfo));
            }

            public override void Write(Utf8JsonWriter writer, Amount value, JsonSerializerOptions options)
            {
                JsonSerializer.Serialize(writer, value.Value, options);
            }
            
            public override Amount ReadAsPropertyName(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
            {
                return __DeserializeSystemTextJson(decimal.Parse(reader.GetString()!, NumberStyles.Any, CultureInfo.InvariantCulture));
            }

            public override void WriteAsPropertyName(Utf8JsonWriter writer, Amount value, JsonSerializerOptions options)
            {
                writer.WritePropertyName(value.Value.ToString(CultureInfo.InvariantCulture));
            }
            
            private static Amount __DeserializeSystemTextJson(decimal value)
            {
                try
                {
                    return __Deserialize(value);
                }
                catch (Exception ex)
                {
                    throw new JsonException(null, ex);
                }
            }
        }
        
        
        private class AmountTypeConverter : TypeConverter
        {
            public override bool CanConvertFrom(ITypeDescriptorContext? context, Type sourceType)
            {
                return sourceType == typeof(decimal) || sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);
            }

            public override object ConvertFrom(ITypeDescriptorContext? context, CultureInfo? culture, object value)
            {
                switch (value)
                {
                    case decimal v:
                        return __Deserialize(v);
                    case string s when !string.IsNullOrEmpty(s) && decimal.TryParse(s, NumberStyles.Number, culture?.NumberFormat, out var r):
                        return __Deserialize(r);
                    default:
                        return base.ConvertFrom(context, culture, value);
                }
            }
            
            public override bool CanConvertTo(ITypeDescriptorContext? context, Type sourceType)
            {
                return sourceType == typeof(decimal) || sourceType == typeof(string) || base.CanConvertTo(context, sourceType);
            }

            public override object? ConvertTo(ITypeDescriptorContext? context, CultureInfo? culture, object? value, Type destinationType)
            {
                if (value is not Amount p)
                {
                    return base.ConvertTo(context, culture, value, destinationType);
                }

                if (destinationType == typeof(decimal))
                {
                    return p.Value;
                }
                
                if (destinationType == typeof(string))
                {
                    return p.Value.ToString(culture);
                }

                return base.ConvertTo(context, culture, value, destinationType);
            }
        }
    }
    #pragma warning restore
    // ReSharper restore CheckNamespace
}
