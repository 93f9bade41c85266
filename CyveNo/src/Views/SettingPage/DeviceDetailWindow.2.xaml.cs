/*
 * Shows one device's name, code, firmware and SDK versions and, for tree types "1" and "2", its
 * group path. The constructor registers listeners. The Loaded handler then sends a device property
 * POST and, for those tree types, a full path GET. Each listener reads its reply, updates text
 * blocks through AsyncExecuteUIHelper and removes itself after handling one reply. The copy button
 * joins the displayed values into clipboard text and includes the path only once a real path has
 * arrived.
 */
using IModelDataHandle;
using IModelDataHandle.NetData.CloudEyes;
using IModelDataHandle.NetData.AlroRen;
using IModelDataHandle.ResponseModel;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using DrareTra.Event;
using DrareTra.Helpers;
using DrareTra.Net;
using CyveNo.ViewModels;

namespace CyveNo.Views.SettingPage
{
    /// <summary>
    /// DeviceDetailWindow.xaml 的交互逻辑
    /// </summary>
    public partial class DeviceDetailWindow : Window
    {
        private string m_deviceName;
        private string m_deviceCode;
        /// <summary>
        /// Only "1" and "2" trigger the path lookup and add the path line to the copied text; any
        /// other value, including null, leaves the path row hidden.
        /// </summary>
        private string m_treeType;

        /// <summary>
        /// This constructor leaves all three fields null and registers no listeners, so no reply
        /// handler runs for a window built this way.
        /// </summary>
        public DeviceDetailWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The listeners are added here, before Loaded sends the requests. The path title stays
        /// collapsed until Loaded finds a tree type that needs it.
        /// </summary>
        public DeviceDetailWindow(string deviceCode, string deviceName, string treeType = null)
        {
            this.InitializeComponent();
            m_deviceName = deviceName;
            m_deviceCode = deviceCode;
            m_treeType = treeType;
            tbDevicePathTitle.Visibility = Visibility.Collapsed;
            EventMgr.AddListener(S_GetDeviceAbility._ID, OnDeviceAbility);
            EventMgr.AddListener(S_GetDeviceFullPath._ID, OnDeviceFullPath);
        }


        private void DeviceDetailWin_Loaded(object sender, RoutedEventArgs e)
        {
            tbDeviceName.Text = m_deviceName;
            tbDeviceCode.Text = m_deviceCode;
            tbDeviceVerson.Text = "获取中...";
            tbSDKVerson.Text = "获取中...";

            // The same dictionary is sent with the POST and, after "type" is added, with the path
            // GET.
            var values = new Dictionary<string, string> { { "deviceCode", m_deviceCode } };
            // The device code is passed as an extra argument. OnDeviceAbility reads the second
            // element of its argument array as uuid for the log entry.
            HttpMgr.SendPost(S_GetDeviceAbility._ID, S_GetDeviceAbility._URL, values, m_deviceCode);

            if ((m_treeType == "1" || m_treeType == "2"))
            {
                tbDevicePathTitle.Visibility = Visibility.Visible;
                //分组路径需要联网查询
                tbDevicePath.Text = "获取中...";
                values.Add("type", m_treeType);
                HttpMgr.SendGet(S_GetDeviceFullPath._ID, S_GetDeviceFullPath._URL, values);
            }

        }

        /// <summary>
        /// Expects an object array whose first element is the response and whose second is a string
        /// used only for logging.
        /// </summary>
        private void OnDeviceAbility(object pArg)
        {
            if (pArg == null)
            {
                return;
            }
            object[] vArg = pArg as object[];
            var rsp = vArg[0] as S_GetDeviceAbility;
            var uuid = vArg[1] as string;

            if (rsp == null)
            {
                return;
            }

            // A non-zero code queues failure text and shows the server message, but it does not
            // return, so the device list below is still checked.
            if (rsp.code != 0)
            {
                AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("更新固件版本", () =>
                {
                    tbDeviceVerson.Text = "获取固件版本失败！";
                    tbSDKVerson.Text = "获取SDK版本失败!";
                });
                NetDataCommon.ShowNetMsg(rsp);
            }
            if (rsp.deviceList != null && rsp.deviceList.Count > 0)
            {
                // Each item overwrites the same two text blocks, so with several items the last
                // one queued stays visible. Every item also writes a log entry with at set to 3
                // and code "30001".
                foreach (var item in rsp.deviceList)
                {
                    AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("更新固件版本", () =>
                    {
                        tbDeviceVerson.Text = item.deviceVersion;
                        tbSDKVerson.Text = item.sdkVersion;
                    });
                    rsp.at = 3;
                    TalleViaLogHelper.AddTalleViaLog(rsp, "30001", S_GetDeviceAbility._URL, "", uuid);
                }
            }
            else
            {
                AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("更新固件版本", () =>
                {
                    tbDeviceVerson.Text = "";
                    tbSDKVerson.Text = "";
                });
            }
            // Removing the listener here makes the handler run once per window.
            EventMgr.RemoveListener(S_GetDeviceAbility._ID, OnDeviceAbility);
        }

        /// <summary>
        /// Rebuilds the group path from a flat list of nodes linked by id and pid, ordered from
        /// root to device. A non-zero code or an empty list hides both path rows.
        /// </summary>
        private void OnDeviceFullPath(object pArg)
        {
            if (pArg == null)
            {
                return;
            }
            var rsp = pArg as S_GetDeviceFullPath;
            if (rsp == null) return;
            if (rsp.code != 0)
            {
                NetDataCommon.ShowNetMsg(pArg);
                AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("隐藏设备路径", () =>
                {
                    tbDevicePath.Visibility = Visibility.Collapsed;
                    tbDevicePathTitle.Visibility = Visibility.Collapsed;
                });
            }
            else if (rsp.data?.Count > 0)
            {
                var allPath = new List<NetDataGroupInfo>();
                var pid = "";
                var copyCount = rsp.data.Count;
                // The root is the node whose pid matches no id in the list, and pid takes that
                // parent value. Example: A(id 1, pid 0), B(2, 1), C(3, 2) gives pid "0". If
                // several nodes qualify, the last one wins.
                foreach (var note in rsp.data)
                {
                    var list = rsp.data.Find(t => t.id == note.pid);
                    if (list == null)
                        pid = note.pid;
                }

                // This walks down from the root. Each pass finds the node whose pid equals the
                // current pid, appends it and moves on to its id. The loop runs exactly Count
                // times, so a missing link only adds nothing on that pass. Example: "0" finds A, 1
                // finds B, 2 finds C, and the result is "A > B > C".
                do
                {
                    var list = rsp.data.Find(t => t.pid == pid);
                    if (list != null)
                    {
                        pid = list.id;
                        allPath.Add(list);
                    }
                    copyCount -= 1;
                } while (copyCount > 0);

                var path = string.Join(" > ", allPath.Select(t => t.name));
                AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("更新设备路径", () =>
                {
                    // The path is empty when no node continued the chain from the root pid. In
                    // that case both rows collapse instead of showing a blank path.
                    if (path != null && path != "")
                    {
                        tbDevicePath.Visibility = Visibility.Visible;
                        tbDevicePathTitle.Visibility = Visibility.Visible;
                        //设备路径
                        tbDevicePath.Text = path;
                    }
                    else
                    {
                        tbDevicePathTitle.Visibility = Visibility.Collapsed;
                        //路径为空
                        tbDevicePath.Visibility = Visibility.Collapsed;
                        tbDevicePath.Text = null;
                    }
                });
            }
            else
            {
                AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("隐藏设备路径", () =>
                {
                    tbDevicePathTitle.Visibility = Visibility.Collapsed;
                    //路径为空
                    tbDevicePath.Visibility = Visibility.Collapsed;
                    tbDevicePath.Text = null;
                });
            }

            EventMgr.RemoveListener(S_GetDeviceFullPath._ID, OnDeviceFullPath);
        }

        /// <summary>
        /// Builds a path from deviceInfo.groupInfo. It starts at the first node of type "2" and
        /// prepends each parent found by matching id to pid, with passes limited to the list's
        /// count. Example: C(type 2, pid 2), B(id 2, pid 1), A(id 1) gives "A &gt; B &gt; C".
        /// </summary>
        private void OnSingleDeviceInfo(object pArg)
        {
            if (pArg == null)
            {
                return;
            }
            var rsp = pArg as S_GetSingleDeviceInfo_Pro;

            if (rsp == null)
            {
                return;
            }

            if (rsp.code != 0)
            {
                NetDataCommon.ShowNetMsg(pArg);
            }
            else
            {
                try
                {
                    if (rsp.deviceInfo != null && rsp.deviceInfo.groupInfo != null && rsp.deviceInfo.groupInfo.Count > 0)
                    {
                        var ways = new List<NetDataGroupInfo> { };
                        var pid = new NetDataGroupInfo();
                        foreach (var note in rsp.deviceInfo.groupInfo)
                        {
                            if (note.type == "2")
                            {
                                pid = note;
                                ways.Insert(0, note);
                                break;
                            }
                        }

                        for (var i = 0; i < rsp.deviceInfo.groupInfo.Count; i++)
                        {
                            var addList = rsp.deviceInfo.groupInfo
                                .Where(t => t.id == pid.pid).FirstOrDefault();
                            if (addList != null)
                            {
                                ways.Insert(0, addList);
                                pid = addList;
                            }
                        }
                        var path = string.Join(" > ", ways.Select(t => t.name));
                    }
                }
                catch (Exception x)
                {
                    // Any exception while building the path is logged, and the listener is still
                    // removed below.
                    LogHelper.WriteLog($"获取设备挂靠详情{x.Message}", LogType.Error, "", "");
                }
            }
            EventMgr.RemoveListener(S_GetSingleDeviceInfo_Pro._ID, OnSingleDeviceInfo);
        }


        //复制设备信息
        private void btnCopy_Click(object sender, RoutedEventArgs e)
        {
            // Builds lines of the form "label:value\n". The name comes from the field and the
            // other values come from the text blocks, so a failure message or an empty string is
            // copied as shown.
            var text = "";
            text = text.Insert(0, "设备名称:");
            text = text.Insert(text.Length, m_deviceName + '\n');
            text = text.Insert(text.Length, "设备码:");
            text = text.Insert(text.Length, tbDeviceCode.Text + '\n');
            text = text.Insert(text.Length, "固件版本:");
            text = text.Insert(text.Length, tbDeviceVerson.Text + '\n');
            text = text.Insert(text.Length, "SDK版本:");
            text = text.Insert(text.Length, tbSDKVerson.Text + '\n');
            if ((m_treeType == "1" || m_treeType == "2"))
            {
                // The path is left out while it is null, empty or still the loading placeholder.
                // It is appended last with no trailing newline.
                if (tbDevicePath.Text != null && tbDevicePath.Text != "获取中..." && tbDevicePath.Text != "")
                {
                    text = text.Insert(text.Length, "设备路径:");
                    text = text.Insert(text.Length, tbDevicePath.Text);
                }
            }

            try
            {
                // Success disables the button under a confirmation label. A clipboard exception is
                // logged, reported to the user, and the button is re-enabled under its normal
                // label.
                System.Windows.Clipboard.SetDataObject(text);
                btnCopy.Content = "已复制设备信息";
                btnCopy.IsEnabled = false;
            }
            catch (Exception x)
            {
                LogHelper.WriteLog("clipboardError:" + x.ToString(), LogType.Error, "", "");
                MessageBox_Ext.Show("复制设备信息失败，请重试");
                btnCopy.Content = "复制设备信息";
                btnCopy.IsEnabled = true;
            }
        }

        //确定关闭
        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            // Removes only the ability listener; the path listener is not removed here.
            EventMgr.RemoveListener(S_GetDeviceAbility._ID, OnDeviceAbility);
            Close();
        }
        #region 拖动
        private void DeviceDetailWin_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove is called only while the left button is down, the state it works from.
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                DragMove();
            }
        }
        #endregion

        private void Close_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
