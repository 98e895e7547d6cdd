/*
 * Converts between a bool source and a WPF Visibility target for bindings. Convert returns Visible
 * for true, and for false it returns Hidden or the Visibility given as the converter parameter.
 * ConvertBack maps Visible to true and every other Visibility to false. Values of any other type
 * yield Binding.DoNothing.
 */
using System;
using System.Windows;
using System.Windows.Data;
////

////
namespace CpuWin.Converter
{
    /////////////////////////////////////////////
    //  Hides or displays items based on boolean values
    //
    //  Example:
    //          Hide items 
    //          <TextBox 
    //              Text ="{Binding Path=ValueString, Mode=Default}"
    //              Visibility = {Binding Path=RenderItem,
    //                                   Converter = {BoolToVisibilityConverter},
    //                                   ConverterParameter={x:Static Visibility.Hidden}} />
    //
    //          Show hidden items 
    //          <TextBox 
    //              Text ="{Binding Path=ValueString, Mode=Default}"
    //              Visibility = {Binding Path=RenderItem,
    //                                   Converter = {BoolToVisibilityConverter},
    //                                   ConverterParameter={x:Static Visibility.Collapsed}} />
    //
    [ValueConversion(typeof(bool), typeof(Visibility))]
    public class BoolToVisibilityConverter: IValueConverter
    {
        /////////////////////////////////////////////
        public object Convert(object value, Type targetType, 
                object parameter, System.Globalization.CultureInfo culture)
        {
            try
            {
                Visibility Visible = Visibility.Visible;
                Visibility Invisible = Visibility.Hidden;

                // A Visibility parameter such as Collapsed replaces Hidden as the result for
                // false. A null parameter or one of another type keeps Hidden.
                if (parameter is Visibility)
                {
                    Invisible = (Visibility)parameter;
                }
                
                if (value is bool)
                {
                    return ((bool)value) ? Visible : Invisible;
                }
            }
            catch
            {

            }
            // Reached for null or non-bool values. DoNothing tells the binding engine to skip this
            // update and leave the target as it is, rather than set a value.
            return Binding.DoNothing;
        }
        /////

        /////////////////////////////////////////////
        public object ConvertBack(object value, Type targetType, 
                object parameter, System.Globalization.CultureInfo culture)
        {
            try
            {
                if (value is Visibility)
                {
                    Visibility vis = (Visibility)value;
                    
                    // Hidden and Collapsed both read back as false, so the parameter used in
                    // Convert makes no difference here.
                    if (vis == Visibility.Visible)
                    {
                        return true;
                    }
                    return false;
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
