/*
 * Represents one device tree node, extending the NetDataDeviceList data with tree position, online
 * status, permission and capability fields. CopyFieldValue fills an item from a NetDataDeviceList
 * by matching public field names through reflection. RefreshLineState posts a device status
 * request for the item over HTTP.
 */
using IModelDataHandle.NetData.CloudEyes;
using IModelDataHandle.ResponseModel;
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows;
using DrareTra.Helpers;
using DrareTra.Net;
using Lierda.WPFHelper;

namespace CyveNo.Device
{
    /// <summary>
    /// CopyFieldValue copies public fields only, not properties, so data meant to pass through it
    /// must be declared as a field.
    /// </summary>
    public class DeviceItem : NetDataDeviceList
    {
        public int deviceStatus; //0离线 1在线
        public int cloudTag = 0;
        public bool IsChecked;

        public int treeNodeType;//0部门 1设备 2域、根节点
        public int treeNodeLevel;//根节点的treeNodeLevel = 0
        public string parentId;
        public string TopIdPath;
        public string TopIdPathName;

        public string ownedPrivilege;//云眼管理树返回字段（拥有权限） UPDATE;DELETE;ALLOW_SHARE;ADD_PRIV;REMOTE_PLAYBACK;REMOTE_LIVE;SUBSCRIPTION

        public string activateStatus;//激活状态：UNACTIVATED：未激活，ACTIVATED：已激活，EXCEPTION：激活异常 0:未激活 1：已激活
        public string hostPhoneId; //母手机云眼设备id，当变量不为空时，说明是子手机云眼设备
        public NetDataFeatureSet featureSet;
        public string liveUrl;

        public int deviceType;
        public string deviceVersion;

        public string treeType; //视频树 audioTree 对讲树

        public string newLongitude; //gcj02，火星坐标系
        public string newLatitude;
        public int channelAbility = -1;
        //最大通道数：1~4
        //-1：物联网设备

        #region 云台控制

        private string _voicePlayFlag;//喇叭播放接口
        private string _ptzAbility;//云台方向控制（上下左右接口）
        private string _focalFlag;//聚焦控制（焦点放大镜控制）
        private string _zoomFlag;//镜头控制(需注意角色权限，单独配置)
        private string _speedAbility = "";//速度

        /// <summary>
        /// These are properties over private fields, so CopyFieldValue never fills them and they
        /// must be set directly.
        /// </summary>
        public string voicePlayFlag { get => _voicePlayFlag; set => _voicePlayFlag = value; }
        public string ptzAbility { get => _ptzAbility; set => _ptzAbility = value; }
        public string focalFlag { get => _focalFlag; set => _focalFlag = value; }
        public string zoomFlag { get => _zoomFlag; set => _zoomFlag = value; }
        public string speedAbility { get => _speedAbility; set => _speedAbility = value; }


        public object sortArr;
        #endregion


        public int aiAbilityType;//物联网云眼智能告警类型32384云眼支持的智能告警类型掩码 1一类AI 16左聚集异常 32右聚集异常

        public int? sourceTypeFlag;//从后台获取到的 0 本地摄像机 
        public string sdkVersion;
        public bool VolumeEnable = true;//喇叭云台和喇叭页面，声音触发按鈕
        public bool PreviewPictureEnable;//直播页面-本地回看画面开启，关闭请打开参数2220
        public bool PlaybackPictureEnable;//回放页面-本地画面开启，关闭请打开参数2220
        public bool WarnMsgEnable;//告警通知显示
        public bool AiSettingEnable;//智能告警设置

        public int DeviceCascadingPermissionSource; //从后台获取到的数据
        #region 级联设备拓展字段
        // videoIsDisable and gbType are inherited from NetDataDeviceList
        #endregion

        public void RefreshLineState(string treeType)
        {
            //状态刷新
            if (string.IsNullOrEmpty(deviceCode) || string.IsNullOrEmpty(liveUrl))
            {
                return;
            }

            Dictionary<string, string> dic = new Dictionary<string, string>();
            dic.Add("deviceCode", deviceCode);
            // The treeType parameter, not the treeType field, is sent as type.
            dic.Add("type", treeType);
            // The method returns nothing and does not change deviceStatus itself.
            HttpMgr.SendPost(S_GetDeviceStatus._ID, S_GetDeviceStatus._URL, dic, deviceCode);
        }
        public void CopyFieldValue(NetDataDeviceList pDeviceData)
        {
            if (null == pDeviceData)
            {
                return;
            }
            // Runtime types are used, so when the source is a subclass or itself a DeviceItem, its
            // extra public fields are copied too, wherever this item has a public field of the
            // same name.
            Type destType = this.GetType();
            Type sourceType = pDeviceData.GetType();
            FieldInfo desInfo = null;
            foreach (FieldInfo info in sourceType.GetFields())
            {
                desInfo = destType.GetField(info.Name);
                if (null != desInfo)
                {
                    try
                    {
                        // A value that does not fit the destination field's type throws. The error
                        // is logged and the loop moves on, leaving that field unchanged.
                        desInfo.SetValue(this, info.GetValue(pDeviceData));
                    }
                    catch (Exception ex)
                    {
                        LogHelper.WriteLog("CopyFieldValue" + ex.ToString(), LogType.HANDLE_TREE);
                    }
                }
            }
            // This runs after the loop, so it applies to the liveUrl just copied instead of being
            // overwritten by it.
            liveUrl = NetDispose.RemoveHttpHeader(liveUrl);
        }



        // members carried over from DeviceItem.2.cs, a repeat of this class left out of the build

        /// <summary>
        /// 设备是否禁用 1 禁用 || 非1不禁用
        /// </summary>
        public int isDisable;
    }
}
