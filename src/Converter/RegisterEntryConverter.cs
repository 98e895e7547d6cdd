/*
 * Converts register values between raw numbers and display text for WPF bindings. Convert receives
 * a display format and a value, takes the bit width from the binding parameter, and reinterprets
 * the value's bytes as signed, unsigned, floating-point or hexadecimal text. ConvertBack runs
 * typed text through FormatFinder, which picks a notation from prefixes and characters and falls
 * back to the parameter's format. It then parses the text and returns both the detected display
 * format and the new value. Failures on either path are swallowed: text becomes the question-mark
 * marker and parsing yields null.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

using CpuWin.CpuViewModel;

namespace CpuWin.Converter
{
    /// <summary>
    /// Expects at least two bound values, the display format first and the raw number second; a
    /// ConverterParameter that implements INumericInformationProvider supplies the bit width and
    /// the fallback input format.
    /// </summary>
    [ValueConversion(typeof(uint), typeof(string))]
    [ValueConversion(typeof(ulong), typeof(string))]
    [ValueConversion(typeof(double), typeof(string))]
    [ValueConversion(typeof(char), typeof(string))]
    public class RegisterEntryNumericConverter : IMultiValueConverter
    {
        /// <summary>
        /// Notations recognised in typed input; Binary and Octal have no ERegisterFormat
        /// counterpart and are shown as hexadecimal once parsed.
        /// </summary>
        public enum ENumericFormat
        {
            Hexadecimal,
            Decimal,
            UnsignedDecimal,
            FloatingPoint,
            Binary,
            Octal,
        }

        /// <summary>
        /// Shown whenever a value cannot be formatted: a null value, an unsupported width or
        /// format, or any exception during conversion.
        /// </summary>
        private static string invalid_value = "????????";

        public RegisterEntryNumericConverter()
        {
            ;
        }

        /// <summary>
        /// A wrong cast, too few values or a failing reinterpretation throws inside the try and
        /// ends in the invalid marker.
        /// </summary>
        public object Convert(object[] value, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                return convert((ERegisterFormat)value[0], value[1], bitwidth(parameter));
            }
            catch
            {
            }

            return invalid_value;
        }

        /// <summary>
        /// Returns two objects matching the multibinding's sources: the display format implied by
        /// the typed notation and the parsed value; returns null when the text is not a string,
        /// fails validation, is empty or does not parse.
        /// </summary>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            try
            {
                string v = (value as string)?.Trim();

                // The preferred input format comes from the parameter's Format rather than from a
                // bound value as in Convert, and defaults to UnsignedDecimal.
                if (ValidationResult.ValidResult == new NumericValidationRule().Validate(v, culture))
                {
                    return convert_back(v, format(parameter), bitwidth(parameter));
                }
            }
            catch
            {
            }

            return null;
        }

        // private implementation

        private string convert(ERegisterFormat Format, object Value, uint bitwidth)
        {
            // A null value cannot be reinterpreted, so it shows the invalid marker.
            if (null != Value)
            {
                // Default and Hexadecimal share the value 0, so the Default case also handles
                // Hexadecimal; values outside the enum fall through to the invalid marker.
                switch (Format)
                {
                    case ERegisterFormat.Decimal: return convert_to_decimal(Value, bitwidth);
                    case ERegisterFormat.UnsignedDecimal: return convert_to_unsigned_decimal(Value, bitwidth);
                    case ERegisterFormat.Default: return convert_to_hexadecimal(Value, bitwidth);
                    case ERegisterFormat.FloatingPoint: return convert_to_floatingpoint(Value, bitwidth);
                }
            }
            return invalid_value;
        }

        private object[] convert_back(string Value, ERegisterFormat PreferredFormat, uint bitwidth)
        {
            // Empty input throws, which ConvertBack catches and turns into null.
            if (true == string.IsNullOrEmpty(Value))
            {
                throw new Exception();
            }

            object value = null;
            // Example: preferred Hexadecimal and text '0b101' give Binary, which parses to 5 and
            // is stored as 5u at 32 bits.
            ENumericFormat format = convert(PreferredFormat, Value);

            switch (format)
            {
                case ENumericFormat.Decimal: value = convert_from_decimal(Value, bitwidth); break;
                case ENumericFormat.UnsignedDecimal: value = convert_from_unsigned_decimal(Value, bitwidth); break;
                case ENumericFormat.Binary: value = convert_from_binary(Value, bitwidth); break;
                case ENumericFormat.Octal: value = convert_from_octal(Value, bitwidth); break;
                case ENumericFormat.Hexadecimal: value = convert_from_hexadecimal(Value, bitwidth); break;
                case ENumericFormat.FloatingPoint: value = convert_from_floatingpoint(Value, bitwidth); break;
            }

            // The detected notation replaces the format source, so typing '12' into a hexadecimal
            // field returns Decimal with 12u.
            return new object[] { convert(format), value };
        }

        /// <summary>
        /// Reads the value's bits as an IEEE float at 32 bits or as a double at 64 bits and prints
        /// them in exponent notation; a 32-bit 0x3F800000 prints 1.000000E+000, and other widths
        /// show the invalid marker.
        /// </summary>
        private string convert_to_floatingpoint(object value, uint bitwidth)
        {
            switch (bitwidth)
            {
                case 32: return string.Format(invariant_culture(), "{0:E}", reinterpret_cast_to_float(value));
                case 64: return string.Format(invariant_culture(), "{0:E}", reinterpret_cast_to_double(value));

                default: return invalid_value;
            }
        }

        /// <summary>
        /// Rounds the width up to 8, 16, 32 or 64 and reads that many bytes as a two's-complement
        /// integer, so the sign comes from the top bit of the rounded size: in the default
        /// unchecked context an 8-bit 0xFF shows -1, while a 12-bit 0xFFF is read as 16 bits and
        /// shows 4095.
        /// </summary>
        private string convert_to_decimal(object value, uint bitwidth)
        {
            switch (extend_to_next_size(bitwidth))
            {
                case 8: return string.Format(invariant_culture(), "{0:D}", (sbyte)reinterpret_cast_to_byte(value));
                case 16: return string.Format(invariant_culture(), "{0:D}", reinterpret_cast_to_short(value));
                case 32: return string.Format(invariant_culture(), "{0:D}", reinterpret_cast_to_int(value));
                case 64: return string.Format(invariant_culture(), "{0:D}", reinterpret_cast_to_long(value));

                default: return invalid_value;
            }
        }

        /// <summary>
        /// Uses the same width rounding as the signed path but reads the bytes as unsigned, so an
        /// 8-bit 0xFF shows 255.
        /// </summary>
        private string convert_to_unsigned_decimal(object value, uint bitwidth)
        {
            switch (extend_to_next_size(bitwidth))
            {
                case 8: return string.Format(invariant_culture(), "{0:D}", reinterpret_cast_to_byte(value));
                case 16: return string.Format(invariant_culture(), "{0:D}", reinterpret_cast_to_ushort(value));
                case 32: return string.Format(invariant_culture(), "{0:D}", reinterpret_cast_to_uint(value));
                case 64: return string.Format(invariant_culture(), "{0:D}", reinterpret_cast_to_ulong(value));

                default: return invalid_value;
            }
        }

        private string convert_to_hexadecimal(object value, uint bitwidth)
        {
            string format = hexadecimal_format(bitwidth);

            return string.Format(invariant_culture(), format, value);
        }

        /// <summary>
        /// The digit count is the width divided by four, rounded up: 32 bits gives '0x{0:X8}', and
        /// 10 bits gives three digits, so 0x2A shows as 0x02A.
        /// </summary>
        private string hexadecimal_format(uint bitwidth)
        {
            uint size = bitwidth / 4 + (0 == (bitwidth % 4) ? 0 : 1U);
            return "0x{0:X" + size.ToString() + "}";
        }

        /// <summary>
        /// Parses invariant-culture text and returns its bit pattern: at 32 bits the double is
        /// first narrowed to float, so '1.0' yields 0x3F800000u; at 64 bits it yields the double's
        /// ulong bits; any other width yields null.
        /// </summary>
        private object convert_from_floatingpoint(string value, uint bitwidth)
        {
            var d = System.Convert.ToDouble(value, invariant_culture());
            switch (bitwidth)
            {
                case 32: return reinterpret_cast_to_uint(System.Convert.ToSingle(d));
                case 64: return reinterpret_cast_to_ulong(d);

                default: return null;
            }
        }

        /// <summary>
        /// Signed text such as '-1' is parsed as Int64 and then narrowed by convert_to_type, so at
        /// 32 bits it becomes 0xFFFFFFFF.
        /// </summary>
        private object convert_from_decimal(string value, uint bitwidth)
        {
            return convert_to_type(System.Convert.ToInt64(value, 10), bitwidth);
        }

        private object convert_from_unsigned_decimal(string value, uint bitwidth)
        {
            return convert_to_type(convert_to_ulong(value, string.Empty, 10), bitwidth);
        }

        private object convert_from_binary(string value, uint bitwidth)
        {
            return convert_to_type(convert_to_ulong(value, "0b", 2), bitwidth);
        }

        private object convert_from_octal(string value, uint bitwidth)
        {
            // The leading '0' that marked the text as octal is stripped before parsing, so '017'
            // yields 15.
            return convert_to_type(convert_to_ulong(value, "0", 8), bitwidth);
        }

        private object convert_from_hexadecimal(string value, uint bitwidth)
        {
            return convert_to_type(convert_to_ulong(value, "0x", 16), bitwidth);
        }

        /// <summary>
        /// The prefix is matched case-insensitively because callers pass trimmed but not
        /// upper-cased text, so '0X1f' and '0b101' both parse; text without the prefix is parsed as
        /// it is.
        /// </summary>
        private ulong convert_to_ulong(string value, string prefix, int fromBase)
        {
            if (false == string.IsNullOrEmpty(prefix) && true == value.StartsWith(prefix, StringComparison.InvariantCultureIgnoreCase))
            {
                value = value.Substring(prefix.Length);
            }

            return System.Convert.ToUInt64(value, fromBase);
        }

        private bool is_signed_type(object value)
        {
            return typeof(short) == value.GetType() || typeof(int) == value.GetType() || typeof(long) == value.GetType();
        }

        private IFormatProvider invariant_culture()
        {
            return System.Globalization.NumberFormatInfo.InvariantInfo;
        }

        /// <summary>
        /// The reinterpret_cast_to_* helpers copy the value's bytes with BitConverter and read the
        /// first bytes of that array as the target type, which on little-endian hosts are the
        /// low-order ones; value types not listed yield 0.
        /// </summary>
        private short reinterpret_cast_to_short(object value)
        {
            if (value is uint) return BitConverter.ToInt16(BitConverter.GetBytes((uint)value), 0);
            if (value is ulong) return BitConverter.ToInt16(BitConverter.GetBytes((ulong)value), 0);
            if (value is ushort) return BitConverter.ToInt16(BitConverter.GetBytes((ushort)value), 0);
            // A byte is first widened to short, so BitConverter produces two bytes to read.
            if (value is byte) return BitConverter.ToInt16(BitConverter.GetBytes((short)(byte)value), 0);

            return 0;
        }

        private int reinterpret_cast_to_int(object value)
        {
            if (value is uint) return BitConverter.ToInt32(BitConverter.GetBytes((uint)value), 0);
            if (value is ulong) return BitConverter.ToInt32(BitConverter.GetBytes((ulong)value), 0);
            if (value is ushort) return BitConverter.ToInt32(BitConverter.GetBytes((ushort)value), 0);
            if (value is byte) return BitConverter.ToInt32(BitConverter.GetBytes((short)(byte)value), 0);

            return 0;
        }

        private long reinterpret_cast_to_long(object value)
        {
            if (value is uint) return BitConverter.ToInt64(BitConverter.GetBytes((uint)value), 0);
            if (value is ulong) return BitConverter.ToInt64(BitConverter.GetBytes((ulong)value), 0);
            if (value is ushort) return BitConverter.ToInt64(BitConverter.GetBytes((ushort)value), 0);
            if (value is byte) return BitConverter.ToInt64(BitConverter.GetBytes((short)(byte)value), 0);

            return 0;
        }

        private byte reinterpret_cast_to_byte(object value)
        {
            if (value is uint) return BitConverter.GetBytes((uint)value)[0];
            if (value is ulong) return BitConverter.GetBytes((ulong)value)[0];
            if (value is ushort) return BitConverter.GetBytes((ushort)value)[0];
            if (value is byte) return (byte)value;

            return 0;
        }

        private ushort reinterpret_cast_to_ushort(object value)
        {
            if (value is uint) return BitConverter.ToUInt16(BitConverter.GetBytes((uint)value), 0);
            if (value is ulong) return BitConverter.ToUInt16(BitConverter.GetBytes((ulong)value), 0);
            if (value is ushort) return BitConverter.ToUInt16(BitConverter.GetBytes((ushort)value), 0);
            if (value is byte) return BitConverter.ToUInt16(BitConverter.GetBytes((short)(byte)value), 0);

            return 0;
        }

        private uint reinterpret_cast_to_uint(object value)
        {
            if (value is uint) return BitConverter.ToUInt32(BitConverter.GetBytes((uint)value), 0);
            if (value is ulong) return BitConverter.ToUInt32(BitConverter.GetBytes((ulong)value), 0);
            if (value is ushort) return BitConverter.ToUInt32(BitConverter.GetBytes((ushort)value), 0);
            if (value is byte) return BitConverter.ToUInt32(BitConverter.GetBytes((short)(byte)value), 0);
            if (value is float) return BitConverter.ToUInt32(BitConverter.GetBytes((float)value), 0);
            if (value is double) return BitConverter.ToUInt32(BitConverter.GetBytes((double)value), 0);

            return 0;
        }

        private ulong reinterpret_cast_to_ulong(object value)
        {
            if (value is uint) return BitConverter.ToUInt64(BitConverter.GetBytes((uint)value), 0);
            if (value is ulong) return BitConverter.ToUInt64(BitConverter.GetBytes((ulong)value), 0);
            if (value is ushort) return BitConverter.ToUInt64(BitConverter.GetBytes((ushort)value), 0);
            if (value is byte) return BitConverter.ToUInt64(BitConverter.GetBytes((short)(byte)value), 0);
            if (value is float) return BitConverter.ToUInt64(BitConverter.GetBytes((float)value), 0);
            if (value is double) return BitConverter.ToUInt64(BitConverter.GetBytes((double)value), 0);

            return 0;
        }

        /// <summary>
        /// Integer inputs are reinterpreted bitwise, but float and double inputs are converted
        /// numerically, so a double is rounded to float rather than having its bits reused.
        /// </summary>
        private float reinterpret_cast_to_float(object value)
        {
            if (value is uint) return BitConverter.ToSingle(BitConverter.GetBytes((uint)value), 0);
            if (value is ulong) return BitConverter.ToSingle(BitConverter.GetBytes((ulong)value), 0);
            if (value is ushort) return BitConverter.ToSingle(BitConverter.GetBytes((ushort)value), 0);
            if (value is byte) return BitConverter.ToSingle(BitConverter.GetBytes((short)(byte)value), 0);
            if (value is float) return (float)value;
            if (value is double) return System.Convert.ToSingle((double)value);

            return 0.0f;
        }

        private double reinterpret_cast_to_double(object value)
        {
            if (value is uint) return BitConverter.ToDouble(BitConverter.GetBytes((uint)value), 0);
            if (value is ulong) return BitConverter.ToDouble(BitConverter.GetBytes((ulong)value), 0);
            if (value is ushort) return BitConverter.ToDouble(BitConverter.GetBytes((ushort)value), 0);
            if (value is byte) return BitConverter.ToDouble(BitConverter.GetBytes((short)(byte)value), 0);
            if (value is float) return System.Convert.ToDouble((float)value);
            if (value is double) return (double)value;

            return 0;
        }

        /// <summary>
        /// Defaults to 32 when the parameter is absent or not an INumericInformationProvider, or
        /// when reading BitWidth throws.
        /// </summary>
        private uint bitwidth(object parameter)
        {
            try
            {
                INumericInformationProvider ip = parameter as INumericInformationProvider;

                if (null != ip)
                {
                    return ip.BitWidth;
                }
            }
            catch
            {
            }

            return 32;
        }

        private ERegisterFormat format(object parameter)
        {
            try
            {
                INumericInformationProvider ip = parameter as INumericInformationProvider;

                if (null != ip)
                {
                    return ip.Format;
                }
            }
            catch
            {
            }

            return ERegisterFormat.UnsignedDecimal;
        }

        /// <summary>
        /// At 32 bits the value is truncated to uint, so 0x100000001 becomes 1 in an unchecked
        /// context; every other width keeps the full ulong.
        /// </summary>
        private object convert_to_type(ulong value, uint bitwidth)
        {
            switch (bitwidth)
            {
                case 32: return (uint)value;
                case 64: return value;

                default: return value;
            }
        }

        /// <summary>
        /// At 32 bits the long is narrowed through int to uint, so -1 becomes 0xFFFFFFFF when
        /// unchecked; 64 bits reinterprets it as ulong; any other width returns the long itself.
        /// </summary>
        private object convert_to_type(long value, uint bitwidth)
        {
            switch (bitwidth)
            {
                case 32: return (uint)(int)value;
                case 64: return (ulong)value;

                default: return value;
            }
        }

        /// <summary>
        /// Example: 0 and 5 give 8, 12 gives 16, 17 gives 32, and anything above 32 gives 64.
        /// </summary>
        private uint extend_to_next_size(uint bitwidth)
        {
            // 8, 16, 32, 64
            if (bitwidth <= 8) return 8;
            if (bitwidth <= 16) return 16;
            if (bitwidth <= 32) return 32;

            return 64;
        }

        private ENumericFormat convert(ERegisterFormat PreferredFormat, string Value)
        {
            // The parameter's format seeds FormatFinder, which keeps it unless the text's leading
            // characters imply another notation.
            return new FormatFinder(convert(PreferredFormat), Value).Format;
        }

        private ENumericFormat convert(ERegisterFormat Input)
        {
            switch (Input)
            {
                case ERegisterFormat.Default: return ENumericFormat.Hexadecimal;
                case ERegisterFormat.Decimal: return ENumericFormat.Decimal;
                case ERegisterFormat.UnsignedDecimal: return ENumericFormat.UnsignedDecimal;
                case ERegisterFormat.FloatingPoint: return ENumericFormat.FloatingPoint;
                default: return ENumericFormat.Decimal;
            }
        }

        /// <summary>
        /// ERegisterFormat has no binary or octal display, so those notations are shown as
        /// hexadecimal after entry.
        /// </summary>
        private ERegisterFormat convert(ENumericFormat Input)
        {
            switch (Input)
            {
                case ENumericFormat.Hexadecimal: return ERegisterFormat.Hexadecimal;
                case ENumericFormat.Decimal: return ERegisterFormat.Decimal;
                case ENumericFormat.UnsignedDecimal: return ERegisterFormat.UnsignedDecimal;
                case ENumericFormat.FloatingPoint: return ERegisterFormat.FloatingPoint;
                case ENumericFormat.Binary: return ERegisterFormat.Hexadecimal;
                case ENumericFormat.Octal: return ERegisterFormat.Hexadecimal;
                default: return ERegisterFormat.Decimal;
            }
        }
    }

    /// <summary>
    /// Chooses the notation of typed text from its first one or two characters and any '.' or 'E',
    /// starting from the preferred format and keeping it when nothing decides; the whole analysis
    /// runs in the constructor, and the result is read from Format.
    /// </summary>
    public class FormatFinder
    {
        public FormatFinder(RegisterEntryNumericConverter.ENumericFormat PreferredFormat, string InputValue)
        {
            Format = PreferredFormat;

            string v = InputValue?.Trim();
            // Upper-casing lets the checks compare only against 'B', 'X' and 'E', while the
            // parsers still see the original casing.
            Value = string.IsNullOrEmpty(v) ? "" : v.ToUpperInvariant();

            find_format();
        }

        public RegisterEntryNumericConverter.ENumericFormat Format { get; private set; }

        private string Value { get; }
        private int Position { get; set; }
        private bool StartsWithZero { get; set; }

        private void find_format()
        {
            if (0 == Value.Length)
            {
                return;
            }

            switch (Value[0])
            {
                case '0': find_format_starts_with_zero(); break;
                case '1':
                case '2':
                case '3':
                case '4':
                case '5':
                case '6':
                case '7':
                case '8':
                case '9': find_format_starts_with_decimal(); break;
                case '+':
                case '-': find_format_starts_with_sign(); break;
                case '.': Format = RegisterEntryNumericConverter.ENumericFormat.FloatingPoint; break;
                // Any other first character, such as a letter, keeps the preferred format, so
                // 'ABC' parses as hexadecimal only when the field prefers Hexadecimal.
                default: break;
            }
        }

        /// <summary>
        /// After a leading zero, another octal digit means Octal ('017'), 'B' means Binary, 'X'
        /// means Hexadecimal, and '.' or 'E' mean FloatingPoint ('0.5'); a lone '0', '08' or '09'
        /// keep the preferred format.
        /// </summary>
        private void find_format_starts_with_zero()
        {
            if (Value.Length > 1)
            {
                switch (Value[1])
                {
                    case '0':
                    case '1':
                    case '2':
                    case '3':
                    case '4':
                    case '5':
                    case '6':
                    case '7': Format = RegisterEntryNumericConverter.ENumericFormat.Octal; break;
                    case 'B': Format = RegisterEntryNumericConverter.ENumericFormat.Binary; break;
                    case 'X': Format = RegisterEntryNumericConverter.ENumericFormat.Hexadecimal; break;
                    case '.':
                    case 'E': Format = RegisterEntryNumericConverter.ENumericFormat.FloatingPoint; break;
                    default: break;
                }
            }
        }

        /// <summary>
        /// A leading non-zero digit rules out prefixed notations, so Hexadecimal, Binary and Octal
        /// preferences become Decimal while UnsignedDecimal and FloatingPoint stay; hexadecimal
        /// digits therefore need the 0x prefix, because '1A' is read as decimal.
        /// </summary>
        private void find_format_starts_with_decimal()
        {
            switch (Format)
            {
                case RegisterEntryNumericConverter.ENumericFormat.Hexadecimal:
                case RegisterEntryNumericConverter.ENumericFormat.Binary:
                case RegisterEntryNumericConverter.ENumericFormat.Octal:
                    Format = RegisterEntryNumericConverter.ENumericFormat.Decimal;
                    break;
            }

            find_format_floatingpoint(1);
        }

        /// <summary>
        /// Switches to FloatingPoint at the first '.' or 'E' from StartPosition onward, so '1E5'
        /// and '12.5' become floating point; Position serves only as this scan's cursor.
        /// </summary>
        private void find_format_floatingpoint(int StartPosition)
        {
            Position = StartPosition;

            while (Position < Value.Length)
            {
                switch (Value[Position])
                {
                    case '.':
                    case 'E':
                        Format = RegisterEntryNumericConverter.ENumericFormat.FloatingPoint;
                        return;
                }

                ++Position;
            }
        }

        /// <summary>
        /// A sign keeps a FloatingPoint preference; otherwise the text is treated as signed
        /// Decimal, as '-3' is under UnsignedDecimal, unless a '.' or 'E' follows.
        /// </summary>
        private void find_format_starts_with_sign()
        {
            if (RegisterEntryNumericConverter.ENumericFormat.FloatingPoint != Format)
            {
                Format = RegisterEntryNumericConverter.ENumericFormat.Decimal;
                find_format_floatingpoint(1);
            }
        }

        private void maybe_set_hexadecimal_format()
        {
            if (true == StartsWithZero && Value.Length > 3 && 'X' == Value[1])
            {
                Format = RegisterEntryNumericConverter.ENumericFormat.Hexadecimal;
            }
        }
    }

    /// <summary>
    /// Maps a change state to a colour name; anything that is not a listed EModelChangedState gets
    /// the colour for Error.
    /// </summary>
    [ValueConversion(typeof(EModelChangedState), typeof(string))]
    public class RegisterEntryStateConverter : IValueConverter
    {
        private static Dictionary<EModelChangedState, string> g_Dictionary = new Dictionary<EModelChangedState, string>()
        {
            { EModelChangedState.Changed, "Crimson" },
            { EModelChangedState.Modified, "Blue" },
            { EModelChangedState.Unchanged, "Black" },
            { EModelChangedState.Error, "Gray" },
        };

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                return g_Dictionary[(EModelChangedState)value];
            }
            catch
            {
            }

            return g_Dictionary[EModelChangedState.Error];
        }

        public object ConvertBack(object value, Type targetTypes, object parameter, CultureInfo culture)
        {
            // Colours are display-only, so nothing is written back to the source.
            return Binding.DoNothing;
        }
    }

}
