/*
 * Requests the live stream address for one player block's device. GetLiveUrl posts the device
 * code, the stream type as an integer, an encrypt flag and the tree type through HttpMgr under
 * S_GetDeviceMediaUrl. It tags the request with the block ID, device code, tree type and patrol
 * flag. It stores the requested resolution only after the post call returns, and it reports
 * through its return value whether an exception occurred.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using DrareTra.Net;
using IModelDataHandle.NetData.CloudEyes;
using IModelDataHandle.NetData.AlroRen;
using CyveNo.SaveData;
using DrareTra.Event;
using IModelDataHandle.RunData;
using DrareTra.Helpers;
using DrareTra.Enums;
using CyveNo.Views.MultiLivePlay.Controls;
using CyveNo.Function;

namespace CyveNo.Views.MultiLivePlay.Addins
{
    /// <summary>
    /// 设备请求器，获取视频地址
    /// </summary>
    public class DeviceRequesterAddin : AddinAbstract
    {
        /// <summary>
        /// 实时播放地址获取事件响应
        /// </summary>
        public Action<string> RstpUrlRequested;
        /// <summary>
        /// 设备状态获取事件响应
        /// </summary>
        public Action<bool?> DeviceStateRequested;
        /// <summary>
        /// 视频缓存Key
        /// </summary>
        private string _cacheUrlKey => $"RSTPURL{PBlock.Id.ToString()}{PBlock.PlayInfo.uid}";

        /// <summary>
        /// 实时播放地址
        /// </summary>
        public string RstpUrl { get; private set; }
        /// <summary>
        /// 用户设备唯一码
        /// </summary>
        public string UserDeviceCode { get; private set; }
        /// <summary>
        /// 当前码流类型
        /// </summary>
        public ResolutionTypeEnum Resolution { get; private set; }
        /// <summary>
        /// 构造函数
        /// </summary>
        public DeviceRequesterAddin(VlcPlayerBlockItemVM block) : base(block)
        {

        }

        /// <summary>
        /// Static, so one dictionary of string keys to times is shared by every instance of this
        /// add-in.
        /// </summary>
        public static Dictionary<string, DateTime> dtBegin = new Dictionary<string, DateTime>();
        /// <summary>
        /// 销毁处理
        /// </summary>
        public void Disposed() { }

        /// <summary>
        /// 获取实时视频地址
        /// </summary>
        /// <param name="userDeviceCode"></param>
        /// <param name="resolution"></param>
        public bool GetLiveUrl(string userDeviceCode, ResolutionTypeEnum resolution,string treeType,bool IsPatrol)
        {
            try
            {
                // Builds a fresh form on each call, so nothing carries over from earlier requests.
                Dictionary<String, String> pParameter = new Dictionary<string, string>();
                pParameter.Add("deviceCode", userDeviceCode);
                // mediaType is the enum's underlying integer written as text; for example, a
                // member with value 1 sends "1".
                pParameter.Add("mediaType", Convert.ToInt32(resolution).ToString());
                // encrypt is always sent as "1".
                pParameter.Add("encrypt", "1");
                pParameter.Add("type", treeType);
                // After the form, the block ID, device code, tree type and patrol flag are passed
                // as extra arguments to SendPost.
                HttpMgr.SendPost(IModelDataHandle.NetData.CloudEyes.S_GetDeviceMediaUrl._ID, IModelDataHandle.NetData.CloudEyes.S_GetDeviceMediaUrl._URL, pParameter, this.PBlock.Id.ToString(), userDeviceCode, treeType,IsPatrol);
                // Resolution changes only when SendPost returned without throwing; after an
                // exception it keeps the previous value.
                this.Resolution = resolution;
                // true means only that the request was handed off without an exception, not that
                // an address has arrived.
                return true;
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog("获取实时视频播放地址:" + ex.ToString(), DrareTra.Helpers.LogType.Error);
                // On any exception the failure is logged, false is returned, and Resolution is
                // left unchanged.
                return false;
            }
        }
    }
}
