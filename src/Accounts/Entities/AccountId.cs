/*
 * Wraps a Ulid as a typed account identifier, and every path that creates one runs the same
 * Validate check before the private constructor sets the value. Those paths are From, TryFrom,
 * Parse, TryParse, JSON reading and type conversion. A struct made by default or by the public
 * parameterless constructor is marked uninitialized: reading Value from it throws, and equality,
 * comparison and hashing go through Value or that flag. ToString and TryFormat report such an
 * instance without throwing. Validation failures surface as ValueObjectValidationException built
 * by ThrowHelper, or are wrapped in JsonException during deserialization.
 */
namespace ProjectLegolas.Accounts.Entities;

using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Runtime.CompilerServices;
using System.Text.Json;
using System.Text.Json.Serialization;
using Vogen;
using static Vogen.Validation;

[global::System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
[global::System.CodeDom.Compiler.GeneratedCode("Vogen", "8.0.0.0")]
[JsonConverter(typeof(AccountIdSystemTextJsonConverter))]
[TypeConverter(typeof(AccountIdTypeConverter))]
[DebuggerTypeProxy(typeof(AccountIdDebugView))]
[DebuggerDisplay("Underlying type: System.Ulid, Value = { _value }")]
public readonly struct AccountId :
    IEquatable<AccountId>,
    IEquatable<global::System.Ulid>,
    IComparable<AccountId>,
    IComparable,
    IParsable<AccountId>,
    ISpanParsable<AccountId>,
    IFormattable,
    ISpanFormattable,
    IUtf8SpanFormattable
{
    /// <summary>
    /// False only for instances made by default or the parameterless constructor, which lets the
    /// struct tell them apart from a validated value.
    /// </summary>
    private readonly bool _isInitialized;
    private readonly global::System.Ulid _value;

    /// <summary>
    /// New draws a fresh Ulid that still passes through From's validation; From(string) throws from
    /// Ulid.Parse on malformed text.
    /// </summary>
    public static AccountId New() => From(System.Ulid.NewUlid());
    public static AccountId From(string x) => From(System.Ulid.Parse(x));
    public static bool operator >(AccountId left, AccountId right)
    {
        // These operators use Ulid's own ordering, as CompareTo does.
        return left.Value.CompareTo(right.Value) > 0;
    }
    public static bool operator <(AccountId left, AccountId right)
    {
        return left.Value.CompareTo(right.Value) < 0;
    }
    public static bool operator >=(AccountId left, AccountId right)
    {
        return left.Value.CompareTo(right.Value) >= 0;
    }
    public static bool operator <=(AccountId left, AccountId right)
    {
        return left.Value.CompareTo(right.Value) <= 0;
    }

    /// <summary>
    /// Rejects the default Ulid, Ulid.MinValue and Ulid.MaxValue; any other value is accepted.
    /// </summary>
    private static Validation Validate(global::System.Ulid input)
    {
        if (input == default || input == global::System.Ulid.MinValue)
        {
            return Invalid("Account id cannot be empty");
        }

        if (input == global::System.Ulid.MaxValue)
        {
            return Invalid("Account id cannot be empty");
        }

        return Ok;
    }

    [DebuggerStepThrough]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public AccountId()
    {
        _isInitialized = false;
        _value = default;
    }

    [DebuggerStepThrough]
    AccountId(global::System.Ulid value)
    {
        _value = value;
        _isInitialized = true;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static AccountId From(global::System.Ulid value)
    {
        var validationResult = Validate(value);

        if (validationResult != Ok)
        {
            ThrowHelper.ThrowWhenValidationFails(validationResult);
        }

        return new AccountId(value);
    }

    /// <summary>
    /// On failure the out value is default, which is uninitialized, so reading its Value would
    /// throw.
    /// </summary>
    public static bool TryFrom([NotNullWhen(true)] global::System.Ulid value, [MaybeNullWhen(false)] out AccountId vo)
    {
        if (Validate(value) != Ok)
        {
            vo = default;
            return false;
        }

        vo = new AccountId(value);

        return true;
    }

    /// <summary>
    /// Returns a failure as data instead of throwing, carrying either the Validation result or the
    /// new id.
    /// </summary>
    public static ValueObjectOrError<AccountId> TryFrom(global::System.Ulid value)
    {
        var validationResult = Validate(value);

        if (validationResult != Ok)
        {
            return new ValueObjectOrError<AccountId>(validationResult);
        }

        return new ValueObjectOrError<AccountId>(new AccountId(value));
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public bool IsInitialized() => _isInitialized;

[DebuggerStepThrough]
[MethodImpl(MethodImplOptions.AggressiveInlining)]
    void EnsureInitialized()
    {
        if (!IsInitialized())
        {
            ThrowHelper.ThrowWhenNotInitialized();
        }
    }

    /// <summary>
    /// Throws ValueObjectValidationException for an uninitialized instance, so every member that
    /// reads Value fails the same way.
    /// </summary>
    public readonly global::System.Ulid Value
    {
        [DebuggerStepThrough]
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    get
        {
            EnsureInitialized();
            return _value;
        }
    }

    /// <summary>
    /// Casting a Ulid in validates and can throw; casting out reads Value and throws when
    /// uninitialized.
    /// </summary>
    public static  explicit operator AccountId(global::System.Ulid value) => From(value);

    public static  explicit operator global::System.Ulid(AccountId value) => value.Value;

    /// <summary>
    /// Reading takes a Ulid with the caller's options and then validates it, throwing JsonException
    /// with the validation exception as its inner exception. Writing reads Value, so serializing an
    /// uninitialized id throws.
    /// </summary>
    public class AccountIdSystemTextJsonConverter : JsonConverter<AccountId>
    {
        public override AccountId Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options) => DeserializeJson(JsonSerializer.Deserialize<global::System.Ulid>(ref reader, options));
        public override void Write(Utf8JsonWriter writer, AccountId value, JsonSerializerOptions options) => JsonSerializer.Serialize(writer, value.Value, options);

        [DoesNotReturn]
        static void ThrowJsonExceptionWhenValidationFails(Validation validation)
        {
            var exception = ThrowHelper.CreateValidationException(validation);
            throw new JsonException(null, exception);
        }

        static AccountId DeserializeJson(global::System.Ulid value)
        {
            var validation = Validate(value);

            if (validation != Ok)
            {
                ThrowJsonExceptionWhenValidationFails(validation);
            }

            return new AccountId(value);
        }

        public override AccountId ReadAsPropertyName(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options) => DeserializeJson(JsonSerializer.Deserialize<global::System.Ulid>(ref reader, options));
        /// <summary>
        /// Property names are written by serializing the Ulid with default options rather than the
        /// caller's.
        /// </summary>
        public override void WriteAsPropertyName(Utf8JsonWriter writer, AccountId value, JsonSerializerOptions options) => writer.WritePropertyName(JsonSerializer.Serialize(value.Value));
    }

    /// <summary>
    /// An uninitialized id equals nothing, not even another uninitialized one, so default ==
    /// default is false; otherwise the Ulids are compared.
    /// </summary>
    public bool Equals(AccountId other)
    {
        if (!IsInitialized() || !other.IsInitialized())
        {
            return false;
        }

        return global::System.Collections.Generic.EqualityComparer<global::System.Ulid>.Default.Equals(Value, other.Value);
    }

    public bool Equals(AccountId other, global::System.Collections.Generic.IEqualityComparer<AccountId> comparer) => comparer.Equals(this, other);

    /// <summary>
    /// Comparing with a bare Ulid reads Value, so it throws for an uninitialized wrapper instead of
    /// returning false; the Ulid operators below behave the same.
    /// </summary>
    public bool Equals(global::System.Ulid primitive) => Value.Equals(primitive);

    public override bool Equals(object? obj) => obj is AccountId other && Equals(other);
    public static bool operator ==(AccountId left, AccountId right) => left.Equals(right);
    public static bool operator !=(AccountId left, AccountId right) => !(left == right);
    public static bool operator ==(AccountId left, global::System.Ulid right) => left.Value.Equals(right);

    public static bool operator ==( global::System.Ulid left, AccountId right) => right.Value.Equals(left);
    public static bool operator !=( global::System.Ulid left, AccountId right) => !(left == right);
    public static bool operator !=(AccountId left, global::System.Ulid right) => !(left == right);

    /// <summary>
    /// Ordering follows Ulid's CompareTo, and an uninitialized side throws.
    /// </summary>
    public int CompareTo(AccountId other) => Value.CompareTo(other.Value);

    /// <summary>
    /// Null sorts before any id; an object of any other type throws ArgumentException.
    /// </summary>
    public int CompareTo(object? other)
    {
        if (other is null)
        {
            return 1;
        }

        if (other is AccountId wrapper)
        {
            return CompareTo(wrapper);
        }

        ThrowHelper.ThrowArgumentException("Cannot compare to object as it is not of type AccountId", nameof(other));
        return 0;
    }

    /// <summary>
    /// Each TryParse overload works in two stages, text to Ulid and then Validate. Failing either
    /// stage returns false with an uninitialized result. For example, text for Ulid.MaxValue parses
    /// but is refused.
    /// </summary>
    public static bool TryParse(string base32, [NotNullWhen(true)] out AccountId result)
    {
        if (global::System.Ulid.TryParse(base32, out var inner))
        {
            if (Validate(inner) != Ok)
            {
                result = default;
                return false;
            }

            result = new AccountId(inner);
            return true;
        }

        result = default;
        return false;
    }

    public static bool TryParse(ReadOnlySpan<char> base32, [NotNullWhen(true)] out AccountId result)
    {
        if (global::System.Ulid.TryParse(base32, out var inner))
        {
            if (Validate(inner) != Ok)
            {
                result = default;
                return false;
            }

            result = new AccountId(inner);
            return true;
        }

        result = default;
        return false;
    }

    public static bool TryParse(ReadOnlySpan<byte> base32, [NotNullWhen(true)] out AccountId result)
    {
        if (global::System.Ulid.TryParse(base32, out var inner))
        {
            if (Validate(inner) != Ok)
            {
                result = default;
                return false;
            }

            result = new AccountId(inner);
            return true;
        }

        result = default;
        return false;
    }

    public static bool TryParse(string? s, global::System.IFormatProvider? provider, [NotNullWhen(true)] out AccountId result)
    {
        if (global::System.Ulid.TryParse(s, provider, out var inner))
        {
            if (Validate(inner) != Ok)
            {
                result = default;
                return false;
            }

            result = new AccountId(inner);
            return true;
        }

        result = default;
        return false;
    }

    public static bool TryParse(ReadOnlySpan<char> s, global::System.IFormatProvider? provider, [NotNullWhen(true)] out AccountId result)
    {
        if (global::System.Ulid.TryParse(s, provider, out var inner))
        {
            if (Validate(inner) != Ok)
            {
                result = default;
                return false;
            }

            result = new AccountId(inner);
            return true;
        }

        result = default;
        return false;
    }

    /// <summary>
    /// Parse throws from Ulid.Parse on bad text, and from From when the parsed value fails
    /// validation.
    /// </summary>
    public static AccountId Parse(string base32) => From(global::System.Ulid.Parse(base32));
    public static AccountId Parse(ReadOnlySpan<char> base32) => From(global::System.Ulid.Parse(base32));
    public static AccountId Parse(ReadOnlySpan<byte> base32) => From(global::System.Ulid.Parse(base32));
    public static AccountId Parse(string base32, global::System.IFormatProvider? provider) => From(global::System.Ulid.Parse(base32, provider));
    public static AccountId Parse(ReadOnlySpan<char> base32, global::System.IFormatProvider? provider) => From(global::System.Ulid.Parse(base32, provider));

    /// <summary>
    /// An uninitialized id formats as [UNINITIALIZED] instead of throwing.
    /// </summary>
    public string ToString(string? format, global::System.IFormatProvider? formatProvider)
    {
        if (!IsInitialized())
        {
            return "[UNINITIALIZED]";
        }
        return Value.ToString(format, formatProvider);
    }

    /// <summary>
    /// For an uninitialized id this reports success with nothing written, so the output is empty
    /// rather than the [UNINITIALIZED] text.
    /// </summary>
    public bool TryFormat(Span<char> destination, out int charsWritten, ReadOnlySpan<char> format, IFormatProvider? provider)
    {
        charsWritten = 0;
        if (!IsInitialized())
        {
            return true;
        }
        return Value.TryFormat(destination, out charsWritten, format, provider);
    }

    /// <summary>
    /// Same rule as the char overload, for UTF-8 output.
    /// </summary>
    public bool TryFormat(Span<byte> destination, out int bytesWritten, ReadOnlySpan<char> format, IFormatProvider? provider)
    {
        bytesWritten = 0;
        if (!IsInitialized())
        {
            return true;
        }
        return Value.TryFormat(destination, out bytesWritten, format, provider);
    }

    /// <summary>
    /// Reads Value, so hashing an uninitialized id throws, and with it Account.GetHashCode for an
    /// account holding such an id.
    /// </summary>
    public override int GetHashCode() => global::System.Collections.Generic.EqualityComparer<global::System.Ulid>.Default.GetHashCode(Value);
    public override string ToString()
    {
        if (!IsInitialized())
        {
            return "[UNINITIALIZED]";
        }

        return Value.ToString() ?? "";
    }

    /// <summary>
    /// Shown by the debugger in place of the raw fields; it exposes the flag and the underlying
    /// type but not the value itself.
    /// </summary>
    internal sealed class AccountIdDebugView
    {
        readonly AccountId _t;

        AccountIdDebugView(AccountId t)
        {
            _t = t;
        }

        public bool IsInitialized => _t.IsInitialized();
        public string UnderlyingType => "System.Ulid";
        public string Conversions => "Default";
    }

    /// <summary>
    /// Converts only to and from Ulid, not strings, and ConvertFrom fails its cast on anything that
    /// is not a boxed Ulid. ConvertTo returns the Ulid for any AccountId, whatever destination type
    /// is asked for.
    /// </summary>
    class AccountIdTypeConverter : TypeConverter
    {
        public override bool CanConvertFrom(ITypeDescriptorContext? context, Type sourceType) => sourceType == typeof(global::System.Ulid);
        public override object ConvertFrom(ITypeDescriptorContext? context, CultureInfo? culture, object value) => __Deserialize((global::System.Ulid)value);
        public override bool CanConvertTo(ITypeDescriptorContext? context, Type? sourceType) => sourceType == typeof(global::System.Ulid);
        public override object? ConvertTo(ITypeDescriptorContext? context, CultureInfo? culture, object? value, Type destinationType) =>
            value is AccountId wrapper
            ? wrapper.Value
            : base.ConvertTo(context, culture, value, destinationType);
    }

    /// <summary>
    /// Used by the type converter, and validates exactly as From does.
    /// </summary>
    static  AccountId __Deserialize(global::System.Ulid value)
    {
        var validationResult = Validate(value);

        if (validationResult != Ok)
        {
            ThrowHelper.ThrowWhenValidationFails(validationResult);
        }

        return new AccountId(value);
    }

    /// <summary>
    /// Each throw site is a small method marked DoesNotReturn, so callers' flow analysis knows
    /// execution stops there.
    /// </summary>
    static  class ThrowHelper
    {
        [DoesNotReturn]
        internal static void ThrowInvalidOperationException(string message) => throw new InvalidOperationException(message);


        [DoesNotReturn]
        internal static void ThrowArgumentException(string message, string arg) => throw new ArgumentException(message, arg);

        [DoesNotReturn]
        internal static void ThrowWhenCreatedWithNull() => throw CreateCannotBeNullException();

        [DoesNotReturn]
        internal static void ThrowWhenNotInitialized() => throw CreateValidationException("Use of uninitialized Value Object.");

        [DoesNotReturn]
        internal static void ThrowWhenNotInitialized(StackTrace stackTrace) => throw CreateValidationException("Use of uninitialized Value Object at: " + stackTrace);

        [DoesNotReturn]
        internal static void ThrowWhenValidationFails(Validation validation) => throw CreateValidationException(validation);

        internal static Exception CreateValidationException(string message) => new ValueObjectValidationException(message);

        internal static Exception CreateCannotBeNullException() =>
            new ValueObjectValidationException($"Cannot create a value object with null.");

        /// <summary>
        /// Copies any Data entries from the failed Validation into the exception's Data dictionary;
        /// ErrorMessage is taken as set for a failed result.
        /// </summary>
        internal static Exception CreateValidationException(Validation validation)
        {
            var exception = CreateValidationException(validation.ErrorMessage!);
            if (validation.Data is not null)
            {
                foreach (var kvp in validation.Data)
                {
                    exception.Data[kvp.Key] = kvp.Value;
                }
            }
            return exception;
        }
    }

}
