/*
 * Requests the live stream address for the device in a player block by posting to the
 * S_GetDeviceMediaUrl endpoint. GetLiveUrl only dispatches the request and does not return the
 * URL. The block id, device code, tree type and patrol flag travel with the request as its state.
 */
using IModelDataHandle.NetData.CloudEyes;
using System;
using System.Collections.Generic;
using IModelDataHandle.NetData.AlroRen;
using CyveNo.Net;
using CyveNo.ViewModels;
using DrareTra.Helpers;
using DrareTra.Net;
using DrareTra.Event;



namespace CyveNo.Views.MultiLivePlay.Addins
{
    public class DeviceRequesterAddin : AddinAbstract
    {
        public Action<string> RstpUrlRequested;

        public Action<bool?> DeviceStateRequested;


        public DeviceRequesterAddin(VlcPlayerBlockItemVM block)
            : base(block)
        {

        }

        public string RstpUrl { get; private set; }

        public string UserDeviceCode { get; private set; }

        public ResolutionTypeEnum Resolution { get; private set; }

        /// <summary>
        /// This field is static, so one dictionary is shared by every instance of this addin.
        /// </summary>
        public static Dictionary<string, DateTime> dtBegin = new Dictionary<string, DateTime>();

        private string _cacheUrlKey
        {
            // Block id 3 and uid A1 give the key RSTPURL3A1, so the key differs per block and per
            // device.
            get { return "RSTPURL" + this.PBlock.Id.ToString() + this.PBlock.PlayInfo.uid; }
        }

        public void Disposed()
        {
        }

        public bool GetLiveUrl(string userDeviceCode, ResolutionTypeEnum resolution, string treeType, bool IsPatrol)
        {
            try
            {
                Dictionary<string, string> listCommParam = new Dictionary<string, string>();
                listCommParam.Add("deviceCode", userDeviceCode);
                listCommParam.Add("mediaType", ((int)resolution).ToString());
                listCommParam.Add("encrypt", "1");
                // The true returned below means the post was issued without throwing, not that a
                // URL was received. Resolution is stored only after the send.
                HttpMgr.SendPost(S_GetDeviceMediaUrl._ID, S_GetDeviceMediaUrl._URL, listCommParam, new object[] { this.PBlock.Id.ToString(), userDeviceCode, treeType,IsPatrol});

                this.Resolution = resolution;

                return true;
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog("获取实时视频播放地址:" + ex.ToString());
                return false;
            }
        }
    }
}
