/*
 * Shows a device's details in a draggable window. Name and code come from the constructor, while
 * firmware and SDK versions, the group path and the access network type are requested over HTTP
 * when the window loads. The constructor registers event listeners keyed by response ID, and the
 * Loaded handler sends the matching requests, each tagged with the device code. Each callback
 * updates its text blocks through the UI helper and then removes its own listener. The copy
 * buttons put the shown values on the clipboard. A device source of "13" skips the ability
 * listener and request.
 */
using ICSharpCode.SharpZipLib;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Policy;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using DrareTra.Event;
using DrareTra.Helpers;
using DrareTra.Net;
using IModelDataHandle;
using CyveNo.ViewModels;
using IModelDataHandle.NetData.AlroRen;
using IModelDataHandle.NetData.CloudEyes;
using IModelDataHandle.ResponseModel;
using NetData = IModelDataHandle.NetData;
using ResponseModel = IModelDataHandle.ResponseModel;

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
        /// Only "1", "2" or "6" make the window request and show the device path; the copy handler
        /// checks the same set before adding a path line.
        /// </summary>
        private string m_treeType;

        /// <summary>
        /// When "13", no ability listener is added, no ability request is sent and the version
        /// fields are left blank.
        /// </summary>
        private string m_deviceSource;

        /// <summary>
        /// Added as regionCode to the path request only when it is not null.
        /// </summary>
        private string m_regionCode;

        public DeviceDetailWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// DeviceDetailWindow
        /// </summary>
        public DeviceDetailWindow(string deviceCode, string deviceName, string treeType = null, string deviceSource = null, string regionCode = null)
        {
            InitializeComponent();

            m_deviceName = deviceName;

            m_deviceCode = deviceCode;
            m_treeType = treeType;
            m_deviceSource = deviceSource;
            m_regionCode = regionCode;

            // The path row stays hidden until the Loaded handler sees a tree type that has a path.
            tbDevicePathTitle.Visibility = System.Windows.Visibility.Hidden;
            // Listeners are registered here, before Loaded sends the requests, so a response
            // cannot arrive with no handler in place.
            if (m_deviceSource != "13") EventMgr.AddListener(NetData.CloudEyes.S_GetDeviceAbility._ID, OnDeviceAbility);
            EventMgr.AddListener(NetData.CloudEyes.S_GetDeviceFullPath._ID, OnDeviceFullPath);

            EventMgr.AddListener(NetData.CloudEyes.S_GatherStateInfo._ID, CallBackGatherStateInfo);
        }

        /// <summary>
        /// The event argument is an object array whose first item is the response. A non-zero code
        /// shows a failure text and the network message. Otherwise the first data entry's
        /// accNetType maps 0 to public network, 1 to private network and any other value to
        /// unknown.
        /// </summary>
        private void CallBackGatherStateInfo(object pArg)
        {
            if (pArg is null)
            {
                return;
            }
            object[] arr = pArg as object[];
            if (arr is null)
            {
                return;
            }

            NetData.CloudEyes.S_GatherStateInfo ret = arr[0] as NetData.CloudEyes.S_GatherStateInfo;
            if (ret.code != 0)
            {
                AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("更新设备接入网络类型", () =>
                {
                    tbDeviceNet.Text = "获取设备接入网络类型失败！";
                });
                NetDataCommon.ShowNetMsg(ret);
            }
            else
            {
                // The success path uses BeginInvoke at background priority, so the text is queued
                // behind pending UI work; an empty data array leaves the field blank.
                AsyncExecuteUIHelper.AsyncExecuteAppUIBeginInvoke("设备接入网络类型", () =>
                {
                    if (ret.data.Length > 0 && ret.data[0] is object)
                    {
                        tbDeviceNet.Text = ret.data[0].accNetType == 0 ? "公网" : (ret.data[0].accNetType == 1 ? "专网" : "未知");
                        return;
                    }
                    tbDeviceNet.Text = "";
                }, DispatcherPriority.Background);
            }

            // Once removed, later responses with this ID no longer reach this window.
            EventMgr.RemoveListener(NetData.CloudEyes.S_GatherStateInfo._ID, CallBackGatherStateInfo);
        }

        /// <summary>
        /// Fills name and code at once and puts placeholder text in the fields that arrive later.
        /// It then sends up to three requests, each tagged with m_deviceCode so the callbacks can
        /// match the response to this device.
        /// </summary>
        private void DeviceDetailWin_Loaded(object sender, RoutedEventArgs e)
        {
            tbDeviceName.Text = m_deviceName;
            tbDeviceCode.Text = m_deviceCode;

            tbDeviceVerson.Text = "获取中...";
            tbSDKVerson.Text = "获取中...";
            // The path request reuses this dictionary, so it carries deviceCode plus type and,
            // when set, regionCode.
            Dictionary<string, string> dictionary = new Dictionary<string, string>();
            dictionary.Add("deviceCode", m_deviceCode);
            // With source "13" the version fields are blanked instead of staying on the
            // placeholder text.
            if (m_deviceSource != "13") HttpMgr.SendPost(NetData.CloudEyes.S_GetDeviceAbility._ID, NetData.CloudEyes.S_GetDeviceAbility._URL, dictionary, m_deviceCode);
            else
            {
                // 没有获取fw版本权限
                AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("更新固件版本", () =>
                {
                    tbDeviceVerson.Text = "";
                    tbSDKVerson.Text = "";
                });
            }

            // For tree type "2" with regionCode "R1", the GET carries deviceCode, type=2 and
            // regionCode=R1.
            if (m_treeType == "1" || m_treeType == "2" || m_treeType == "6")
            {
                tbDevicePathTitle.Visibility = System.Windows.Visibility.Visible;
                tbDevicePath.Text = "获取中...";
                dictionary.Add("type", m_treeType);
                if (m_regionCode != null)
                {
                    dictionary.Add("regionCode", m_regionCode);
                }
                HttpMgr.SendGet(NetData.CloudEyes.S_GetDeviceFullPath._ID, NetData.CloudEyes.S_GetDeviceFullPath._URL, dictionary, m_deviceCode);
            }

            Dictionary<string, string> gatherStateParams = new Dictionary<string, string>();
            // Requests state info with infoType "14" for a one-item deviceCodeList;
            // CallBackGatherStateInfo reads the reply as the access network type.
            gatherStateParams.Add("infoType", "14");
            gatherStateParams.Add("deviceCodeList", m_deviceCode);
            HttpMgr.SendPost(NetData.CloudEyes.S_GatherStateInfo._ID, NetData.CloudEyes.S_GatherStateInfo._URL, gatherStateParams, m_deviceCode);
        }

        /// <summary>
        /// Reads the response from the first array item. A non-zero code shows failure texts and
        /// the network message, but the device list is still applied afterwards and can replace
        /// those texts.
        /// </summary>
        private void OnDeviceAbility(object pArg)
        {
            if (pArg == null) return;

            object[] objects = pArg as object[];
            NetData.CloudEyes.S_GetDeviceAbility ret = objects[0] as NetData.CloudEyes.S_GetDeviceAbility;
            string code = objects[1] as string;

            if (ret == null) return;

            if (ret.code != 0)
            {
                AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("更新固件版本", () =>
                {
                    tbDeviceVerson.Text = "获取固件版本失败！";
                    tbSDKVerson.Text = "获取SDK版本失败!";
                });
                NetDataCommon.ShowNetMsg(ret);
            }

            // Each list entry queues its own UI update, so when the updates run in order the last
            // entry's versions remain. A null or empty list blanks both fields.
            if (ret.deviceList != null && ret.deviceList.Count > 0)
            {
                foreach (ResponseModel.NetDataDeviceAbility item in ret.deviceList)
                {
                    AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("更新固件版本", () =>
                    {
                        tbDeviceVerson.Text = item.deviceVersion;
                        tbSDKVerson.Text = item.sdkVersion;
                    });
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
            EventMgr.RemoveListener(NetData.CloudEyes.S_GetDeviceAbility._ID, OnDeviceAbility);
        }

        /// <summary>
        /// Builds the device's group path from a flat list of groups linked by id and pid, and
        /// ignores responses tagged with another device code.
        /// </summary>
        private void OnDeviceFullPath(object pArg)
        {
            if (pArg == null) return;

            object[] objects = pArg as object[];
            NetData.CloudEyes.S_GetDeviceFullPath ret = objects[0] as NetData.CloudEyes.S_GetDeviceFullPath;
            string code = objects[1] as string;

            // A response for another device returns here and leaves the listener in place for this
            // device's response.
            if (code != m_deviceCode)
            {
                return;
            }

            if (ret == null) return;

            // On error the whole path row is hidden rather than showing a failure text.
            if (ret.code != 0)
            {
                NetDataCommon.ShowNetMsg(ret);

                AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("隐藏设备路径", () =>
                {
                    tbDevicePath.Visibility = System.Windows.Visibility.Hidden;
                    tbDevicePathTitle.Visibility = System.Windows.Visibility.Hidden;
                });
            }
            else if (ret.data?.Count > 0)
            {
                List<ResponseModel.NetDataGroupInfo> lstTitle = new List<ResponseModel.NetDataGroupInfo>();
                string pid = "";
                int count = ret.data.Count;
                // The root is a group whose pid matches no id in the list; if several qualify, the
                // last one found is used.
                foreach (ResponseModel.NetDataGroupInfo item in ret.data)
                {
                    if (ret.data.Find(t => t.id == item.pid) == null)
                    {
                        pid = item.pid;
                    }
                }
                // Walks down from the root, each step taking the first group whose pid equals the
                // current id; count bounds the walk to the list size. Example: A(id 1, pid 0),
                // B(id 2, pid 1) and C(id 3, pid 2) give root pid "0", then A, B and C, so the
                // path is "A > B > C".
                do
                {
                    var data = ret.data.Find(t => t.pid == pid);
                    if (data != null)
                    {
                        pid = data.id;
                        lstTitle.Add(data);
                    }
                    count--;
                } while (count > 0);
                // An empty lstTitle yields an empty string, which hides the row below.
                string path = string.Join(" > ", lstTitle.Select(t => t.name));
                AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("更新设备路径", () =>
                {
                    if (path != null && path != "")
                    {
                        tbDevicePath.Visibility = System.Windows.Visibility.Visible;
                        tbDevicePathTitle.Visibility = System.Windows.Visibility.Visible;
                        tbDevicePath.Text = path;
                    }
                    else
                    {
                        tbDevicePathTitle.Visibility = System.Windows.Visibility.Hidden;
                        tbDevicePath.Visibility = System.Windows.Visibility.Hidden;
                        tbDevicePath.Text = null;
                    }
                });
            }
            else
            {
                AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("隐藏设备路径", () =>
                {
                    tbDevicePathTitle.Visibility = System.Windows.Visibility.Hidden;
                    tbDevicePath.Visibility = System.Windows.Visibility.Hidden;
                    tbDevicePath.Text = null;
                });
            }
            EventMgr.RemoveListener(NetData.CloudEyes.S_GetDeviceFullPath._ID, OnDeviceFullPath);
        }

        /// <summary>
        /// Takes the response directly as the argument, not in an array. It starts from the first
        /// group of type "2" and follows pid links upward, inserting each parent at the front, so
        /// the list runs from the top group down to that group.
        /// </summary>
        private void OnSingleDeviceInfo(object pArg)
        {
            if (pArg == null) return;

            NetData.AlroRen.S_GetSingleDeviceInfo_Pro ret = pArg as NetData.AlroRen.S_GetSingleDeviceInfo_Pro;
            if (ret == null) return;

            if (ret.code != 0)
            {
                NetDataCommon.ShowNetMsg(pArg);
            }
            else
            {
                try
                {
                    if (ret.deviceInfo != null && ret.deviceInfo.groupInfo != null && ret.deviceInfo.groupInfo.Count > 0)
                    {
                        List<ResponseModel.NetDataGroupInfo> lstTitle = new List<ResponseModel.NetDataGroupInfo>();

                        // If no group has type "2", the upward walk starts from this
                        // default-constructed group.
                        ResponseModel.NetDataGroupInfo last = new ResponseModel.NetDataGroupInfo();
                        foreach (var item in ret.deviceInfo.groupInfo)
                        {
                            if (item.type == "2")
                            {
                                last = item;
                                lstTitle.Insert(0, item);
                                break;
                            }
                        }
                        // The number of steps is capped at the group count, so the climb ends even
                        // if pid links loop.
                        for (int i = 0; i < ret.deviceInfo.groupInfo.Count; i++)
                        {
                            var data = ret.deviceInfo.groupInfo.Where(t => t.id == last.pid).FirstOrDefault();
                            if (data != null)
                            {
                                lstTitle.Insert(0, data);
                                last = data;
                            }
                        }
                        string path = string.Join(" > ", lstTitle.Select(t => t.name));
                    }
                }
                catch (Exception e)
                {
                    // Errors while building the path are logged, not rethrown, so the listener is
                    // still removed below.
                    LogHelper.WriteLog("获取设备挂靠详情" + e.Message);
                }
            }

            EventMgr.RemoveListener(NetData.AlroRen.S_GetSingleDeviceInfo_Pro._ID, OnSingleDeviceInfo);
        }

        /// <summary>
        /// Builds label/value lines. The name comes from the field, while code and versions are
        /// read from the text blocks as shown, so placeholder or failure texts are copied as they
        /// are. The path line is added only for path tree types once real path text has arrived.
        /// </summary>
        private void btnCopy_Click(object sender, RoutedEventArgs e)
        {
            string copiedText = "";
            copiedText = copiedText.Insert(0, "设备名称 ");
            copiedText = copiedText.Insert(copiedText.Length, m_deviceName + "\n");

            copiedText = copiedText.Insert(copiedText.Length, "设备码 ");
            copiedText = copiedText.Insert(copiedText.Length, tbDeviceCode.Text + "\n");

            copiedText = copiedText.Insert(copiedText.Length, "固件版本 ");
            copiedText = copiedText.Insert(copiedText.Length, tbDeviceVerson.Text + "\n");

            copiedText = copiedText.Insert(copiedText.Length, "SDK版本 ");
            copiedText = copiedText.Insert(copiedText.Length, tbSDKVerson.Text + "\n");

            if (m_treeType == "1" || m_treeType == "2" || m_treeType == "6")
            {
                if (tbDevicePath.Text != null && tbDevicePath.Text != "获取中..." && tbDevicePath.Text != "")
                {
                    copiedText = copiedText.Insert(copiedText.Length, "设备路径 ");
                    copiedText = copiedText.Insert(copiedText.Length, tbDevicePath.Text);
                }
            }
            
            try
            {
                // Success disables the button and changes its caption. A clipboard failure is
                // logged and reported, and the button is reset so the user can try again.
                Clipboard.SetDataObject(copiedText);
                btnCopy.Content = "已复制设备信息";
                btnCopy.IsEnabled = false;
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog("clipboardError:" + ex.ToString());
                MessageBox_Ext.Show("复制设备信息失败，请重试");
                btnCopy.Content = "复制设备信息";
                btnCopy.IsEnabled = true;
            }
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            // Removes the ability listener if it is still registered, using the same source check
            // that added it.
            if (m_deviceSource != "13") EventMgr.RemoveListener(NetData.CloudEyes.S_GetDeviceAbility._ID, OnDeviceAbility);

            this.Close();
        }

        private void DeviceDetailWin_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Holding the left button anywhere on the window drags it.
            if (e.LeftButton == MouseButtonState.Pressed)
                this.DragMove();
        }

        private void Close_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Copies only the device code, with the same disable-on-success and reset-on-failure
        /// handling as the full copy.
        /// </summary>
        private void btnCopy2_Click(object sender, RoutedEventArgs e)
        {
            string copiedText = "";
            copiedText = copiedText.Insert(copiedText.Length, tbDeviceCode.Text);
            try
            {
                Clipboard.SetDataObject(copiedText);
                btnCopy2.Content = "已复制";
                btnCopy2.IsEnabled = false;
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog("clipboardError:" + ex.ToString());
                MessageBox_Ext.Show("复制设备码失败，请重试");
                btnCopy2.Content = "复制";
                btnCopy2.IsEnabled = true;
            }
        }

        // members carried over from DeviceDetailWindow.2.xaml.cs, a repeat of this class left out of the build

        public DeviceDetailWindow(string deviceCode, string deviceName, string treeType)
        {
            // Takes no source or region, so the ability listener is always added and Loaded sends
            // no regionCode. The path title is collapsed rather than hidden, so it takes no layout
            // space.
            this.InitializeComponent();
            m_deviceName = deviceName;
            m_deviceCode = deviceCode;
            m_treeType = treeType;
            tbDevicePathTitle.Visibility = Visibility.Collapsed;
            EventMgr.AddListener(S_GetDeviceAbility._ID, OnDeviceAbility);
            EventMgr.AddListener(S_GetDeviceFullPath._ID, OnDeviceFullPath);
        }
    }
}
