/*
 * DeviceItem extends the server device record with client-side tree, status, ability and
 * permission fields. CopyFieldValue fills an instance from a server record by matching public
 * field names through reflection, then normalizes liveUrl with NetDispose.RemoveHttpHeader.
 * RefreshLineState posts a device-status request for this device through HttpMgr. RefreshLineState
 * returns without sending until deviceCode and liveUrl hold values, so CopyFieldValue typically
 * runs first.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using IModelDataHandle.ResponseModel;
using Lierda.WPFHelper;
using IModelDataHandle.NetData.CloudEyes;
using DrareTra.Helpers;
using DrareTra.Net;

namespace CyveNo.Device
{
    public class DeviceItem : NetDataDeviceList
    {
        public int channelAbility;
        public int deviceStatus;
        public int cloudTag;
        public bool IsChecked;
        //当前deviceItem属于哪个类型的列表（本地作为类型区分完成与未完成状态）
        public int treeNodeType;
        public int treeNodeLevel;
        public string parentId;
        public string TopIdPath;
        public string TopIdPathName;
        public string ownedPrivilege;
        public string activateStatus;
        public string hostPhoneId;
        public NetDataFeatureSet featureSet;
        public string liveUrl;

        public int deviceType;
        public string deviceVersion;
        public string treeType;


        public string newLongitude;
        public string newLatitude;

        private string _voicePlayFlag;
        /// <summary>
        /// These property-wrapped values are not filled by CopyFieldValue, which only reads and
        /// writes public fields; their private backing fields are not returned by GetFields.
        /// </summary>
        public string voicePlayFlag
        {
            get { return _voicePlayFlag; }
            set { _voicePlayFlag = value; }
        }

        private string _ptzAbility;
        public string ptzAbility
        {
            get { return _ptzAbility; }
            set { _ptzAbility = value; }
        }

        private string _focalFlag;
        public string focalFlag
        {
            get { return _focalFlag; }
            set { _focalFlag = value; }
        }

        private string _zoomFlag;
        public string zoomFlag
        {
            get { return _zoomFlag; }
            set { _zoomFlag = value; }
        }
        public object sortArr; //终端ZF排序位置数组
        /// <summary>
        /// 	设备ai类型
        /// </summary>
        public int aiAbilityType;
        /// <summary>
        /// 终端类型标识 0-WEB、1-PC、2-IPAD、3-IPHONE、4-AndroidPad、5-AndroidPhone、6-设备流量卡(临时授权);8-设备输入密码;
        /// </summary>
        public int? sourceTypeFlag = null;
        /// <summary>
        /// 通过获取录像列表接口事件返回的sdkVersion，为0表示不支持抓拍，否则支持
        /// sdkVersion:0A1E0119 
        /// </summary>
        public string sdkVersion;

        /// <summary>
        ///  预览图图片控制 -- 设备方
        /// </summary>
        public bool PreviewPictureEnable;
        /// <summary>
        ///  回放图图片控制 -- 设备方
        /// </summary>
        public bool PlaybackPictureEnable;
        /// <summary>
        ///  声音开关的控制 -- 设备方
        /// </summary>
        public bool VolumeEnable;
        /// <summary>
        ///  升级通知的控制 -- 设备方
        /// </summary>
        public bool WarnMsgEnable;
        /// <summary>
        ///  智能分析设置的控制 -- 设备方
        /// </summary>
        public bool AiSettingEnable;
        /// <summary>
        /// 设备级联权限来源开关   0--设备级联权限来源于用户，1--设备级联权限来源于设备， 默认0
        /// </summary>
        public int DeviceCascadingPermissionSource;

        /// <summary>
        /// 设备是否禁用 1 禁用 || 非1不禁用
        /// </summary>
        public int isDisable;


        /// <summary>
        /// The treeType parameter shadows the treeType field, so the request carries the caller's
        /// value, not the stored one.
        /// </summary>
        public void RefreshLineState(string treeType)
        {
            // A device with no code or no live URL sends no request.
            if (string.IsNullOrEmpty(deviceCode) || string.IsNullOrEmpty(liveUrl))
            {
                return;
            }

            Dictionary<string, string> param = new Dictionary<string, string>();
            param.Add("deviceCode", deviceCode);
            param.Add("type", treeType);
            // deviceCode is passed both in the POST body and as the final SendPost argument.
            HttpMgr.SendPost(S_GetDeviceStatus._ID, S_GetDeviceStatus._URL, param, deviceCode);
        }
        /// <summary>
        /// Public fields, inherited ones included, are matched by name between the source's runtime
        /// type and this object's runtime type. Source fields with no same-named field here are
        /// ignored. A null source leaves this object unchanged.
        /// </summary>
        public void CopyFieldValue(NetDataDeviceList pDeviceData)
        {
            if (null == pDeviceData)
            {
                return;
            }

            // GetType returns the runtime type, so fields declared on a subclass of DeviceItem can
            // also receive values.
            Type devData = GetType();

            var ret = pDeviceData.GetType();
            FieldInfo fiServer = null;
            foreach (FieldInfo fi in ret.GetFields())
            {
                fiServer = devData.GetField(fi.Name);
                if (null != fiServer)
                {
                    try
                    {
                        // A failed assignment, such as a type mismatch between same-named fields,
                        // is logged and skipped. The loop keeps copying the remaining fields.
                        fiServer.SetValue(this, fi.GetValue(pDeviceData));
                    }
                    catch (Exception ex)
                    {
                        LogHelper.WriteLog("CopyFieldValue" + ex.ToString());
                    }
                }
            }
            // This runs after the loop so it acts on the liveUrl just copied. It also runs when
            // the source had no liveUrl field.
            liveUrl = NetDispose.RemoveHttpHeader(liveUrl);
        }
    }
}
