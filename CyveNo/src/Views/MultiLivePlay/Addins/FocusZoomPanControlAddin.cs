/*
 * Forwards focus and zoom commands for the camera in a player block. The first FocusControl
 * overload and ZoomControl go through the policy from DeviceControlPolicyFactory. That
 * FocusControl overload takes the firmware version and device source from the caller, while
 * ZoomControl takes them from the block's PlayInfo. The second FocusControl overload posts an HTTP
 * form with the access token straight to the S_FocusControl endpoint. Every method takes an
 * optional uid that falls back to the block's own device when null, and logs exceptions instead of
 * throwing.
 */
using System;
using DrareTra.Helpers;
using CyveNo.ViewModels;
using CyveNo.Live;
using CyveNo.Function;
using CyveNo.SaveData;
using CyveNo.Views.MultiLivePlay;
using DrareTra.Enums;
using DrareTra.Net;
using IModelDataHandle.NetData.CloudEyes;
using IModelDataHandle.RunData;
using System.Collections.Generic;
using System.Runtime.Remoting.Messaging;
using System.Security.Cryptography;
using System.Windows.Markup;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using System.Windows;

namespace CyveNo.Views.MultiLivePlay.Addins
{
    public class FocusZoomPanControlAddin : AddinAbstract
    {
        public FocusZoomPanControlAddin(VlcPlayerBlockItemVM block) : base(block)
        {

        }

        public void FocusControl(FocusControlType pActionType, string uid, int fwVersion, string deviceSource)
        {
            try
            {
                string deviceCode = null;
                // Only null falls back to the block's uid; an empty string is passed on unchanged
                // as the device code.
                if(uid == null)
                    deviceCode = this.PBlock.PlayInfo.uid;
                else
                    deviceCode = uid;
                DeviceControlPolicyFactory.GetPolicy(fwVersion, deviceSource).FocusControl(pActionType, deviceCode, this.PBlock.PlayInfo.treeType);
            }
            catch (Exception e)
            {
                LogHelper.WriteLog(e.ToString());
            }
        }

        #region 缩放
        public void ZoomControl(ZoomControlType pActionType, string uid)
        {
            try
            {
                string deviceCode = null;
                if (uid == null)
                    deviceCode = this.PBlock.PlayInfo.uid;
                else
                    deviceCode = uid;
                // Unlike the first FocusControl, the firmware version and device source are read
                // from PlayInfo rather than passed in by the caller.
                DeviceControlPolicyFactory.GetPolicy(this.PBlock.PlayInfo.fwVersion, this.PBlock.PlayInfo.deviceSource).ZoomControl( pActionType, deviceCode,this.PBlock.PlayInfo.treeType);
            }
            catch (Exception e)
            {
                LogHelper.WriteLog(e.ToString());
            }
        }
        #endregion

        // members carried over from FocusZoomPanControlAddin.2.cs, a repeat of this class left out of the build

        /// <summary>
        /// 调焦控制
        /// </summary>
        /// <param name="pActionType">操作类型</param>
        public void FocusControl(Live.FocusControlType pActionType,string uid)
        {
            try
            {
                Dictionary<String, String> pParameter = new Dictionary<string, string>();
                // HttpMgr.accessToken is read at call time and sent in a form that this overload
                // builds itself instead of using a policy.
                pParameter.Add("accessToken", HttpMgr.accessToken);
               
                string DeviceID = null;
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
                // Stop maps to 000, Plus to 001 and Minus to 002; any other value leaves the
                // Action entry out.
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

                // The device id is passed as the request's state object.
                HttpMgr.SendPost(IModelDataHandle.NetData.CloudEyes.S_FocusControl._ID, IModelDataHandle.NetData.CloudEyes.S_FocusControl._URL, pParameter, DeviceID);
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog(ex.ToString(), DrareTra.Helpers.LogType.Error);
            }
            finally
            {
            }
        }
    }
}
