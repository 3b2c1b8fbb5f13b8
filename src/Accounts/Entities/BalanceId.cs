/*
 * Wraps a long as a strongly typed balance id that records whether it was ever given a value.
 * Every creation path (From, TryFrom, the explicit cast, parsing, and the JSON and TypeConverter
 * reads) ends in the private constructor, which sets the initialized flag. The parameterless
 * constructor and default leave the flag false. Reading Value on such an instance throws a
 * ValueObjectValidationException through ThrowHelper. Comparisons, hashing and the long-based
 * equality members therefore throw, while Equals between two ids, ToString and TryFormat check the
 * flag first. The nested JSON converter and TypeConverter exchange the id as a plain number or its
 * string form.
 */
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Runtime.CompilerServices;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Text.Json.Serialization.Metadata;
using Vogen;

namespace ProjectLegolas.Accounts.Entities;

#pragma warning disable CS0618
#pragma warning disable CS0169
[global::System.CodeDom.Compiler.GeneratedCode("Vogen", "8.0.0.0")]
[global::System.Diagnostics.DebuggerTypeProxy(typeof(BalanceIdDebugView))]
[global::System.Diagnostics.DebuggerDisplay("Underlying type: System.Int64, Value = { _value }")]
[global::System.Text.Json.Serialization.JsonConverter(typeof(BalanceIdSystemTextJsonConverter))]
[global::System.ComponentModel.TypeConverter(typeof(BalanceIdTypeConverter))]
[global::System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
[global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Auto)]
public readonly struct BalanceId
	: global::System.IEquatable<BalanceId>,
	  global::System.IEquatable<long>
	, global::System.IComparable<BalanceId>
	, global::System.IComparable
	, global::System.IParsable<BalanceId>
	, global::System.ISpanParsable<BalanceId>
	, global::System.IUtf8SpanParsable<BalanceId>
	, global::System.IFormattable
	, global::System.ISpanFormattable
	, global::System.IUtf8SpanFormattable
{
	
#pragma warning disable 0649
	/// <summary>
	/// False for default(BalanceId) and for the parameterless constructor; only the private
	/// constructor sets it to true.
	/// </summary>
	private readonly bool _isInitialized;
	private readonly long _value;
#pragma warning restore 0649

	/// <summary>
	/// Parses the first 8 hex digits of a new GUID, so the result lies between 0 and 4294967295;
	/// e.g. digits "0000ff10" give 65296. Nothing here checks the id against ids already in use.
	/// </summary>
	public static BalanceId New() => From(long.Parse(Guid.NewGuid().ToString("N")[..8], NumberStyles.HexNumber));

	/// <summary>
	/// All four comparisons read Value on both sides, so they throw when either id is
	/// uninitialized.
	/// </summary>
	public static bool operator >(BalanceId left, BalanceId right) => left.Value > right.Value;
	public static bool operator <(BalanceId left, BalanceId right) => left.Value < right.Value;
	public static bool operator >=(BalanceId left, BalanceId right) => left.Value >= right.Value;
	public static bool operator <=(BalanceId left, BalanceId right) => left.Value <= right.Value;

	/// <summary>
	/// The only public read of the wrapped number; EnsureInitialized throws before returning when
	/// the flag is false.
	/// </summary>
	public long Value
	{
		[DebuggerStepThrough]
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
#pragma warning disable CS0809
#pragma warning disable CA1065
		get
		{
			EnsureInitialized();
			return _value;
		}
#pragma warning restore CA1065
#pragma warning restore CS0809
	}

	/// <summary>
	/// Gives the same uninitialized state as default(BalanceId). It is hidden from editor
	/// completion, which steers callers toward From.
	/// </summary>
	[DebuggerStepThrough]
	[global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
	public BalanceId()
	{
		_isInitialized = false;
	}

	/// <summary>
	/// Every creation path ends here, and it is the only place that marks an instance as
	/// initialized.
	/// </summary>
	[DebuggerStepThrough]
#pragma warning disable 0628, 1574
	private BalanceId(long value)
#pragma warning restore 0628, 1574
	{
		_value = value;
		_isInitialized = true;
	}

	/// <summary>
	/// Accepts any long, including zero and negative numbers, since no validation step runs.
	/// </summary>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static BalanceId From(long value)
	{
		return new BalanceId(value);
	}

	/// <summary>
	/// Always returns true with an initialized instance, because no value is rejected.
	/// </summary>
	public static bool TryFrom([NotNullWhen(true)] long value, [MaybeNullWhen(false)] out BalanceId vo)
	{
		vo = new BalanceId(value);
		return true;
	}

	/// <summary>
	/// Wraps the new instance in ValueObjectOrError, built from the value alone; this method has no
	/// error path.
	/// </summary>
	public static ValueObjectOrError<BalanceId> TryFrom(long value)
	{
		return new ValueObjectOrError<BalanceId>(new BalanceId(value));
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public bool IsInitialized() => _isInitialized;

	/// <summary>
	/// Goes through From, so (BalanceId)0L is initialized, unlike default(BalanceId), which also
	/// wraps 0.
	/// </summary>
	public static explicit operator BalanceId(long value) => BalanceId.From(value);
	
	public static explicit operator long(BalanceId value) => value.Value;

	/// <summary>
	/// Used by the TypeConverter to build an instance from a raw long.
	/// </summary>
	private static BalanceId __Deserialize(long value)
	{
		return new BalanceId(value);
	}

	/// <summary>
	/// Two uninitialized ids are never equal, even to each other, so default(BalanceId) ==
	/// default(BalanceId) is false. Checking the flags first keeps this path from throwing.
	/// </summary>
	public bool Equals(BalanceId other)
	{
		if (!IsInitialized() || !other.IsInitialized())
		{
			return false;
		}

		return _value == other.Value;
	}

	public bool Equals(BalanceId other, global::System.Collections.Generic.IEqualityComparer<BalanceId> comparer) => comparer.Equals(this, other);
	
	/// <summary>
	/// Unlike Equals(BalanceId), this reads Value, so it throws for an uninitialized instance.
	/// </summary>
	public bool Equals(long primitive) => Value.Equals(primitive);

	public override bool Equals(object obj)
	{
		return obj is BalanceId vo && Equals(vo);
	}

	public static bool operator ==(BalanceId left, BalanceId right) => left.Equals(right);
	public static bool operator !=(BalanceId left, BalanceId right) => !(left == right);

	/// <summary>
	/// Comparisons with a raw long read Value and throw when the id is uninitialized; e.g.
	/// BalanceId.From(5) == 5L is true.
	/// </summary>
	public static bool operator ==(BalanceId left, long right) => left.Value.Equals(right);
	public static bool operator ==(long left, BalanceId right) => right.Value.Equals(left);
	
	public static bool operator !=(long left, BalanceId right) => !(left == right);
	public static bool operator !=(BalanceId left, long right) => !(left == right);

	/// <summary>
	/// Orders by the wrapped number and throws if either side is uninitialized.
	/// </summary>
	public int CompareTo(BalanceId other)
	{
		return Value.CompareTo(other.Value);
	}

	/// <summary>
	/// Null sorts before any id (the method returns 1); an argument that is not a BalanceId throws
	/// ArgumentException.
	/// </summary>
	public int CompareTo(object other)
	{
		if (other is null) return 1;
		if (other is BalanceId wrapped)
		{
			return CompareTo(wrapped);
		}

		ThrowHelper.ThrowArgumentException("Cannot compare to object as it is not of type BalanceId", "other");
		return 0;
	}

	/// <summary>
	/// Each TryParse calls the matching long.TryParse overload. On failure, result is default and
	/// so uninitialized, and reading its Value would throw.
	/// </summary>
	public static bool TryParse(ReadOnlySpan<byte> utf8Text, NumberStyles style, IFormatProvider provider, [NotNullWhen(true)] out BalanceId result)
	{
		if (long.TryParse(utf8Text, style, provider, out var inner))
		{
			result = new BalanceId(inner);
			return true;
		}

		result = default;
		return false;
	}

	public static bool TryParse(ReadOnlySpan<byte> utf8Text, IFormatProvider provider, [NotNullWhen(true)] out BalanceId result)
	{
		if (long.TryParse(utf8Text, provider, out var inner))
		{
			result = new BalanceId(inner);
			return true;
		}

		result = default;
		return false;
	}

	public static bool TryParse(ReadOnlySpan<byte> utf8Text, [NotNullWhen(true)] out BalanceId result)
	{
		if (long.TryParse(utf8Text, out var inner))
		{
			result = new BalanceId(inner);
			return true;
		}

		result = default;
		return false;
	}

	public static bool TryParse(ReadOnlySpan<char> s, NumberStyles style, IFormatProvider provider, [NotNullWhen(true)] out BalanceId result)
	{
		if (long.TryParse(s, style, provider, out var inner))
		{
			result = new BalanceId(inner);
			return true;
		}

		result = default;
		return false;
	}

	public static bool TryParse(ReadOnlySpan<char> s, IFormatProvider provider, [NotNullWhen(true)] out BalanceId result)
	{
		if (long.TryParse(s, provider, out var inner))
		{
			result = new BalanceId(inner);
			return true;
		}

		result = default;
		return false;
	}

	public static bool TryParse(ReadOnlySpan<char> s, [NotNullWhen(true)] out BalanceId result)
	{
		if (long.TryParse(s, out var inner))
		{
			result = new BalanceId(inner);
			return true;
		}

		result = default;
		return false;
	}
	
	/// <summary>
	/// A null string makes long.TryParse return false, so result is left uninitialized.
	/// </summary>
	public static bool TryParse([NotNullWhen(true)] string? s, NumberStyles style, IFormatProvider provider, [NotNullWhen(true)] out BalanceId result)
	{
		if (long.TryParse(s, style, provider, out var inner))
		{
			result = new BalanceId(inner);
			return true;
		}

		result = default;
		return false;
	}

	public static bool TryParse([NotNullWhen(true)] string? s, IFormatProvider provider, [NotNullWhen(true)] out BalanceId result)
	{
		if (long.TryParse(s, provider, out var inner))
		{
			result = new BalanceId(inner);
			return true;
		}

		result = default;
		return false;
	}

	public static bool TryParse([NotNullWhen(true)] string? s, [NotNullWhen(true)] out BalanceId result)
	{
		if (long.TryParse(s, out var inner))
		{
			result = new BalanceId(inner);
			return true;
		}

		result = default;
		return false;
	}
	
	/// <summary>
	/// The Parse overloads pass on whatever long.Parse throws, such as FormatException for "abc" or
	/// OverflowException for "9223372036854775808".
	/// </summary>
	public static BalanceId Parse(ReadOnlySpan<byte> utf8Text, NumberStyles style, IFormatProvider provider) => From(long.Parse(utf8Text, style, provider));
	
	public static BalanceId Parse(ReadOnlySpan<byte> utf8Text, IFormatProvider provider) => From(long.Parse(utf8Text, provider));
	
	public static BalanceId Parse(ReadOnlySpan<char> s, NumberStyles style, IFormatProvider provider) => From(long.Parse(s, style, provider)); 
	public static BalanceId Parse(ReadOnlySpan<char> s, IFormatProvider provider) => From(long.Parse(s, provider));
	
	public static BalanceId Parse(string s) => From(long.Parse(s));

	public static BalanceId Parse(string s, NumberStyles style) => From(long.Parse(s, style));
	public static BalanceId Parse(string s, NumberStyles style, IFormatProvider provider) => From(long.Parse(s, style, provider));
	public static BalanceId Parse(string s, IFormatProvider provider) => From(long.Parse(s, provider));

	/// <summary>
	/// An uninitialized id formats as the literal [UNINITIALIZED] instead of throwing. Otherwise
	/// format and provider go to long.ToString, e.g. "D6" on 42 gives "000042".
	/// </summary>
	public string ToString([StringSyntax("NumericFormat")] string? format, IFormatProvider? provider)
	{
		if (!IsInitialized())
		{
			return "[UNINITIALIZED]";
		}
		return Value.ToString(format, provider);
	}

	/// <summary>
	/// For an uninitialized id this reports success with zero characters written, so span-based
	/// formatting emits nothing, not the placeholder text that ToString returns.
	/// </summary>
	public bool TryFormat(Span<char> destination, out int charsWritten, [StringSyntax("NumericFormat")] ReadOnlySpan<char> format, IFormatProvider? provider)
	{
		charsWritten = 0;
		if (!IsInitialized())
		{
			return true;
		}
		return Value.TryFormat(destination, out charsWritten, format, provider);
	}

	public bool TryFormat(Span<byte> utf8Destination, out int bytesWritten, [StringSyntax("NumericFormat")] ReadOnlySpan<char> format, IFormatProvider? provider)
	{
		bytesWritten = 0;
		if (!IsInitialized())
		{
			return true;
		}
		return Value.TryFormat(utf8Destination, out bytesWritten, format, provider);
	}
	
	/// <summary>
	/// Reads Value, so hashing an uninitialized id, e.g. using it as a dictionary key, throws.
	/// </summary>
	public override int GetHashCode()
	{
		return EqualityComparer<long>.Default.GetHashCode(Value);
	}

	public override string ToString()
	{
		if (!IsInitialized())
		{
			return "[UNINITIALIZED]";
		}
		return Value.ToString() ?? "";
	}

	public string ToString(IFormatProvider provider)
	{
		if (!IsInitialized())
		{
			return "[UNINITIALIZED]";
		}
		return Value.ToString(provider) ?? "";
	}

	public string ToString([StringSyntax("NumericFormat")] string format)
	{
		if (!IsInitialized())
		{
			return "[UNINITIALIZED]";
		}
		return Value.ToString(format) ?? "";
	}
	
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	private void EnsureInitialized()
	{
		if (!IsInitialized())
		{
			ThrowHelper.ThrowWhenNotInitialized();
		}
	}
	
	/// <summary>
	/// Writes the id as a bare JSON number. Reading resolves long metadata from the same options,
	/// so their number-handling settings decide which tokens are accepted.
	/// </summary>
	public class BalanceIdSystemTextJsonConverter : JsonConverter<BalanceId>
	{
		public override BalanceId Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
		{
			return DeserializeJson(JsonSerializer.Deserialize<long>(ref reader, (JsonTypeInfo<long>)options.GetTypeInfo(typeof(long))));
		}

		public override void Write(Utf8JsonWriter writer, BalanceId value, JsonSerializerOptions options)
		{
			JsonSerializer.Serialize(writer, value.Value, options);
		}

		/// <summary>
		/// JSON object keys are strings, so keys are parsed with NumberStyles.Any and invariant
		/// culture; e.g. key "1,234" reads as 1234.
		/// </summary>
		public override BalanceId ReadAsPropertyName(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
		{
			return DeserializeJson(long.Parse((reader.GetString())!, NumberStyles.Any, global::System.Globalization.CultureInfo.InvariantCulture));
		}

		/// <summary>
		/// Writes the key in invariant culture so that ReadAsPropertyName can read it back.
		/// </summary>
		public override void WriteAsPropertyName(Utf8JsonWriter writer, BalanceId value, JsonSerializerOptions options)
		{
			writer.WritePropertyName(value.Value.ToString(global::System.Globalization.CultureInfo.InvariantCulture));
		}
		
		[DoesNotReturn]
		private static void ThrowJsonExceptionWhenValidationFails(Validation validation)
		{
			var ex = ThrowHelper.CreateValidationException(validation);
			throw new JsonException(innerException: ex, message: null);
		}
		
		/// <summary>
		/// Calls the private constructor directly, so every number read yields an initialized id.
		/// </summary>
		private static BalanceId DeserializeJson(long value)
		{
			return new BalanceId(value);
		}
	}
	
	/// <summary>
	/// Lets TypeConverter-based binding turn a long or a numeric string into an id, and an id back
	/// into either form.
	/// </summary>
	private class BalanceIdTypeConverter : global::System.ComponentModel.TypeConverter
	{
		public override bool CanConvertFrom(global::System.ComponentModel.ITypeDescriptorContext? context, global::System.Type sourceType) =>
			sourceType == typeof(long) || sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);

		public override object? ConvertFrom(global::System.ComponentModel.ITypeDescriptorContext? context, CultureInfo? culture, object value)
		{
			if (value is long inner)
			{
				return __Deserialize(inner);
			}

			// Empty or non-numeric strings fall through to the base converter, which throws
			// NotSupportedException for them.
			if (value is string s && !string.IsNullOrEmpty(s) && long.TryParse(s, out var innerFromString))
			{
				return __Deserialize(innerFromString);
			}

			return base.ConvertFrom(context, culture, value);
		}

		public override bool CanConvertTo(global::System.ComponentModel.ITypeDescriptorContext? context, global::System.Type? sourceType) =>
			sourceType == typeof(long) || sourceType == typeof(string) || base.CanConvertTo(context, sourceType);

		/// <summary>
		/// Only long and string targets are handled here; the string form uses long.ToString with
		/// the current culture.
		/// </summary>
		public override object? ConvertTo(global::System.ComponentModel.ITypeDescriptorContext? context, CultureInfo? culture, object? value, global::System.Type? destinationType)
		{
			if (value is BalanceId actual)
			{
				if (destinationType == typeof(long))
				{
					return actual.Value;
				}
				if (destinationType == typeof(string))
				{
					return actual.Value.ToString();
				}
			}

			return base.ConvertTo(context, culture, value, destinationType);
		}
	}

	/// <summary>
	/// The debugger shows this view in place of the struct. It reads _value directly, so inspecting
	/// an uninitialized id does not throw.
	/// </summary>
	internal sealed class BalanceIdDebugView
	{
		private readonly BalanceId _t;

		private BalanceIdDebugView(BalanceId t)
		{
			_t = t;
		}

		public bool IsInitialized => _t.IsInitialized();
		public string UnderlyingType => "System.Int64";
		public string Value => _t.IsInitialized() ? _t._value.ToString() : "[not initialized]";
		public string Conversions => "Default";
	}
	
	/// <summary>
	/// Raises the exceptions this type throws; use of an uninitialized value raises
	/// ValueObjectValidationException.
	/// </summary>
	static class ThrowHelper
	{
        [DoesNotReturn]
        internal static void ThrowInvalidOperationException(string message)
        {
	        throw new InvalidOperationException(message);
        }
        
        [DoesNotReturn]
		internal static void ThrowArgumentException(string message, string arg)
		{
			throw new ArgumentException(message, arg);	
		}
		
		[DoesNotReturn]
		internal static void ThrowWhenCreatedWithNull()
		{
			throw CreateCannotBeNullException();
		}

		[DoesNotReturn]
		internal static void ThrowWhenNotInitialized()
		{
			throw CreateValidationException("Use of uninitialized Value Object.");
		}

		[DoesNotReturn]
		internal static void ThrowWhenNotInitialized(StackTrace? stackTrace)
		{
			throw CreateValidationException("Use of uninitialized Value Object at: " + stackTrace);
		}
		
		[DoesNotReturn]
		internal static void ThrowWhenValidationFails(Validation validation)
		{
			throw CreateValidationException(validation);
		}
		
		internal static Exception CreateValidationException(string message) => new ValueObjectValidationException(message);

		internal static Exception CreateCannotBeNullException() => new ValueObjectValidationException("Cannot create a value object with null.");

		/// <summary>
		/// Copies each entry of validation.Data into the exception's Data dictionary, with later
		/// entries overwriting earlier ones that share a key.
		/// </summary>
		internal static Exception CreateValidationException(Validation validation)
		{
			var ex = CreateValidationException(validation.ErrorMessage);
			if (validation.Data is not null)
			{
				foreach (var item in validation.Data)
				{
					ex.Data[item.Key] = item.Value;
				}
			}
			return ex;
		}
	}
}
#pragma warning restore CS0618
#pragma warning restore CS0169
