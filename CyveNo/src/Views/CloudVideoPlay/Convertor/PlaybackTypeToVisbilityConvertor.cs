/*
 * Value converters that compare a bound PlayType against an integer given as the converter
 * parameter, so a control can show or check itself for one play type. The enum is cast to int and
 * compared with the parsed parameter.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using CyveNo.Views.CloudVideoPlay.Model;

namespace CyveNo.Views.CloudVideoPlay.Convertor
{
    public class PlaybackTypeToBoolConvertor : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A missing value or parameter gives Visibility.Collapsed; otherwise the comparison
            // result is returned.
            if (value == null || parameter == null) { return Visibility.Collapsed; }
            // Example: with a parameter of "1", a PlayType whose integer value is 1 yields true. A
            // non-numeric parameter makes int.Parse throw.
            return (int)(PlayType)value == int.Parse(parameter.ToString());
        }


        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

    public class PlaybackTypeToCheckedConvertor : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A missing value or parameter counts as unchecked.
            if (value == null || parameter == null) { return false; }
            if ((int)(PlayType)value == int.Parse(parameter.ToString()))
            {
                return true;
            }
            return false;
        }


        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // When the control becomes checked, the parameter is turned back into the PlayType it
            // stands for. Unchecking returns null.
            if (bool.Parse(value.ToString()))
            {
                return (PlayType)int.Parse(parameter.ToString());
            }
            return null;
        }
    }
}
