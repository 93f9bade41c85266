/*
 * A one-way WPF converter whose ConverterParameter string selects the conversion. It returns
 * marker image URIs from an item's online and popup state, brushes and label text from a bool,
 * Visibility from an item's type or a collection's count, and a converted map Location. An unknown
 * or null parameter returns the value unchanged. ConvertBack throws, so bindings that use it must
 * not write back.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;

namespace CyveNo.ViewModels
{
    public class MapViewConverter : System.Windows.Data.IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // A null parameter gives a null string, which matches no case and falls through to
            // return the value.
            string str = parameter == null ? null : parameter.ToString();
            // Every image path starts with the current skin's directory prefix, so marker images
            // follow the active skin.
            string Prefix = SkinHelper.getDirecotryPrefix();
            switch (str)
            {
                // These four parameters select one segment of the group marker image. Dropping
                // "g_" gives the segment name, so "g_left" for an offline item without a popup
                // yields Prefix + "/Map/iCON_Offline_G-normal-left.png".
                case "g_bg":
                case "g_left":
                case "g_middle":
                case "g_right":
                    {
                        // The value must be a MapItemVMAbstract. Any other value leaves item null,
                        // and reading IsOnline then throws.
                        var item = value as MapItemVMAbstract;

                        string url = Prefix + "/Map/iCON_Offline_G-normal-" + str.Replace("g_", "") + ".png";

                        // Online or offline picks the image family, and an open popup switches it
                        // from "normal" to "hover", giving four possible files.
                        if (item.IsOnline)
                        {
                            url = Prefix + "/Map/iCON_Online_G-normal-" + str.Replace("g_", "") + ".png";

                            if (item.IsShowPopupBar)
                            {
                                url = Prefix + "/Map/iCON_Online_G-hover-" + str.Replace("g_", "") + ".png";
                            }
                        }
                        else
                        {
                            if (item.IsShowPopupBar)
                            {
                                url = Prefix + "/Map/iCON_Offline_G-hover-" + str.Replace("g_", "") + ".png";
                            }
                        }
                        // The Uri(string) constructor accepts only absolute URIs, so Prefix must
                        // produce one or this line throws.
                        return new Uri(url);
                    }
                // The single-device marker uses the same four-way choice, without a segment
                // suffix.
                case "s":
                    {
                        var item = value as MapItemVMAbstract;
                        string url = Prefix + "/Map/iCON_Offline_S-normal.png";
                        if (item.IsOnline)
                        {
                            url = Prefix + "/Map/iCON_Online_S-normal.png";
                            if (item.IsShowPopupBar)
                            {
                                url = Prefix + "/Map/iCON_Online_S-hover.png";
                            }
                        }
                        else
                        {
                            if (item.IsShowPopupBar)
                            {
                                url = Prefix + "/Map/iCON_Offline_S-hover.png";
                            }
                        }
                        return new Uri(url);
                    }
                case "g_Foreground":
                    {
                        // The value must be a bool. True gives an opaque blue brush and false
                        // gives white.
                        var flag = (bool)value;
                        if (flag)
                        {
                            return new SolidColorBrush(Color.FromArgb(255, 65, 127, 249));
                        }
                        else
                        {
                            return new SolidColorBrush(Colors.White);
                        }
                    }
                case "groupSelected":
                    {
                        // Shows the group panel only when the bound value is a
                        // DevicesGroupMapItemVM. The next case does the same for single devices.
                        return value is DevicesGroupMapItemVM ? Visibility.Visible : Visibility.Collapsed;
                    }
                case "itemSelected":
                    {
                        return value is DeviceMapItemVM ? Visibility.Visible : Visibility.Collapsed;
                    }
                case "onlineText":
                    {
                        // True gives the online label and false gives the offline label.
                        var flag = (bool)value;
                        if (flag)
                        {
                            return "进入直播";
                        }
                        else
                        {
                            return "设备离线";
                        }
                    }
                case "onlineFill":
                    {
                        var flag = (bool)value;
                        if (flag)
                        {
                            return new SolidColorBrush(Color.FromArgb(255, 81, 208, 54));
                        }
                        else
                        {
                            return new SolidColorBrush(Colors.Gray);
                        }
                    }
                case "c_Visibility":
                    {
                        var collection = value as ICollection;
                        // Visible only for a non-null ICollection with at least one element. Null
                        // or any other type collapses.
                        return collection != null && collection.Count > 0 ? Visibility.Visible : Visibility.Collapsed;
                    }
                case "c_NoVisibility":
                    {
                       // Visible when the value is not a MapVM, when either item collection is
                       // null, or when both are empty, so a placeholder shows exactly when the map
                       // has nothing to draw.
                       var mapViewItems = value as MapVM;
                        var noVisibility = mapViewItems?.DeviceMapItems == null ||
                                    mapViewItems?.DevicesGroupMapItems == null ||
                                     (mapViewItems.DeviceMapItems.Count <= 0 && mapViewItems.DevicesGroupMapItems.Count <= 0);
                         return noVisibility ? Visibility.Visible : Visibility.Collapsed;
                    }
                case "bdTogd":
                    {
                        // A value that is not a Location is passed on as null.
                        return MapCoordinateHelper.bd_convent_gd(value as Microsoft.Maps.MapControl.WPF.Location);
                    }
            }

            return value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
