using System;
using System.Diagnostics.CodeAnalysis;

namespace ProjectLegolas.Journal.Entities;

[System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
[System.CodeDom.Compiler.GeneratedCode("Vogen", "8.0.0.0")]
/// <summary>
/// Represents a strongly-typed value object for JournalEntryId.
/// This struct is immutable and ensures that the value adheres to specific validation rules.
/// </summary>
[global::System.Text.Json.Serialization.JsonConverter(typeof(JournalEntryIdSystemTextJsonConverter))]
[global::System.ComponentModel.TypeConverter(typeof(JournalEntryIdTypeConverter))]
[global::System.Diagnostics.DebuggerTypeProxy(typeof(JournalEntryIdDebugView))]
[global::System.Diagnostics.DebuggerDisplay(@"Underlying type: System.Int64, Value = { _value }")]
[global::Vogen.Instance("Empty", 0, "")]
public readonly struct JournalEntryId : global::System.IEquatable<JournalEntryId>, global::System.IEquatable<long> , global::System.IComparable<JournalEntryId> , global::System.IComparable
    , global::System.IParsable<JournalEntryId>, global::System.ISpanParsable<JournalEntryId>
    , global::System.IUtf8SpanParsable<JournalEntryId>
    , global::System.IFormattable, global::System.ISpanFormattable
    , global::System.IUtf8SpanFormattable
{
                    /// <summary>
                    /// Creates a temporary identifier from a random number between 90000 and 99999.
                    /// </summary>
                    public static JournalEntryId Temp() => From(global::System.Security.Cryptography.RandomNumberGenerator.GetInt32(90000, 99999));

                    /// <summary>
                    /// Creates a temporary identifier from a random number offset by <paramref name="init"/>.
                    /// </summary>
                    public static JournalEntryId Temp(int init) => From(global::System.Security.Cryptography.RandomNumberGenerator.GetInt32(init + 90000, init + 99999));

                    public static bool operator >(JournalEntryId left, JournalEntryId right) => left.Value > right.Value;

                    public static bool operator <(JournalEntryId left, JournalEntryId right) => left.Value < right.Value;

                    public static bool operator >=(JournalEntryId left, JournalEntryId right) => left.Value >= right.Value;

                    public static bool operator <=(JournalEntryId left, JournalEntryId right) => left.Value <= right.Value;

                    private static global::Vogen.Validation Validate(long input)
                    {
                        if (input <= 0L)
                        {
                            return global::Vogen.Validation.Invalid($"{nameof(input)}'s value ({input}) cannot be less than or equal 0");
                        }

                        return global::Vogen.Validation.Ok;
                    }

                    /// <summary>
                    /// Creates a new <see cref="JournalEntryId"/> from a <see cref="long"/>.
                    /// </summary>
                    /// <param name="value">The <see cref="long"/> being converted.</param>
                    /// <returns>The struct being created.</returns>
                    /// <exception cref="global::Vogen.ValueObjectValidationException">Thrown when
                    /// validation fails.</exception>
                    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
                    public static JournalEntryId From(long value)
                    {
                        var validation = Validate(value);
                        if(validation != global::Vogen.Validation.Ok)
                        {
                            ThrowHelper.ThrowWhenValidationFails(validation);
                        }
        
                        return new JournalEntryId(value);
                    }

                    public static bool TryFrom(
                        [global::System.Diagnostics.CodeAnalysis.NotNullWhen(true)]
                        long value,
                        [global::System.Diagnostics.CodeAnalysis.MaybeNullWhen(false)]
                        out JournalEntryId vo
                        )
                    {
                        switch (Validate(value))
                        {
                            case { } validation when validation != Vogen.Validation.Ok:
                            {
                                vo = default;
                                return false;
                            }
                            
                            default:
                            {
                                vo = new JournalEntryId(value);
                                return true;
                            }
                        }
                    }

                    public static global::Vogen.ValueObjectOrError<JournalEntryId> TryFrom(long value)
                    {
                        switch (Validate(value))
                        {
                            case { } validation when validation != Vogen.Validation.Ok:
                            {
                                return new global::Vogen.ValueObjectOrError<JournalEntryId>(validation);
                            }
                            default:
                            {   
                                var obj = new JournalEntryId(value);
                                return new global::Vogen.ValueObjectOrError<JournalEntryId>(obj);
                            }
                        }
                    }

        
        /// <summary>
        /// Gets the underlying <see cref="long"/> value. 
        /// </summary>
        /// <exception cref="global::Vogen.ValueObjectValidationException">Thrown if the instance is not initialized.</exception>
        public long Value
        {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
            [global::System.Diagnostics.DebuggerStepThrough]
            get
            {
                EnsureInitialized();
                return _value;
            }
        }

        /// <summary>
        /// Returns whether the instance has been correctly initialized.
        /// </summary>
        /// <remarks>
        /// The parameterless constructor can create the struct in an uninitialized
        /// state if it is accidentally called or if used with dependency-injection.
        /// </remarks>
        /// <returns>True if initialized, false if not.</returns>
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        public bool IsInitialized() => _isInitialized;

        /// <summary>
        /// Explicit cast from <see cref="long"/> to <see cref="JournalEntryId"/>.
        /// </summary>
        /// <param name="value">The <see cref="long"/> that creates the instance.</param>
        /// <returns>The <see cref="JournalEntryId"/> instance</returns>
        public static explicit operator JournalEntryId (long value) => From(value);

        /// <summary>
        /// Explicit cast from <see cref="JournalEntryId"/> to <see cref="long"/>.
        /// </summary>
        /// <param name="value">The <see cref="JournalEntryId"/> that creates the instance.</param>
        /// <returns>The <see cref="long"/> instance</returns>
        /// <exception cref="global::Vogen.ValueObjectValidationException">Thrown if the instance is not initialized.</exception>
        public static explicit operator long (JournalEntryId value) => value.Value;

        
        static JournalEntryId __Deserialize(long value)
        {
            if (value == Empty._value)
            {
                return Empty;
            }
            else
            {
                // if it's not the 'empty', then it needs validating...
                var validation = Validate(value);
                if(validation != global::Vogen.Validation.Ok)
                {
                    ThrowHelper.ThrowWhenValidationFails(validation);
                }

                return new JournalEntryId(value);
            }
        }
        
        /// <summary>
        /// The underlying value that constitutes the instance.
        /// </summary>
        private readonly long _value;

        /// <summary>
        /// Gets a value indicating an uninitialized instance.
        /// </summary>
        private readonly bool _isInitialized;

        /// <summary>
        /// Initializes a new instance of the <see cref="JournalEntryId"/> struct.
        /// </summary>
        /// <remarks>
        /// This parameterless constructor creates an uninitialized instance with default values.
        /// </remarks>
        [global::System.Diagnostics.DebuggerStepThrough]
        [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
        public JournalEntryId()
        {
            _isInitialized = false;
            _value = 0L;
        }
        
        [global::System.Diagnostics.DebuggerStepThrough]
        private JournalEntryId(long value)
        {
            _value = value;
            _isInitialized = true;
        }

        /// <summary>
        /// Determines whether the specified <see cref="JournalEntryId"/> is equal to the current instance.
        /// </summary>
        /// <param name="other">The <see cref="JournalEntryId"/> to compare with the current instance.</param>
        /// <returns>True if the specified <see cref="JournalEntryId"/> is equal; otherwise, false.</returns>
        public bool Equals(JournalEntryId other) => (IsInitialized(), other.IsInitialized()) switch
        {
            (false, false) => false,
            (true, false) => false,
            (false, true) => false,
            (true, true) => global::System.Collections.Generic.EqualityComparer<long>.Default.Equals(Value, other.Value)
        };

        /// <summary>
        /// Determines whether the underlying value of this instance of <see cref="JournalEntryId"/> and another instance of <see cref="JournalEntryId"/> are considered equal by using the provided <paramref name="comparer"/>.
        /// </summary>
        /// <param name="other">The other value object that is being compared with this one.</param>
        /// <param name="comparer">The comparer used to determine the equality.</param>
        /// <returns><see langword="true"/> if the value objects are equal; otherwise, <see langword="false"/>.</returns>
        public bool Equals(JournalEntryId other, global::System.Collections.Generic.IEqualityComparer<JournalEntryId> comparer) =>
            comparer.Equals(this, other);

        /// <summary>
        /// Determines whether the specified <see cref="long"/> is equal to the
        /// underlying value of this <see cref="JournalEntryId"/> instance.
        /// </summary>
        public bool Equals(long primitive) => Value.Equals(primitive);

        /// <inheritdoc/>
        public override bool Equals(object? obj) => obj is JournalEntryId other && Equals(other);

        /// <summary>
        /// Compares the underlying primitive values for equality.
        /// </summary>
        /// <param name="left">The first instance of <see cref="JournalEntryId"/> to compare.</param>
        /// <param name="right">The second instance of <see cref="JournalEntryId"/> to compare.</param>
        /// <returns>A <see cref="bool"/> value representing whether the two instances are a match.</returns>
        public static bool operator ==(JournalEntryId left, JournalEntryId right) => left.Equals(right);
        
        /// <summary>
        /// Compares the underlying primitive values for inequality.
        /// </summary>
        /// <param name="left">The first instance of <see cref="JournalEntryId"/> to compare.</param>
        /// <param name="right">The second instance of <see cref="JournalEntryId"/> to compare.</param>
        /// <returns>A <see cref="bool"/> value representing whether the two instances are not a match.</returns>
        public static bool operator !=(JournalEntryId left, JournalEntryId right) => !(left == right);

        
        /// <summary>
        /// Compares the underlying primitive values for equality.
        /// </summary>
        /// <param name="left">The first instance of <see cref="JournalEntryId"/> to compare.</param>
        /// <param name="right">The second instance of <see cref="long"/> to compare.</param>
        /// <returns>A <see cref="bool"/> value representing whether the two instances are a match.</returns>
        public static bool operator ==(JournalEntryId left, long right) => left.Value.Equals(right);
        
        /// <summary>
        /// Compares the underlying primitive values for equality.
        /// </summary>
        /// <param name="left">The first instance of <see cref="long"/> to compare.</param>
        /// <param name="right">The second instance of <see cref="JournalEntryId"/> to compare.</param>
        /// <returns>A <see cref="bool"/> value representing whether the two instances are a match.</returns>
        public static bool operator ==(long left, JournalEntryId right) => right.Value.Equals(left);
        
        /// <summary>
        /// Compares the underlying primitive values for inequality.
        /// </summary>
        /// <param name="left">The first instance of <see cref="long"/> to compare.</param>
        /// <param name="right">The second instance of <see cref="JournalEntryId"/> to compare.</param>
        /// <returns>A <see cref="bool"/> value representing whether the two instances are not a match.</returns>
        public static bool operator !=(long left, JournalEntryId right) => !(left == right);
        
        /// <summary>
        /// Compares the underlying primitive values for inequality.
        /// </summary>
        /// <param name="left">The first instance of <see cref="JournalEntryId"/> to compare.</param>
        /// <param name="right">The second instance of <see cref="long"/> to compare.</param>
        /// <returns>A <see cref="bool"/> value representing whether the two instances are not a match.</returns>
        public static bool operator !=(JournalEntryId left, long right) => !(left == right);

        /// <inheritdoc/>
        public int CompareTo(JournalEntryId other) => Value.CompareTo(other.Value);

        /// <inheritdoc/>
        public int CompareTo(object? other)
        {
            if(other is null)
            {
                return 1;
            }
            
            if(other is JournalEntryId instance)
            {
                return CompareTo(instance);
            }
            
            ThrowHelper.ThrowArgumentException("Cannot compare to object as it is not of type JournalEntryId", nameof(other));
            return 0;
        }
                /// <summary>
        /// Attempts to parse a UTF8 character span into a value.
        /// </summary>
        /// <param name="utf8Text">The UTF8 text to parse.</param>
        /// <param name="style">A bitwise combination of number styles that can be present in s to indicate what permits might be present in s. A typical value to specify is <see cref="NumberStyles.Integer"/>.</param>
        /// <param name="provider">An object that provides culture-specific formatting information about s.</param>
        /// <param name="result">The result of parsing <paramref name="utf8Text"/>.</param>
        /// <returns>True for success, false if validation fails or the <paramref name="utf8Text"/> could not be parsed.</returns>
        public static bool TryParse(global::System.ReadOnlySpan<byte> utf8Text, global::System.Globalization.NumberStyles style, global::System.IFormatProvider? provider,
            [global::System.Diagnostics.CodeAnalysis.NotNullWhen(true)]
            out JournalEntryId result)
        {
            var tryParse = long.TryParse(utf8Text, style, provider, out var v);
            if (tryParse)
            {
                var validation = Validate(v);
                if (validation != global::Vogen.Validation.Ok)
                {
                    result = default;
                    return false;
                }

                result = new JournalEntryId(v);
                return true;
            }

            result = default;
            return false;
        }
        
        /// <summary>
        /// Attempts to parse a UTF8 character span into a value.
        /// </summary>
        /// <param name="utf8Text">The UTF8 text to parse.</param>
        /// <param name="provider">An object that provides culture-specific formatting information about s.</param>
        /// <param name="result">The result of parsing <paramref name="utf8Text"/>.</param>
        /// <returns>True for success, false if validation fails or the <paramref name="utf8Text"/> could not be parsed.</returns>
        public static bool TryParse(global::System.ReadOnlySpan<byte> utf8Text, global::System.IFormatProvider? provider,
            [global::System.Diagnostics.CodeAnalysis.NotNullWhen(true)]
            out JournalEntryId result)
        {
            var tryParse = long.TryParse(utf8Text, provider, out var v);
            if (tryParse)
            {
                var validation = Validate(v);
                if (validation != global::Vogen.Validation.Ok)
                {
                    result = default;
                    return false;
                }

                result = new JournalEntryId(v);
                return true;
            }

            result = default;
            return false;
        }

        /// <summary>
        /// Attempts to parse a UTF8 character span into a value.
        /// </summary>
        /// <param name="utf8Text">The UTF8 text to parse.</param>
        /// <param name="result">The result of parsing <paramref name="utf8Text"/>.</param>
        /// <returns>True for success, false if validation fails or the <paramref name="utf8Text"/> could not be parsed.</returns>
        public static bool TryParse(global::System.ReadOnlySpan<byte> utf8Text, 
            [global::System.Diagnostics.CodeAnalysis.NotNullWhen(true)]
            out JournalEntryId result)
        {
            var tryParse = long.TryParse(utf8Text, out var v);
            if (tryParse)
            {
                var validation = Validate(v);
                if (validation != global::Vogen.Validation.Ok)
                {
                    result = default;
                    return false;
                }

                result = new JournalEntryId(v);
                return true;
            }

            result = default;
            return false;
        }
        
                /// <summary>
        /// Attempts to parse a character span into a value.
        /// </summary>
        /// <param name="s">The span to be parsed.</param>
        /// <param name="style">A bitwise combination of number styles that can be present in s to indicate what permits might be present in s. A typical value to specify is <see cref="NumberStyles.Integer"/>.</param>
        /// <param name="provider">An object that provides culture-specific formatting information about s.</param>
        /// <param name="result">The result of parsing <paramref name="s"/>.</param>
        /// <returns>True for success, false if validation fails or the <paramref name="s"/> could not be parsed.</returns>
        public static bool TryParse(global::System.ReadOnlySpan<char> s, global::System.Globalization.NumberStyles style, global::System.IFormatProvider? provider,
            [global::System.Diagnostics.CodeAnalysis.NotNullWhen(true)]
            out JournalEntryId result)
        {
            var tryParse = long.TryParse(s, style, provider, out var v);
            if (tryParse)
            {
                var validation = Validate(v);
                if (validation != global::Vogen.Validation.Ok)
                {
                    result = default;
                    return false;
                }

                result = new JournalEntryId(v);
                return true;
            }

            result = default;
            return false;
        }
        
        /// <summary>
        /// Attempts to parse a character span into a value.
        /// </summary>
        /// <param name="s">The span to be parsed.</param>
        /// <param name="provider">An object that provides culture-specific formatting information about s.</param>
        /// <param name="result">The result of parsing <paramref name="s"/>.</param>
        /// <returns>True for success, false if validation fails or the <paramref name="s"/> could not be parsed.</returns>
        public static bool TryParse(global::System.ReadOnlySpan<char> s, global::System.IFormatProvider? provider,
            [global::System.Diagnostics.CodeAnalysis.NotNullWhen(true)]
            out JournalEntryId result)
        {
            var tryParse = long.TryParse(s, provider, out var v);
            if (tryParse)
            {
                var validation = Validate(v);
                if (validation != global::Vogen.Validation.Ok)
                {
                    result = default;
                    return false;
                }

                result = new JournalEntryId(v);
                return true;
            }

            result = default;
            return false;
        }

        /// <summary>
        /// Attempts to parse a character span into a value.
        /// </summary>
        /// <param name="s">The span to be parsed.</param>
        /// <param name="result">The result of parsing <paramref name="s"/>.</param>
        /// <returns>True for success, false if validation fails or the <paramref name="s"/> could not be parsed.</returns>
        public static bool TryParse(global::System.ReadOnlySpan<char> s, 
            [global::System.Diagnostics.CodeAnalysis.NotNullWhen(true)]
            out JournalEntryId result)
        {
            var tryParse = long.TryParse(s, out var v);
            if (tryParse)
            {
                var validation = Validate(v);
                if (validation != global::Vogen.Validation.Ok)
                {
                    result = default;
                    return false;
                }

                result = new JournalEntryId(v);
                return true;
            }

            result = default;
            return false;
        }
                
        /// <summary>
        /// Attempts to parse a string into a value.
        /// </summary>
        /// <param name="s">The string to be parsed.</param>
        /// <param name="style">A combination of PrimitiveNumberStyles values that indicates the style elements that can be present in `s` for the parse operation to succeed, and that defines how to interpret the parsed number.</param>
        /// <param name="provider">An object that supplies culture-specific format information about s.</param>
        /// <param name="result">The result of parsing <paramref name="s"/></param>
        /// <returns>True for success, false if validation fails or the <paramref name="s"/> could not be parsed.</returns>
        public static bool TryParse([global::System.Diagnostics.CodeAnalysis.StringSyntax("NumericFormat")]  string? s, global::System.Globalization.NumberStyles style, global::System.IFormatProvider? provider,
            [global::System.Diagnostics.CodeAnalysis.NotNullWhen(true)]
            out JournalEntryId result)
        {
            var tryParse = long.TryParse(s, style, provider, out var v);
            if (tryParse)
            {
                var validation = Validate(v);
                if (validation != global::Vogen.Validation.Ok)
                {
                    result = default;
                    return false;
                }

                result = new JournalEntryId(v);
                return true;
            }

            result = default;
            return false;
        }

        /// <summary>
        /// Attempts to parse a string into a value.
        /// </summary>
        /// <param name="s">The string to be parsed.</param>
        /// <param name="provider">An object that supplies culture-specific format information about s.</param>
        /// <param name="result">The result of parsing <paramref name="s"/></param>
        /// <returns>True for success, false if validation fails or the <paramref name="s"/> could not be parsed.</returns>
        public static bool TryParse([global::System.Diagnostics.CodeAnalysis.StringSyntax("NumericFormat")]  string? s, global::System.IFormatProvider? provider,
            [global::System.Diagnostics.CodeAnalysis.NotNullWhen(true)]
            out JournalEntryId result)
        {
            var tryParse = long.TryParse(s, provider, out var v);
            if (tryParse)
            {
                var validation = Validate(v);
                if (validation != global::Vogen.Validation.Ok)
                {
                    result = default;
                    return false;
                }

                result = new JournalEntryId(v);
                return true;
            }

            result = default;
            return false;
        }
        
        /// <summary>
        /// Attempts to parse a string into a value.
        /// </summary>
        /// <param name="s">The string to be parsed.</param>
        /// <param name="result">The result of parsing <paramref name="s"/></param>
        /// <returns>True for success, false if validation fails or the <paramref name="s"/> could not be parsed.</returns>
        public static bool TryParse([global::System.Diagnostics.CodeAnalysis.StringSyntax("NumericFormat")]  string? s, 
            [global::System.Diagnostics.CodeAnalysis.NotNullWhen(true)]
            out JournalEntryId result)
        {
            var tryParse = long.TryParse(s, out var v);
            if (tryParse)
            {
                var validation = Validate(v);
                if (validation != global::Vogen.Validation.Ok)
                {
                    result = default;
                    return false;
                }

                result = new JournalEntryId(v);
                return true;
            }

            result = default;
            return false;
        }
        
        /// <inheritdoc cref="global::System.IUtf8SpanParsable{TSelf}.Parse(global::System.ReadOnlySpan{byte}, global::System.Globalization.NumberStyles, IFormatProvider?)" />
        public static JournalEntryId Parse(global::System.ReadOnlySpan<byte> utf8Text, global::System.Globalization.NumberStyles style, global::System.IFormatProvider? provider) => From(long.Parse(utf8Text, style, provider));
        /// <inheritdoc cref="global::System.IUtf8SpanParsable{TSelf}.Parse(global::System.ReadOnlySpan{byte}, IFormatProvider?)" />
        public static JournalEntryId Parse(global::System.ReadOnlySpan<byte> utf8Text, global::System.IFormatProvider? provider) => From(long.Parse(utf8Text, provider));

        /// <inheritdoc cref="global::System.ISpanParsable{TSelf}.Parse(global::System.ReadOnlySpan{char}, global::System.Globalization.NumberStyles, IFormatProvider?)" />
        public static JournalEntryId Parse(global::System.ReadOnlySpan<char> s, global::System.Globalization.NumberStyles style, global::System.IFormatProvider? provider) => From(long.Parse(s, style, provider));

        /// <inheritdoc cref="global::System.ISpanParsable{TSelf}.Parse(global::System.ReadOnlySpan{char}, IFormatProvider?)" />
        public static JournalEntryId Parse(global::System.ReadOnlySpan<char> s, global::System.IFormatProvider? provider) => From(long.Parse(s, provider));

        /// <inheritdoc cref="global::System.IParsable{TSelf}.Parse(string, IFormatProvider?)" />
        public static JournalEntryId Parse(string s) => From(long.Parse(s));

        /// <inheritdoc cref="global::System.IParsable{TSelf}.Parse(string, IFormatProvider?)" />
        public static JournalEntryId Parse(string s, global::System.Globalization.NumberStyles style) => From(long.Parse(s, style));

        /// <inheritdoc cref="global::System.IParsable{TSelf}.Parse(string, IFormatProvider?)" />
        public static JournalEntryId Parse(string s, global::System.Globalization.NumberStyles style, global::System.IFormatProvider? provider) => From(long.Parse(s, style, provider));

        /// <inheritdoc cref="global::System.IParsable{TSelf}.Parse(string, IFormatProvider?)" />
        public static JournalEntryId Parse(string s, global::System.IFormatProvider? provider) => From(long.Parse(s, provider));
        
                /// <inheritdoc cref="global::System.IFormattable.ToString(string?, IFormatProvider?)" />
        public string ToString([StringSyntax("NumericFormat")] string? format, IFormatProvider? provider)
        {
            if (!IsInitialized())
            {
                return "[UNINITIALIZED]";
            }

            return Value.ToString(format, provider);
        }

        /// <summary>
        /// Attempts to format the value into the given span.
        /// </summary>
        /// <param name="destination">The span into which to format the value.</param>
        /// <param name="charsWritten">When this method returns, contains the number of characters that were written.</param>
        /// <param name="format">The format specification.</param>
        /// <param name="provider">An optional format provider.</param>
        /// <returns>true if formatting succeeded; false if the destination is too small.</returns>
        public bool TryFormat(Span<char> destination,
            out int charsWritten,
#pragma warning disable CA1385 // must match the signature of the framework
            [global::System.Diagnostics.CodeAnalysis.StringSyntax(global::System.Diagnostics.CodeAnalysis.StringSyntaxAttribute.NumericFormat)] ReadOnlySpan<char> format = default,
#pragma warning restore CA1385
            IFormatProvider? provider = default)
        {
            charsWritten = 0;

            if (!IsInitialized())
            {
                return true;
            }
            return Value.TryFormat(destination, out charsWritten, format, provider);
        }

        public bool TryFormat(Span<byte> utf8Destination,
            out int bytesWritten,
#pragma warning disable CA1385 // must match the signature of the framework
            [global::System.Diagnostics.CodeAnalysis.StringSyntax(global::System.Diagnostics.CodeAnalysis.StringSyntaxAttribute.NumericFormat)] ReadOnlySpan<char> format = default,
#pragma warning restore CA1385
            IFormatProvider? provider = default)
        {
            bytesWritten = 0;

            if (!IsInitialized())
            {
                return true;
            }
            return Value.TryFormat(utf8Destination, out bytesWritten, format, provider);
        }

        /// <inheritdoc/>
        public override int GetHashCode() => global::System.Collections.Generic.EqualityComparer<long>.Default.GetHashCode(Value);
        
        /// <inheritdoc/>
        public override string ToString() 
        {
            if (!IsInitialized())
            {
                return "[UNINITIALIZED]";
            }
            else
            {
                // The 'value' cannot be null, but some analysers are 
                // not smart enough to realise.
                return Value.ToString() ?? "";
            }
        }

        /// <inheritdoc cref="global::System.IFormattable.ToString(string?, IFormatProvider?)" />
        public string ToString(IFormatProvider? provider) 
        {
            if (!IsInitialized())
            {
                return "[UNINITIALIZED]";
            }
            return Value.ToString(provider) ?? "";
        }

        /// <inheritdoc cref="global::System.IFormattable.ToString(string?, IFormatProvider?)" />
        public string ToString([StringSyntax("NumericFormat")] string? format)
        {
            if (!IsInitialized())
            {
                return "[UNINITIALIZED]";
            }
            return Value.ToString(format) ?? "";
        }
        
        /// <summary>
        /// Ensures that the instance has been properly initialized. This guards
        /// against 'incorrect' instances being created such as via dependency
        /// injection or `YourValueObject blah = default;`
        /// </summary>
        /// <exception cref="global::Vogen.ValueObjectValidationException"></exception>
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        private void EnsureInitialized()
        {
            if (!IsInitialized())
            {
                ThrowHelper.ThrowWhenNotInitialized();
            }
        }

        /// <summary>
        /// An empty instance of the value object.
        /// </summary>
        public static readonly JournalEntryId Empty = new JournalEntryId(0);

        
        /// <summary>
        /// A System.Text.Json converter that handles reading and writing a <see cref="JournalEntryId"/> value object.
        /// </summary>
        public class JournalEntryIdSystemTextJsonConverter : global::System.Text.Json.Serialization.JsonConverter<JournalEntryId>
        {
            /// <inheritdoc/>
            public override JournalEntryId Read(
                ref global::System.Text.Json.Utf8JsonReader reader,
                global::System.Type typeToConvert,
                global::System.Text.Json.JsonSerializerOptions options)
            {
                var primitive = global::System.Text.Json.JsonSerializer.Deserialize<long>(ref reader, (global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<long>)options.GetTypeInfo(typeof(long)));
                return DeserializeJson(primitive);
            }

            /// <inheritdoc/>
            public override void Write(
                global::System.Text.Json.Utf8JsonWriter writer,
                JournalEntryId value,
                global::System.Text.Json.JsonSerializerOptions options)
            {
                global::System.Text.Json.JsonSerializer.Serialize(writer, value.Value, options);
            }

            /// <inheritdoc/>
            public override JournalEntryId ReadAsPropertyName(
                ref global::System.Text.Json.Utf8JsonReader reader,
                global::System.Type typeToConvert,
                global::System.Text.Json.JsonSerializerOptions options)
            {
                return DeserializeJson(long.Parse(reader.GetString()!, global::System.Globalization.NumberStyles.Any, global::System.Globalization.CultureInfo.InvariantCulture));
            }

            /// <inheritdoc/>
            public override void WriteAsPropertyName(
                global::System.Text.Json.Utf8JsonWriter writer,
                JournalEntryId value,
                global::System.Text.Json.JsonSerializerOptions options)
            {
                writer.WritePropertyName(value.Value.ToString(global::System.Globalization.CultureInfo.InvariantCulture));
            }
            
            
            [global::System.Diagnostics.CodeAnalysis.DoesNotReturn]
            private static void ThrowJsonExceptionWhenValidationFails(global::Vogen.Validation validation)
            {
                var exception = ThrowHelper.CreateValidationException(validation);
                throw new System.Text.Json.JsonException(null, exception);
            }

            private static JournalEntryId DeserializeJson(long value)
            {
                    if (value == JournalEntryId.Empty.Value)
                    {
                        return JournalEntryId.Empty;
                    }
                    else
            {
                        var validation = JournalEntryId.Validate(value);
                        if(validation != global::Vogen.Validation.Ok)
                        {
                            ThrowJsonExceptionWhenValidationFails(validation);
                        }

                        return new JournalEntryId(value);
                    }
            }
            
        }
        
        
        private class JournalEntryIdTypeConverter : global::System.ComponentModel.TypeConverter
        {
            /// <inheritdoc/>
            public override bool CanConvertFrom(global::System.ComponentModel.ITypeDescriptorContext? context, global::System.Type sourceType)
            {
                return sourceType == typeof(long) || sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);
            }

            /// <inheritdoc/>
            public override object? ConvertFrom(global::System.ComponentModel.ITypeDescriptorContext? context, global::System.Globalization.CultureInfo? culture, object value)
            {
                return value switch
                {
                    long primitiveValue => JournalEntryId.__Deserialize(primitiveValue),
                    string s when !string.IsNullOrEmpty(s) &&  long.TryParse(s, out var result) => JournalEntryId.__Deserialize(result),
                    _ => base.ConvertFrom(context, culture, value)
                };
            }

            /// <inheritdoc/>
            public override bool CanConvertTo(global::System.ComponentModel.ITypeDescriptorContext? context, global::System.Type? destinationType)
            {
                return destinationType == typeof(long) || destinationType == typeof(string) || base.CanConvertTo(context, destinationType);
            }
            
            /// <inheritdoc/>
            /// <exception cref="NotSupportedException">Thrown when <paramref name="value"/> is not an instance of <see cref="JournalEntryId"/>
            /// or when the target <paramref name="destinationType"/> is not <see cref="long"/> or <see cref="string"/></exception>
            public override object? ConvertTo(global::System.ComponentModel.ITypeDescriptorContext? context, global::System.Globalization.CultureInfo? culture, object? value, global::System.Type? destinationType)
            {
                if(value is JournalEntryId typedVo)
                {
                    if (destinationType == typeof(long))
                    {
                        return typedVo.Value;
                    }
                    else if (destinationType == typeof(string))
                    {
                        return typedVo.Value.ToString();
                    }            
                }
                return base.ConvertTo(context, culture, value, destinationType);
            }
        }
        
        
        internal sealed class JournalEntryIdDebugView
        {
            private readonly JournalEntryId _t;

            private JournalEntryIdDebugView(JournalEntryId t)
            {
                _t = t;
            }

            /// <summary>
            /// Gets a value indicating whether the parent instance has been initialized or not.
            /// It's possible that a struct can be created without the instance being initialized,
            /// and this can occur if the struct's is created through default initialization,
            /// or via reflection/serialization.
            /// </summary>
            public bool IsInitialized => _t.IsInitialized();

            /// <summary>
            /// Gets the name of the underlying type.
            /// </summary>
            public string UnderlyingType => "System.Int64";

            /// <summary>
            /// Gets a string representation of the underlying value, or '[not initialized]'.
            /// </summary>
            public string Value => !_t.IsInitialized() ? "[not initialized]" : _t._value.ToString();
            

            /// <summary>
            /// Gets the conversions that the Value Object has enabled.
            /// </summary>
            public string Conversions => "Default";
        }

        
        
        private static class ThrowHelper
        {
            [global::System.Diagnostics.CodeAnalysis.DoesNotReturn]
            internal static void ThrowInvalidOperationException(string message)
            {
                throw new global::System.InvalidOperationException(message);
            }
            
            [global::System.Diagnostics.CodeAnalysis.DoesNotReturn]
            internal static void ThrowArgumentException(string message, string arg)
            {
                throw new global::System.ArgumentException(message, arg);
            }
            
            [global::System.Diagnostics.CodeAnalysis.DoesNotReturn]
            internal static void ThrowWhenCreatedWithNull()
            {
                throw CreateCannotBeNullException();
            }

            [global::System.Diagnostics.CodeAnalysis.DoesNotReturn]
            internal static void ThrowWhenNotInitialized()
            {
                throw CreateValidationException(@"Use of uninitialized Value Object.");
            }
            
            [global::System.Diagnostics.CodeAnalysis.DoesNotReturn]
            internal static void ThrowWhenNotInitialized(global::System.Diagnostics.StackTrace? stackTrace)
            {
                throw CreateValidationException(@"Use of uninitialized Value Object at: " + stackTrace);
            }

            [global::System.Diagnostics.CodeAnalysis.DoesNotReturn]
            internal static void ThrowWhenValidationFails(global::Vogen.Validation validation)
            {
                throw CreateValidationException(validation);
            }

            internal static global::System.Exception CreateValidationException(string message)
            {
                return new global::Vogen.ValueObjectValidationException(message);
            }

            internal static global::System.Exception CreateCannotBeNullException()
            {
                return new global::Vogen.ValueObjectValidationException(@"Cannot create a value object with null.");
            }

            internal static global::System.Exception CreateValidationException(global::Vogen.Validation validation)
            {
                var e = CreateValidationException(validation.ErrorMessage);
                if (validation.Data is not null)
                {
                    foreach (var kvp in validation.Data) e.Data[kvp.Key] = kvp.Value;
                }

                return e;
            }
        }
}
