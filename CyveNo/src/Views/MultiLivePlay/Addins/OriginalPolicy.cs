/*
 * Sends camera focus, zoom and pan/tilt commands by filling a fresh string dictionary of form
 * fields and handing it, with an endpoint id and URL, to HttpMgr.SendPost. Focus and zoom share
 * one Action code table and differ only in the endpoint they post to, while pan/tilt builds
 * deviceCode, type, speed, ptzCmd and action fields. No state is kept between calls; focus and
 * zoom read the access token from HttpMgr each time. Every method catches any exception and only
 * logs it, so callers get neither a result nor an error.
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
    /// <summary>
    /// Older command format. Focus and zoom post to their own endpoints with DeviceID and a
    /// three-digit Action code, while pan/tilt uses the same ptzCmd request as MordernPolicy.
    /// </summary>
    public class OriginalPolicy : IDeviceControlPolicy
    {
        /// <summary>
        /// Posts accessToken, DeviceID and Action to the focus endpoint; treeType is not used. For
        /// example, Plus for device "A1" sends DeviceID "A1" and Action "001".
        /// </summary>
        public void FocusControl(Live.FocusControlType pActionType, string uid, string treeType)
        {
            try
            {
                Dictionary<string, string> dic = new Dictionary<string, string>();
                // The token is read when the command is built, so whatever value HttpMgr holds at
                // call time is sent.
                dic.Add("accessToken", HttpMgr.accessToken);
                dic.Add("DeviceID", uid);
                Console.WriteLine(uid);

                // The codes are strings so that the leading zeros are sent: "000" stops, "001" is
                // Plus and "002" is Minus. A value not listed here sends no Action entry.
                switch (pActionType)
                {
                    case Live.FocusControlType.Stop:
                        dic.Add("Action", "000");
                        break;
                    case Live.FocusControlType.Plus:
                        dic.Add("Action", "001");
                        break;
                    case Live.FocusControlType.Minus:
                        dic.Add("Action", "002");
                        break;
                }
                // Only uid goes to SendPost as an extra argument; the action type itself is not
                // passed on, unlike DeviceControl.
                HttpMgr.SendPost(S_FocusControl._ID, S_FocusControl._URL, dic, uid);
            }
            catch (Exception ex)
            {
                // Logs the full exception text, stack trace included, and returns normally.
                LogHelper.WriteLog(ex.ToString());
            }

        }

        /// <summary>
        /// This builds the same request as MordernPolicy.DeviceControl, so pan/tilt behaves the
        /// same for both formats.
        /// </summary>
        public void DeviceControl(Live.DeviceControlType pActionType, string uid, string treeType, int speed, int fwVersion, string deviceSource)
        {
            try
            {
                Dictionary<string, string> dic = new Dictionary<string, string>();
                // This request carries no accessToken field, unlike FocusControl and ZoomControl.
                dic.Add("deviceCode", uid);
                dic.Add("type", treeType);
                // speed is sent as its decimal text, so 5 becomes "5"; no range check is made
                // here.
                dic.Add("speed", speed.ToString());

                // Dictionary.Add throws on a repeated key, so each case adds ptzCmd exactly once
                // and the later action entry is added only once as well.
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

                // No ptzCmd means a stop, which is sent as action "1". Any listed direction starts
                // with action "0".
                if (dic.Keys.Contains("ptzCmd"))
                {
                    dic.Add("action", "0");
                }
                else
                {
                    Task.Delay(250);
                    dic.Add("action", "1");
                }
                // fwVersion and deviceSource are not form fields but are passed to SendPost along
                // with the dictionary and the other call arguments.
                HttpMgr.SendPost(S_ExecutePTZ._ID, S_ExecutePTZ._URL, dic, pActionType, uid, treeType, speed, fwVersion, deviceSource);
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog("设备执行指定动作" + ex.ToString());
            }
        }

        /// <summary>
        /// Posts Action codes to the zoom endpoint with the same fields as FocusControl; for
        /// example, Minus sends Action "002". treeType is not used.
        /// </summary>
        public void ZoomControl(Live.ZoomControlType pActionType, string uid, string treeType)
        {
            try
            {
                Dictionary<string, string> dic = new Dictionary<string, string>();
                dic.Add("accessToken", HttpMgr.accessToken);
                dic.Add("DeviceID", uid);
                Console.WriteLine(uid);
                // This uses the same code table as FocusControl but posts to the zoom endpoint
                // instead.
                switch (pActionType)
                {
                    case Live.ZoomControlType.Stop:
                        dic.Add("Action", "000");
                        break;
                    case Live.ZoomControlType.Plus:
                        dic.Add("Action", "001");
                        break;
                    case Live.ZoomControlType.Minus:
                        dic.Add("Action", "002");
                        break;
                }
                // As in FocusControl, only uid is passed as an extra argument beside the form
                // fields.
                HttpMgr.SendPost(S_ZoomControl._ID, S_ZoomControl._URL, dic, uid);
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog(ex.ToString());
            }
        }
    }
}
