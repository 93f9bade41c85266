/*
 * Chooses a bound value's display form from the converter parameter. Prefixed parameters either
 * compare the value's text with the parameter or pick one of two dash-separated options, and exact
 * keywords map counts, device states and type codes to Visibility, bool or brushes. A parameter
 * that matches nothing returns the value unchanged.
 */
using System;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;
using CyveNo.Function;

namespace CyveNo.Converters
{
    public class WinBaseConverter : System.Windows.Data.IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            string p = (parameter ?? "").ToString();
            // The vis_N test must come before vis_, which would also match it.
            if (p.StartsWith("vis_N"))
            {
                // The concatenation happens before the comparison, so value 3 builds vis_N3;
                // parameter vis_N3 then gives Collapsed and any other value gives Visible.
                return "vis_N" + value == p ? Visibility.Collapsed : Visibility.Visible;
            }
            else if (p.StartsWith("vis_"))
            {
                return "vis_" + value == p ? Visibility.Visible : Visibility.Collapsed;
            }
            else if (p.StartsWith("en_N"))
            {
                // Returns false only when the value's text equals the parameter's suffix, so en_N0
                // disables for value 0.
                return "en_N" + value != p;
            }
            else if (p.StartsWith("bstr_"))
            {
                // bstr_Yes-No returns Yes for true and No for false; the value must be a bool, and
                // the options themselves cannot contain a dash.
                var b = (bool)value;
                var options = p.Substring(5).Split('-');
                return b ? options[0] : options[1];
            }
            else if (p.StartsWith("color_"))
            {
                var b = (bool)value;
                // Substring(6) skips the whole "color_" prefix, underscore included.
                var options = p.Substring(6).Split('-');
                // The chosen option text is turned into a colour by UIHelper.ConvertFrom0x16.
                return new System.Windows.Media.SolidColorBrush(UIHelper.ConvertFrom0x16(b ? options[0] : options[1]));
            }
            switch (p)
            {
                case "viscount":
                    // The count keywords expect a boxed Int32, and any other type throws on the
                    // unboxing cast.
                    return ((Int32)value) > 0 ? Visibility.Visible : Visibility.Collapsed;
                case "visNcount":
                    return ((Int32)value) > 0 ? Visibility.Collapsed : Visibility.Visible;
                case "enabledCount":
                    return ((Int32)value) > 0;
                case "DevStateColor":
                    string state = (value ?? "").ToString();
                    // Online maps to green, offline to grey and the motion-detection state to red;
                    // any other state breaks out and returns the value unchanged.
                    switch (state)
                    {
                        case "true":
                        case "True":
                        case "上线":
                            return new SolidColorBrush(Color.FromRgb(0, 255, 44));
                        case "false":
                        case "False":
                        case "下线":
                            return new SolidColorBrush(Color.FromRgb(149, 149, 149));
                        case "移动侦测":
                            return new SolidColorBrush(Color.FromRgb(251, 75, 74));
                    }
                    break;
                case "OptionStateColor":
                    string onlineState = (value ?? "").ToString();
                    // True gives green and false gives red; any other text returns the value
                    // unchanged.
                    switch (onlineState)
                    {
                        case "true":
                        case "True":
                            return new SolidColorBrush(Color.FromRgb(0, 255, 44));
                        case "false":
                        case "False":
                            return new SolidColorBrush(Color.FromRgb(255, 0, 44));

                    }
                    break;
                case "typeIsBlack":

                    // The type keywords return false only for their own code: typeIsBlack and
                    // typeIsDevice for 1, typeIsWhite and typeIsOrg for 2.
                    return (int)value == 1 ? false : true;
                case "typeIsWhite":
                    return (int)value == 2 ? false : true;
                case "typeIsDevice":
                    return (int)value == 1 ? false : true;
                case "typeIsOrg":
                    return (int)value == 2 ? false : true;
            }
            return value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

}
