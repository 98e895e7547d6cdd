using System;
using System.Windows.Data;


////
namespace CpuWin.Converter
{
    /////////////////////////////////////////////
    // Provides support for rendering the Control depending on layout
    [ValueConversion(typeof(ECpuWinLayout), typeof(bool))]
    public class CpuWinLayoutConverter: IValueConverter
    {
        /////////////////////////////////////////////
        public object Convert(object value, Type targetType,
                object parameter, System.Globalization.CultureInfo culture)
        {
            try
            {
                // Both the value and the parameter must be ECpuWinLayout, otherwise the binding is
                // left unchanged.
                if ((value is ECpuWinLayout) && (parameter is ECpuWinLayout))
                {
                    return ((ECpuWinLayout)value == (ECpuWinLayout)parameter);
                }
            }
            catch
            {

            }
            return Binding.DoNothing;
        }
        /////

        /////////////////////////////////////////////
        public object ConvertBack(object value, Type targetType,
                object parameter, System.Globalization.CultureInfo culture)
        {
            try
            {

                // Only a checked value selects the parameter's layout; an unchecked one leaves the
                // layout alone. A parameter that is not a layout throws, and DoNothing is returned.
                if (value is bool && (bool)value)
                {
                    return (ECpuWinLayout)parameter;
                }

            }
            catch
            {

            }
            return Binding.DoNothing;
        }
        /////
    }
}
