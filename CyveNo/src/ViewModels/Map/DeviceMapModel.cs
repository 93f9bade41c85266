/*
 * Builds the JSON strings the device map is drawn from, using the device dictionary stored by
 * InitDeviceMapItemCollections. SetMapListDataStr filters that dictionary through
 * checkLongitudeAndLatitude, converts each device that passes with DeviceItem2DeviceMapModel, and
 * wraps the list with the user's manager flag and a refresh flag. SetMapSingleDataStr runs one
 * device through the same check and converter. Call InitDeviceMapItemCollections before
 * SetMapListDataStr; until then the payload carries a null list and isRefresh is true.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using CyveNo.Device;

namespace CyveNo.ViewModels.Map
{
    /// <summary>
    /// Map设备地图标注数据Model
    /// </summary>
    public class DeviceMapModel
    {
        public string regionId;
        public string treeType;
        public string deviceCode;
        public string deviceName;
        public string devicePath;
        /// <summary>
        /// Coordinates are kept as the strings read from DeviceItem; they are parsed only to be
        /// checked, never stored as numbers.
        /// </summary>
        public string longitude;
        public string latitude;
        public int deviceSource;
        public int fwVersion;
        public int sourceTypeFlag;
        public bool onlineStatus;//离线0， 在线1
        public bool cloudStatus;//未开通0，已开通1
    }

    /// <summary>
    /// 地图
    /// </summary>
    public class WebMapVM
    {
        /// <summary>
        /// The caller's dictionary is kept by reference, so entries the caller adds or removes
        /// later show up in the next SetMapListDataStr call.
        /// </summary>
        private Dictionary<string, DeviceItem> m_DeviceDataDict = null;

        /// <summary>
        /// 初始化标注地图Dictionary数据
        /// </summary>
        /// <param name="dict"></param>
        public void InitDeviceMapItemCollections(Dictionary<string, DeviceItem> dict)
        {
            this.m_DeviceDataDict = dict;
        }

        /// <summary>
        /// 设置Map上标注一组数据
        /// </summary>
        /// <returns></returns>
        public string SetMapListDataStr()
        {
            BaiduMapDataListModel model = new BaiduMapDataListModel
            {
                deviceMapModels = SetDeviceMaplist(this.m_DeviceDataDict),
                isManager = DrareTra.LoginUserModel.isManagerRole,
                isRefresh = m_DeviceDataDict == null || m_DeviceDataDict.Count == 0
            };
            return DrareTra.Helpers.JsonHelper.JsonSerializerByObj(model, false);
        }

        /// <summary>
        /// 设置Map上标注单个数据
        /// </summary>
        /// <returns></returns>
        public string SetMapSingleDataStr(DeviceItem deviceItem)
        {
            // A null device and a device with unusable coordinates both yield an empty string
            // instead of JSON, so callers must check for that before using the result.
            if (deviceItem == null)
            {
                return "";
            }
            if (!checkLongitudeAndLatitude(deviceItem))
            {
                return "";
            }
            BaiduMapFirstDataModel model = new BaiduMapFirstDataModel
            {
                deviceMapModels = DeviceItem2DeviceMapModel(deviceItem),
                isManager = DrareTra.LoginUserModel.isManagerRole,
            };
            return DrareTra.Helpers.JsonHelper.JsonSerializerByObj(model, false);
        }

        /// <summary>
        /// 转换成JSON格式数据
        /// </summary>
        /// <param name="dict"></param>
        /// <returns></returns>
        private List<DeviceMapModel> SetDeviceMaplist(Dictionary<string, DeviceItem> dict)
        {
            // A null or empty dictionary gives null rather than an empty list.
            if (dict == null || dict.Count < 1)
            {
                return null;
            }
            List<DeviceMapModel> deviceMapModels = new List<DeviceMapModel>();
            // ToList copies the values first, so the loop walks a snapshot rather than the live
            // dictionary.
            foreach (DeviceItem deviceItem in dict.Values.ToList())
            {
                if (checkLongitudeAndLatitude(deviceItem))
                {
                    deviceMapModels.Add(DeviceItem2DeviceMapModel(deviceItem));
                }
            }
            return deviceMapModels;
        }

        /// <summary>
        /// 转换成JSON格式数据
        /// </summary>
        /// <param name="deviceItemList"></param>
        /// <returns></returns>
        private List<DeviceMapModel> SetDeviceMaplist(List<DeviceItem> deviceItemList)
        {
            List<DeviceMapModel> deviceMapModels = new List<DeviceMapModel>();
            foreach (DeviceItem deviceItem in deviceItemList)
            {
                deviceMapModels.Add(DeviceItem2DeviceMapModel(deviceItem));
            }
            return deviceMapModels;
        }

        private DeviceMapModel DeviceItem2DeviceMapModel(DeviceItem deviceItem)
        {
            DeviceMapModel model = new DeviceMapModel
            {
                regionId = deviceItem.parentId,
                treeType = deviceItem.treeType,
                deviceCode = deviceItem.deviceCode,
                deviceName = deviceItem.deviceName,
                devicePath = MapStringHelper.ReplaceAll(deviceItem.TopIdPathName, ",", "-"),
                longitude = deviceItem.longitude,
                latitude = deviceItem.latitude,
                deviceSource = deviceItem.deviceSource,
                fwVersion = deviceItem.fwVersion,
                sourceTypeFlag = deviceItem.sourceTypeFlag.Value,
                onlineStatus = deviceItem.onlineStatus,
                cloudStatus = deviceItem.cloudStatus
            };
            return model;
        }

        private bool checkLongitudeAndLatitude(DeviceItem deviceItem)
        {
            try
            {
                if (string.IsNullOrWhiteSpace(deviceItem.longitude) || string.IsNullOrWhiteSpace(deviceItem.latitude))
                {
                    return false;
                }
                if (Convert.ToDouble(deviceItem.longitude) < -180.00 || Convert.ToDouble(deviceItem.longitude) > 180.00)
                {
                    return false;
                }
                if (Convert.ToDouble(deviceItem.latitude) < -90.00 || Convert.ToDouble(deviceItem.latitude) > 90.00)
                {
                    return false;
                }
                return true;
            }
            catch (Exception ex)
            {
                DrareTra.Helpers.LogHelper.WriteLog("checkLongitudeAndLatitude excetion:" + ex.ToString(), DrareTra.Helpers.LogType.Error, "", "");
                return false;
            }
        }
    }

    /// <summary>
    /// Payload serialized by SetMapListDataStr.
    /// </summary>
    public class BaiduMapDataListModel
    {
        public List<DeviceMapModel> deviceMapModels;
        public bool isManager;
        public bool isRefresh;
    }

    /// <summary>
    /// Payload serialized by SetMapSingleDataStr; deviceMapModels holds a single device despite the
    /// plural name.
    /// </summary>
    public class BaiduMapFirstDataModel
    {
        public DeviceMapModel deviceMapModels;
        public bool isManager;
    }

    public class BaiduMapOperatModel
    {
        public string operation;
        public string appType;
        public string playType;
        public DeviceMapModel deviceMapItem;
    }

    public class BaiduMapModifyResultModel
    {
        public int code;
        public string msg;
    }
}
