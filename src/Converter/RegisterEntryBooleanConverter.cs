/*
 * Converts register entry values to bool for a boolean display and back again. Convert checks the
 * value's runtime type in a fixed order. It returns a bool unchanged and returns true for any
 * nonzero integer, double or char. Null and other types yield Binding.DoNothing. ConvertBack turns
 * true into 1 and false into 0 as a uint.
 */
using System;
using System.Windows.Data;

namespace CpuWin.Converter
{
    [ValueConversion(typeof(uint), typeof(bool))]
    [ValueConversion(typeof(ulong), typeof(bool))]
    [ValueConversion(typeof(double), typeof(bool))]
    [ValueConversion(typeof(char), typeof(bool))]
    public class RegisterEntryBooleanConverter: IValueConverter
    {
        /////////////////////////////////////////////
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            try
            {

                // The int, long, short and bool cases are handled even though the attributes list
                // only uint, ulong, double and char.
                if (value is bool)
                {
                    return System.Convert.ToBoolean(value);
                }
                if (value is uint)
                {
                    return System.Convert.ToUInt32(value) != 0;
                }
                if (value is int)
                {
                    return System.Convert.ToInt32(value) != 0;
                }
                if (value is ulong)
                {
                    return System.Convert.ToUInt64(value) != 0;
                }
                if (value is long)
                {
                    return System.Convert.ToInt64(value) != 0;
                }
                if (value is ushort)
                {
                    return System.Convert.ToUInt16(value) != 0;
                }
                if (value is short)
                {
                    return System.Convert.ToInt16(value) != 0;
                }
                if (value is double)
                {
                    // Any nonzero double is true, and NaN counts as nonzero. 0.0 and -0.0 are
                    // false.
                    return System.Convert.ToDouble(value) != 0;
                }
                if (value is char)
                {
                    // The test is on the character code, so '\0' gives false but the digit
                    // character '0' gives true.
                    return System.Convert.ToChar(value) != 0;
                }
            }
            catch
            {

            }
            return Binding.DoNothing;
        }
        /////

        /////////////////////////////////////////////
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            try
            {
                // targetType is ignored, so the result is a uint even when the source holds ulong
                // or double. A null or non-bool value makes the cast throw, and DoNothing is
                // returned.
                return System.Convert.ToUInt32(((bool)value == false) ? 0 : 1);
            }
            catch
            {

            }
            return Binding.DoNothing;
        }
        /////
    }
}
