/*
 * Sends focus and zoom commands for a camera lens. FocusControl and ZoomControl each build a form
 * from the current HttpMgr access token, a DeviceID and a three-digit Action, then post it under
 * S_FocusControl or S_ZoomControl with the device ID as an extra argument. Both use the block's
 * PlayInfo uid when the uid argument is null, so a caller can also target a device other than the
 * one the block is playing. Errors raised while building or sending are logged and not rethrown.
 */
using IModelDataHandle.NetData.CloudEyes;
using IModelDataHandle.RunData;
using System;
using System.Collections.Generic;
using DrareTra.Net;
using DrareTra.Helpers;
using CyveNo.Function;
using System.Windows;
using System.Security.Cryptography;
using System.Windows.Threading;
using System.Windows.Markup;
using DrareTra.Enums;
using CyveNo.Views.MultiLivePlay;
using System.Windows.Media.Animation;
using System.Runtime.Remoting.Messaging;
using CyveNo.SaveData;

namespace CyveNo.Views.MultiLivePlay.Addins
{
    /// <summary>
    /// 聚焦缩放
    /// </summary>
    public class FocusZoomPanControlAddin : AddinAbstract
    {

        /// <summary>
        /// 构造函数
        /// </summary>
        public FocusZoomPanControlAddin(VlcPlayerBlockItemVM block) : base(block)
        {

        }

        /// <summary>
        /// 调焦控制
        /// </summary>
        /// <param name="pActionType">操作类型</param>
        public void FocusControl(Live.FocusControlType pActionType,string uid)
        {
            try
            {
                Dictionary<String, String> pParameter = new Dictionary<string, string>();
                // The token is read from HttpMgr on each call, so a token refreshed there is
                // picked up by the next command.
                pParameter.Add("accessToken", HttpMgr.accessToken);
               
                string DeviceID = null;
                // Only null falls back to the block's uid; an empty string is sent as it is.
                if (uid == null)
                {
                    DeviceID = this.PBlock.PlayInfo.uid;
                }
                else
                {
                    DeviceID = uid;
                }
                pParameter.Add("DeviceID", DeviceID);
                // Writes the chosen device ID to the console for each command.
                Console.WriteLine(DeviceID);
                // Stop sends "000", Plus "001" and Minus "002"; any other value leaves the form
                // without an Action key.
                switch (pActionType)
                {
                    case Live.FocusControlType.Stop:
                        pParameter.Add("Action", "000");
                        break;
                    case Live.FocusControlType.Plus:
                        pParameter.Add("Action", "001");
                        break;
                    case Live.FocusControlType.Minus:
                        pParameter.Add("Action", "002");
                        break;
                }

                // The device ID is passed again as an extra argument after the form.
                HttpMgr.SendPost(IModelDataHandle.NetData.CloudEyes.S_FocusControl._ID, IModelDataHandle.NetData.CloudEyes.S_FocusControl._URL, pParameter, DeviceID);
            }
            catch (Exception ex)
            {
                // The failure is only logged; the caller gets no signal that the focus command was
                // not sent.
                LogHelper.WriteLog(ex.ToString(), DrareTra.Helpers.LogType.Error);
            }
            finally
            {
            }
        }
        /// <summary>
        /// 变倍控制
        /// </summary>
        /// <param name="pActionType">操作类型</param>
        public void ZoomControl(Live.ZoomControlType pActionType,string uid)
        {
            try
            {
                Dictionary<String, String> pParameter = new Dictionary<string, string>();
                // Same form layout as FocusControl; only the request ID and URL differ.
                pParameter.Add("accessToken", HttpMgr.accessToken);
                string DeviceID = null;
                // A null uid targets the block's current device; any other value, including an
                // empty string, is used as given.
                if (uid == null)
                {
                    DeviceID = this.PBlock.PlayInfo.uid;
                }
                else
                {
                    DeviceID = uid;
                }
                pParameter.Add("DeviceID", DeviceID);
                Console.WriteLine(DeviceID);
                // Uses the same action codes as focus: Stop "000", Plus "001", Minus "002", and
                // none for other values.
                switch (pActionType)
                {
                    case Live.ZoomControlType.Stop:
                        pParameter.Add("Action", "000");
                        break;
                    case Live.ZoomControlType.Plus:
                        pParameter.Add("Action", "001");
                        break;
                    case Live.ZoomControlType.Minus:
                        pParameter.Add("Action", "002");
                        break;
                }

                // Posts under the S_ZoomControl ID and URL, with the device ID as an extra
                // argument.
                HttpMgr.SendPost(IModelDataHandle.NetData.CloudEyes.S_ZoomControl._ID, IModelDataHandle.NetData.CloudEyes.S_ZoomControl._URL, pParameter, DeviceID);
            }
            catch (Exception ex)
            {
                // Logged only; the caller gets no return value or exception.
                LogHelper.WriteLog(ex.ToString(), DrareTra.Helpers.LogType.Error);
            }
            finally
            {
            }
        }


    }
}
