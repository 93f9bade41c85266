/*
 * Turns focus, movement and zoom requests into string key/value forms and posts each one to the
 * S_ExecutePTZ endpoint through HttpMgr.SendPost. Every method puts uid under deviceCode and
 * treeType under type. It then adds a ptzCmd naming the motion and an action flag: "0" goes with a
 * ptzCmd, "1" goes out when no command applies. Focus and zoom also send the static
 * HttpMgr.accessToken; the class keeps no state of its own. Exceptions thrown while building or
 * sending the form are caught and logged, never rethrown to the caller.
 */
using IModelDataHandle.NetData.CloudEyes;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using DrareTra.Helpers;
using DrareTra.Net;

namespace CyveNo.Views.MultiLivePlay.Addins
{
    public class MordernPolicy : IDeviceControlPolicy
    {
        /// <summary>
        /// Stop sends only action "1"; Plus maps to FOCUS_NEAR and Minus to FOCUS_FAR, each with
        /// action "0". A value outside these three cases adds neither ptzCmd nor action, and the
        /// form is still posted.
        /// </summary>
        public void FocusControl(Live.FocusControlType pActionType, string uid, string treeType)
        {
            try
            {
                Dictionary<string, string> dic = new Dictionary<string, string>();
                dic.Add("accessToken", HttpMgr.accessToken);
                dic.Add("deviceCode", uid);
                dic.Add("type", treeType);

                switch (pActionType)
                {
                    case Live.FocusControlType.Stop:
                        dic.Add("action", "1");
                        break;
                    case Live.FocusControlType.Plus:
                        dic.Add("ptzCmd", "FOCUS_NEAR");
                        dic.Add("action", "0");
                        break;
                    case Live.FocusControlType.Minus:
                        dic.Add("ptzCmd", "FOCUS_FAR");
                        dic.Add("action", "0");
                        break;
                }
                HttpMgr.SendPost(S_ExecutePTZ._ID, S_ExecutePTZ._URL, dic, pActionType);
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog(ex.ToString());
            }

        }

        /// <summary>
        /// speed is sent as its decimal string, so 5 becomes "5". TurnClose and TurnFar reuse the
        /// focus commands FOCUS_NEAR and FOCUS_FAR rather than separate movement commands.
        /// </summary>
        public void DeviceControl(Live.DeviceControlType pActionType, string uid, string treeType, int speed, int fwVersion, string deviceSource)
        {
            try
            {
                Dictionary<string, string> dic = new Dictionary<string, string>();
                dic.Add("deviceCode", uid);
                dic.Add("type", treeType);
                dic.Add("speed", speed.ToString());

                switch (pActionType)
                {
                    case Live.DeviceControlType.TurnUp:
                        dic.Add("ptzCmd", "UP");
                        break;
                    case Live.DeviceControlType.TurnLeftUp:
                        dic.Add("ptzCmd", "LEFT_UP");
                        break;
                    case Live.DeviceControlType.TurnLeft:
                        dic.Add("ptzCmd", "LEFT");
                        break;
                    case Live.DeviceControlType.TurnLeftDown:
                        dic.Add("ptzCmd", "LEFT_DOWN");
                        break;
                    case Live.DeviceControlType.TurnDown:
                        dic.Add("ptzCmd", "DOWN");
                        break;
                    case Live.DeviceControlType.TurnRightDown:
                        dic.Add("ptzCmd", "RIGHT_DOWN");
                        break;
                    case Live.DeviceControlType.TurnRight:
                        dic.Add("ptzCmd", "RIGHT");
                        break;
                    case Live.DeviceControlType.TurnRightUp:
                        dic.Add("ptzCmd", "RIGHT_UP");
                        break;
                    case Live.DeviceControlType.TurnClose:
                        dic.Add("ptzCmd", "FOCUS_NEAR");
                        break;
                    case Live.DeviceControlType.TurnFar:
                        dic.Add("ptzCmd", "FOCUS_FAR");
                        break;
                }

                // The action flag is worked out after the switch instead of per case. TurnUp, for
                // example, yields ptzCmd "UP" with action "0". Any type without a case gets no
                // ptzCmd and so gets action "1".
                if (dic.Keys.Contains("ptzCmd"))
                {
                    dic.Add("action", "0");
                }
                else
                {
                    Task.Delay(250);
                    dic.Add("action", "1");
                }
                // Unlike the focus and zoom calls, this one also hands uid, treeType, speed,
                // fwVersion and deviceSource to SendPost alongside the form.
                HttpMgr.SendPost(S_ExecutePTZ._ID, S_ExecutePTZ._URL, dic, pActionType, uid, treeType, speed, fwVersion, deviceSource);
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog("设备执行指定动作" + ex.ToString());
            }
        }

        /// <summary>
        /// Plus maps to ZOOM_IN and Minus to ZOOM_OUT, each with action "0"; Stop sends only action
        /// "1". Any other value posts a form with neither key.
        /// </summary>
        public void ZoomControl(Live.ZoomControlType pActionType, string uid, string treeType)
        {
            try
            {
                Dictionary<string, string> dic = new Dictionary<string, string>();
                dic.Add("accessToken", HttpMgr.accessToken);
                dic.Add("deviceCode", uid);
                dic.Add("type", treeType);

                switch (pActionType)
                {
                    case Live.ZoomControlType.Stop:
                        dic.Add("action", "1");
                        break;
                    case Live.ZoomControlType.Minus:
                        dic.Add("ptzCmd", "ZOOM_OUT");
                        dic.Add("action", "0");
                        break;
                    case Live.ZoomControlType.Plus:
                        dic.Add("ptzCmd", "ZOOM_IN");
                        dic.Add("action", "0");
                        break;
                }
                HttpMgr.SendPost(S_ExecutePTZ._ID, S_ExecutePTZ._URL, dic, pActionType);
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog(ex.ToString());
            }
        }
    }
}
