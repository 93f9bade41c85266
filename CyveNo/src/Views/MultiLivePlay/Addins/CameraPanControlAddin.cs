/*
 * Sends pan, tilt and related movement commands for the camera shown in a player block, using the
 * block's PlayInfo uid and treeType as the device identity. One DeviceControl overload hands the
 * command, speed and firmware details to the policy that DeviceControlPolicyFactory picks for that
 * firmware version and device source. The other builds the HTTP form itself and posts it to the
 * S_DeviceControl endpoint. Both overloads log any exception instead of letting it reach the
 * caller.
 */
using System;
using IModelDataHandle.NetData.CloudEyes;
using CyveNo.Live;
using CyveNo.ViewModels;
using DrareTra.Helpers;
using DrareTra.Net;
using IModelDataHandle.RunData;
using System.Collections.Generic;

namespace CyveNo.Views.MultiLivePlay.Addins
{
    /// <summary>
    /// 云台方向键插件
    /// </summary>
    public class CameraPanControlAddin : AddinAbstract
    {
        public CameraPanControlAddin(VlcPlayerBlockItemVM block) : base(block)
        {

        }

        public void DeviceControl(DeviceControlType pActionType,int speed,int fwVersion, string deviceSource)
        {
            try
            {
                // The policy is chosen on each call, so a different fwVersion or deviceSource can
                // route the same action through a different implementation. The block's uid and
                // treeType are read at call time.
                DeviceControlPolicyFactory.GetPolicy(fwVersion, deviceSource).DeviceControl(pActionType, this.PBlock.PlayInfo.uid, this.PBlock.PlayInfo.treeType, speed, fwVersion, deviceSource);
            }
            catch (Exception ex)
            {
                DrareTra.Helpers.LogHelper.WriteLog("设备执行指定动作" + ex.ToString());
            }
        }

        // members carried over from CameraPanControlAddin.2.cs, a repeat of this class left out of the build
        /// <summary>
        /// 设备控制
        /// </summary>
        /// <param name="pActionType">操作类型</param>
        public void DeviceControl(Live.DeviceControlType pActionType)
        {

            try
            {
                Dictionary<String, String> pParameter = new Dictionary<string, string>();
                pParameter.Add("deviceCode", this.PBlock.PlayInfo.uid);
                pParameter.Add("type", this.PBlock.PlayInfo.treeType);
                //TurnStart = 0,  //开始调整
                //TurnDone = 1  //结束调整
                if (pActionType == Live.DeviceControlType.TurnStart)
                {
                    // Only TurnStart sends order 0; every other action type, including Stop and
                    // the four directions, sends order 1.
                    pParameter.Add("order", "0");
                }
                else
                {
                    pParameter.Add("order", "1");
                }
                // Action types without a case here, such as TurnStart, leave the form with no
                // action entry at all.
                switch (pActionType)
                {
                    case Live.DeviceControlType.Stop:
                        pParameter.Add("action", "000");
                        break;
                    case Live.DeviceControlType.TurnUp:
                        pParameter.Add("action", "001");
                        break;
                    case Live.DeviceControlType.TurnDown:
                        pParameter.Add("action", "002");
                        break;
                    case Live.DeviceControlType.TurnLeft:
                        pParameter.Add("action", "003");
                        break;
                    case Live.DeviceControlType.TurnRight:
                        pParameter.Add("action", "004");
                        break;
                    case Live.DeviceControlType.TurnClose:
                        pParameter.Add("action", "005");
                        break;
                    case Live.DeviceControlType.TurnFar:
                        pParameter.Add("action", "006");
                        break;
                }

                // The action type goes with the request as its state object, not into the form.
                HttpMgr.SendPost(IModelDataHandle.NetData.CloudEyes.S_DeviceControl._ID, IModelDataHandle.NetData.CloudEyes.S_DeviceControl._URL, pParameter, pActionType);
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog(string.Format("设备执行指定动作{0}", ex.ToString()), DrareTra.Helpers.LogType.Error);
            }
            finally
            {
            }
        }
    }
}
