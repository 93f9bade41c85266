/*
 * One-way WPF converter whose parameter names the conversion. It produces marker image paths from
 * an item's online and popup state, text and brushes from an online flag, visibility from an
 * item's type or a collection's size, and a coordinate conversion through MapCoordinateHelper. An
 * unknown parameter returns the value unchanged, and ConvertBack throws, so bindings must not
 * write back.
 */
using Microsoft.Maps.MapControl.WPF;
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;
using CyveNo.Helpers;

namespace CyveNo
{
    /// <summary>
    /// 地图视图数据转换类
    /// </summary>
    public class MapViewConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var p = parameter?.ToString();
            // The skin prefix is fetched on every call, so image paths follow the current skin
            // each time a binding re-evaluates.
            string direcotryPrefix = SkinHelper.getDirecotryPrefix();
            switch (p)
            {
                case "g_bg":
                case "g_left":
                case "g_middle":
                case "g_right":
                    MapItemVMAbstract deviceItem = value as MapItemVMAbstract;
                    // The marker part is the parameter without "g_": for an offline item with no
                    // popup, "g_left" gives prefix + "/Map/iCON_Offline_G-normal-left.png". Online
                    // switches Offline to Online, and an open popup switches normal to hover.
                    string imgUrl = direcotryPrefix+"/Map/iCON_Offline_G-normal-" + p.Replace("g_", "") + ".png";
                    if (deviceItem.IsOnline)
                    {
                        imgUrl = direcotryPrefix + "/Map/iCON_Online_G-normal-" + p.Replace("g_", "") + ".png";
                        if (deviceItem.IsShowPopupBar)
                        {
                            imgUrl = direcotryPrefix + "/Map/iCON_Online_G-hover-" + p.Replace("g_", "") + ".png";
                        }
                    }
                    else if (deviceItem.IsShowPopupBar)
                    {
                        imgUrl = direcotryPrefix + "/Map/iCON_Offline_G-hover-" + p.Replace("g_", "") + ".png";
                    }

                    return new Uri(imgUrl);
                case "s":
                    deviceItem = value as MapItemVMAbstract;
                    // Makes the same online/popup choice for the single-image marker, with no part
                    // suffix.
                    imgUrl = direcotryPrefix + "/Map/iCON_Offline_S-normal.png";
                    if (deviceItem.IsOnline)
                    {
                        imgUrl = direcotryPrefix + "/Map/iCON_Online_S-normal.png";
                        if (deviceItem.IsShowPopupBar)
                        {
                            imgUrl = direcotryPrefix + "/Map/iCON_Online_S-hover.png";
                        }
                    }
                    else if (deviceItem.IsShowPopupBar)
                    {
                        imgUrl = direcotryPrefix + "/Map/iCON_Offline_S-hover.png";
                    }

                    return new Uri(imgUrl);
                case "g_Foreground":
                    // The value must be a bool here, as it must be for onlineText and onlineFill;
                    // true picks the coloured brush and false picks white.
                    if ((bool)value)
                    {
                        return new SolidColorBrush(Color.FromArgb(255, 65, 127, 249));
                    }
                    else
                    {
                        return new SolidColorBrush(Colors.White);
                    }
                case "groupSelected":
                    // Visible only when the bound value is of that marker type, so the group and
                    // single-device panels each show for the matching selection.
                    return value as DevicesGroupMapItemVM == null ? Visibility.Collapsed : Visibility.Visible;
                case "itemSelected":
                    return value as DeviceMapItemVM == null ? Visibility.Collapsed : Visibility.Visible;
                case "onlineText":
                    if (!(bool)value)
                    {
                        return "设备离线";
                    }
                    else
                    {
                        return "进入直播";
                    }
                case "onlineFill":
                    if (!(bool)value)
                    {
                        return new SolidColorBrush(Colors.Gray);
                    }
                    else
                    {
                        return new SolidColorBrush(Color.FromArgb(255, 81, 208, 54));
                    }
                case "c_Visibility":
                    var valueList = value as System.Collections.ICollection;
                    // A value that is not a collection and an empty collection both collapse.
                    return valueList != null && valueList.Count > 0 ? Visibility.Visible : Visibility.Collapsed;
                case "c_NoVisibility":
                    MapVM mapVm = value as MapVM;
                    // The empty-map notice stays visible unless both marker lists exist and at
                    // least one holds items; a null MapVM also shows it.
                    if (mapVm?.DeviceMapItems != null && mapVm.DevicesGroupMapItems != null
                        && (mapVm.DeviceMapItems.Count > 0 || mapVm.DevicesGroupMapItems.Count > 0))
                        return Visibility.Collapsed;
                    return Visibility.Visible;
                case "bdTogd":
                    // A value that is not a Location reaches the helper as null.
                    return MapCoordinateHelper.bd_convent_gd(value as Location);
            }

            return value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
