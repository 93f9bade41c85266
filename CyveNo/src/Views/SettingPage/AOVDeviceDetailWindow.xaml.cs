/*
 * Shows one device's details in a dialog (name, code, firmware and SDK versions, battery level,
 * signal, IMEI, ICCID and group path) and lets the user copy them to the clipboard. The
 * constructor subscribes callbacks on EventMgr keyed by reply IDs, and the Loaded handler then
 * sends the matching requests through HttpMgr, so the listeners exist before any reply can arrive.
 * Each reply callback takes the reply from the first element of an object[] argument, pushes UI
 * changes through AsyncExecuteUIHelper, and then removes its own listener. Device source "13"
 * skips the version, battery and network requests and blanks both version fields. Tree types "1",
 * "2" and "6" also request and show the group path. The copy buttons read back the text blocks, so
 * they copy whatever has been filled in so far.
 */
using IModelDataHandle;
using Lierda.WPFHelper;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using DrareTra.Event;
using DrareTra.Net;
using TELNERIO.Jpush;
using CyveNo.ViewModels;

namespace CyveNo.Views.SettingPage
{
    /// <summary>
    /// AOVDeviceDetailWIndow.xaml 的交互逻辑
    /// </summary>
    public partial class AOVDeviceDetailWindow : Window
    {
        private String m_deviceName;
        private String m_deviceCode;
        /// <summary>
        /// Tree type "1", "2" or "6" turns on the group-path request in DeviceDetailWin_Loaded and
        /// the path line in the copied text; any other value leaves the path hidden.
        /// </summary>
        private String m_treeType;
        /// <summary>
        /// Source "13" stops the ability, config and net-info requests and the two ability
        /// listeners, and blanks the firmware and SDK version fields.
        /// </summary>
        private String m_deviceSource;
        /// <summary>
        /// Optional; it is added to the path query as regionCode only when it is not null.
        /// </summary>
        private String m_regionCode;
        /// <summary>
        /// Subscribes before the window loads so that every request sent in DeviceDetailWin_Loaded
        /// has a handler waiting for it; the ability listeners are added only under the same source
        /// check that guards their requests.
        /// </summary>
        public AOVDeviceDetailWindow(String deviceCode,String  deviceName,String treeType=null,String deviceSource=null, string regionCode = null)
        {
            InitializeComponent();
            m_deviceName = deviceName;
            m_deviceCode = deviceCode;
            m_treeType = treeType;
            m_deviceSource = deviceSource;
            m_regionCode = regionCode;
            // The path title stays collapsed until the Loaded handler confirms a tree type that
            // has a path.
            tbDevicePathTitle.Visibility = Visibility.Collapsed;
            if (m_deviceSource != "13")
            {
                EventMgr.AddListener(IModelDataHandle.NetData.CloudEyes.S_GetDeviceAbility2._ID, OnDeviceAbility2);
                //获取SDK版本
                EventMgr.AddListener(IModelDataHandle.NetData.CloudEyes.S_GetDeviceAbility._ID, OnDeviceAbility);
            }
           

            //设备路径
             EventMgr.AddListener(IModelDataHandle.NetData.CloudEyes.S_GetDeviceFullPath._ID, OnDeviceFullPath);
            //获取设备电量
            EventMgr.AddListener(IModelDataHandle.NetData.CloudEyes.S_GetDeviceConfig2._ID, CallBackGetDeviceConfig);
            EventMgr.AddListener(IModelDataHandle.NetData.CloudEyes.S_GetNetInfo._ID, CallBackGetNetInfo);
        }

        /// <summary>
        /// Sets placeholder text and then sends the requests; the device code is passed as the last
        /// argument of each send, and OnDeviceFullPath compares objs[1] against it.
        /// </summary>
        private void DeviceDetailWin_Loaded(object sender, RoutedEventArgs e)
        {
            tbDeviceName.Text = m_deviceName;
            tbDeviceCode.Text = m_deviceCode;
            tbDeviceVerson.Text = "获取中...";
            tbSDKVerson.Text = "获取中...";
            {
                //设备所在路径
                Dictionary<String, String> dic = new Dictionary<String, String>();
                // This dictionary is used twice. At first it carries only deviceCode for the
                // ability request; type and regionCode are added further down before it goes to
                // the path request.
                dic.Add("deviceCode", m_deviceCode);
                if (m_deviceSource != "13")
                {
                    HttpMgr.SendPost(IModelDataHandle.NetData.CloudEyes.S_GetDeviceAbility._ID, IModelDataHandle.NetData.CloudEyes.S_GetDeviceAbility._URL, dic, m_deviceCode);
                    //设备电池信息
                    Dictionary<String, String> dicCode = new Dictionary<string, string>();
                    IModelDataHandle.NetData.CloudEyes.RequestDevice requestDevice = new IModelDataHandle.NetData.CloudEyes.RequestDevice();
                    requestDevice.deviceId = m_deviceCode;
                    requestDevice.type = 5;
                    // The request object is sent as a JSON string under the single form key
                    // reqParam, not as separate fields.
                    string reqParam = JsonConvert.SerializeObject(requestDevice);
                    dicCode.Add("reqParam", reqParam);
                    HttpMgr.SendPost(IModelDataHandle.NetData.CloudEyes.S_GetDeviceConfig2._ID, IModelDataHandle.NetData.CloudEyes.S_GetDeviceConfig2._URL, dicCode, m_deviceCode);
                    // Ability2 reuses dicCode, so both the config request and the ability2 request
                    // carry the same reqParam JSON with deviceId and type.
                    HttpMgr.SendPost(IModelDataHandle.NetData.CloudEyes.S_GetDeviceAbility2._ID, IModelDataHandle.NetData.CloudEyes.S_GetDeviceAbility2._URL, dicCode, m_deviceCode);

                    //卡信息
                    Dictionary<String, String> dicNetInfo = new Dictionary<String, String>();
                    List<string> listDeviceIds = new List<string>();
                    listDeviceIds.Add(m_deviceCode);
                    // The list holds just this one device, so CallBackGetNetInfo reads only the
                    // first entry of the reply.
                    IModelDataHandle.NetData.CloudEyes.RequestDevice2 requestDevice2 = new IModelDataHandle.NetData.CloudEyes.RequestDevice2();
                    requestDevice2.deviceIds = listDeviceIds;
                    string reqParamNetInfo = JsonConvert.SerializeObject(requestDevice2);
                    dicNetInfo.Add("reqParam", reqParamNetInfo);
                    HttpMgr.SendPost(IModelDataHandle.NetData.CloudEyes.S_GetNetInfo._ID, IModelDataHandle.NetData.CloudEyes.S_GetNetInfo._URL, dicNetInfo, m_deviceCode);
                }
                else
                {
                    // With source "13" no version reply is requested, so the "获取中..." placeholders
                    // are cleared here instead of being left on screen.
                    AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("更新固件版本", () =>
                    {
                        tbDeviceVerson.Text = "";
                        tbSDKVerson.Text = "";
                    });
                }

                //云台设备 & 编码器设备 & 摄像机设备才请求设备路径
                if (m_treeType == "1" || m_treeType == "2" || m_treeType == "6")
                {
                    //设备路径logic
                    tbDevicePathTitle.Visibility = Visibility.Visible;
                    tbDevicePath.Text = "获取中...";
                    // The type sent is the tree type itself, so the path query is always one of
                    // "1", "2" or "6".
                    dic.Add("type", m_treeType);
                 
                    if (m_regionCode != null) {
                        dic.Add("regionCode", m_regionCode);
                    }
                    // The path is fetched with GET while every other request here is a POST;
                    // OnDeviceFullPath uses the device code passed last to filter its replies.
                    HttpMgr.SendGet(IModelDataHandle.NetData.CloudEyes.S_GetDeviceFullPath._ID, IModelDataHandle.NetData.CloudEyes.S_GetDeviceFullPath._URL, dic, m_deviceCode);
                }

                //请求设备电量
                Dictionary<string, string> dicKJ = new Dictionary<string, string>();
                dicKJ.Add("infoType", "14");
                dicKJ.Add("deviceCodeList", m_deviceCode);
                // Sent for every source, including "13"; deviceCodeList holds just the one code as
                // a plain string.
                HttpMgr.SendPost(IModelDataHandle.NetData.CloudEyes.S_GatherStateInfo._ID, IModelDataHandle.NetData.CloudEyes.S_GatherStateInfo._URL, dicKJ, m_deviceCode);
            }
        }

        private void DeviceDetailWin_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // WPF's DragMove throws InvalidOperationException unless the left button is down, so
            // the window is dragged only on a left press.
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                this.DragMove();
            }
        }

        /// <summary>
        /// Copies all details as "label value" lines. Inserting at copyInfo.Length is the same as
        /// appending. Values come from the text blocks, so a field still waiting for its reply is
        /// copied as "获取中..." or as empty text.
        /// </summary>
        private void btnCopy_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                String copyInfo = "";
                copyInfo = copyInfo.Insert(0, "设备名称 ");
                copyInfo = copyInfo.Insert(copyInfo.Length, m_deviceName + "\n");
                copyInfo = copyInfo.Insert(copyInfo.Length, "设备码 ");
                copyInfo = copyInfo.Insert(copyInfo.Length, tbDeviceCode.Text + "\n");
                copyInfo = copyInfo.Insert(copyInfo.Length, "固件版本 ");
                copyInfo = copyInfo.Insert(copyInfo.Length, tbDeviceVerson.Text + "\n");
                copyInfo = copyInfo.Insert(copyInfo.Length, "SDK版本 ");
                copyInfo = copyInfo.Insert(copyInfo.Length, tbSDKVerson.Text + "\n");
                copyInfo = copyInfo.Insert(copyInfo.Length, "电量 ");
                copyInfo = copyInfo.Insert(copyInfo.Length, tbElectricalVoltage.Text + "\n");
                copyInfo = copyInfo.Insert(copyInfo.Length, "信号强度 ");
                copyInfo = copyInfo.Insert(copyInfo.Length, tbSignalStrength.Text + "\n");
                copyInfo = copyInfo.Insert(copyInfo.Length, "ICCID ");
                copyInfo = copyInfo.Insert(copyInfo.Length, tbICCID.Text + "\n");
                copyInfo = copyInfo.Insert(copyInfo.Length, "IMEI ");
                copyInfo = copyInfo.Insert(copyInfo.Length, tbIMEI.Text + "\n");

                // The path line is added only for tree types that requested a path, matching the
                // condition in the Loaded handler.
                if (m_treeType == "1" || m_treeType == "2" || m_treeType == "6")
                {
                    // Leaves the path out while it is still the placeholder, or after a failed or
                    // empty reply has cleared it to null.
                    if (tbDevicePath.Text != null && tbDevicePath.Text != "获取中..." && tbDevicePath.Text != "")
                    {
                        copyInfo = copyInfo.Insert(copyInfo.Length, "设备路径 ");
                        copyInfo = copyInfo.Insert(copyInfo.Length, tbDevicePath.Text);
                    }
                }

                // SetDataObject can throw, for example when another process holds the clipboard;
                // the catch logs the error, tells the user and re-enables the button so they can
                // try again.
                Clipboard.SetDataObject(copyInfo);
                btnCopy.Content = "已复制设备信息";
                // Disabled on success so that the "copied" label stays; only the catch path turns
                // the button back on.
                btnCopy.IsEnabled = false;
            }
            catch (Exception ex)
            {
                DrareTra.Helpers.LogHelper.WriteLog("clipboardError:" + ex.ToString(), DrareTra.Helpers.LogType.Error);
                MessageBox_Ext.Show("复制设备信息失败，请重试");
                btnCopy.Content = "复制设备信息";
                btnCopy.IsEnabled = true;
            }
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            // Only the Ability2 subscription is dropped here, under the same source condition it
            // was added with; the other callbacks unsubscribe themselves when their reply arrives.
            if (m_deviceSource != "13")
            {
                EventMgr.RemoveListener(IModelDataHandle.NetData.CloudEyes.S_GetDeviceAbility2._ID, OnDeviceAbility2);
            }
            this.Close();
        }

        private void Close_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Copies only the device code and uses its own button, so it does not affect the state of
        /// the full-copy button.
        /// </summary>
        private void btnCopy2_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                String copyInfo = "";
                copyInfo = copyInfo.Insert(copyInfo.Length, tbDeviceCode.Text);
                Clipboard.SetDataObject(copyInfo);
                btnCopy2.Content = "已复制";
                btnCopy2.IsEnabled = false;
            }
            catch (Exception ex)
            {
                DrareTra.Helpers.LogHelper.WriteLog("clipboardError:" + ex.ToString(), DrareTra.Helpers.LogType.Error);
                MessageBox_Ext.Show("复制设备码失败，请重试");
                btnCopy2.Content = "复制";
                btnCopy2.IsEnabled = true;
            }
        }
        #region NetCallBack
        /// <summary>
        /// Fills the firmware version from the Ability2 reply. A null pArg or a reply of another
        /// type returns before RemoveListener, so the listener stays subscribed until btnOK_Click
        /// removes it.
        /// </summary>
        private void OnDeviceAbility2(object pArg)
        {
            if (pArg == null)
            {
                return;
            }
            object[] objs = pArg as object[];
            IModelDataHandle.NetData.CloudEyes.S_GetDeviceAbility2 abilityReply = objs[0] as IModelDataHandle.NetData.CloudEyes.S_GetDeviceAbility2;
            if (abilityReply == null)
            {
                return;
            }
            // A nonzero code shows failure text and the server message, but it does not return;
            // the data check below still runs.
            if (abilityReply.code != 0)
            {
                AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("更新固件版本", () =>
                {

                    tbDeviceVerson.Text = "获取固件版本失败！";
                });
                NetDataCommon.ShowNetMsg(abilityReply);
            }
            // Runs whatever the code was. If there are entries, the firmware text becomes
            // fwerVersion from the first entry's deviceInfo; otherwise it becomes an empty string.
            if (abilityReply.data?.getDeviceAbility2 != null && abilityReply.data.getDeviceAbility2.Any())
            {
                AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("更新固件版本", () =>
                {
                    tbDeviceVerson.Text = abilityReply.data.getDeviceAbility2[0].deviceInfo.fwerVersion;
                });

            }
            else
            {
                AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("更新固件版本", () =>
                {
                    tbDeviceVerson.Text = "";
                });

            }
            // Unsubscribes after the first reply it handles, so later Ability2 replies from any
            // source are ignored.
            EventMgr.RemoveListener(IModelDataHandle.NetData.CloudEyes.S_GetDeviceAbility2._ID, OnDeviceAbility2);
        }


        /// <summary>
        /// 获取SDK版本
        /// </summary>
        /// <param name="pArg"></param>
        private void OnDeviceAbility(object pArg)
        {

            // Same shape as OnDeviceAbility2: pArg is an object[] whose first element is the
            // reply, and an early return keeps the listener subscribed.
            if (pArg == null)
            {
                return;
            }
            object[] objs = pArg as object[];
            IModelDataHandle.NetData.CloudEyes.S_GetDeviceAbility abilityReply = objs[0] as IModelDataHandle.NetData.CloudEyes.S_GetDeviceAbility;
            if (abilityReply == null)
            {
                return;
            }
            // The failure text and message are shown, and control falls through to the list check,
            // just as in OnDeviceAbility2.
            if (abilityReply.code != 0)
            {
                AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("更新固件版本", () =>
                {

                    tbSDKVerson.Text = "获取SDK版本失败!";
                });
                NetDataCommon.ShowNetMsg(abilityReply);
            }
            if (abilityReply.deviceList != null && abilityReply.deviceList.Count > 0)
            {
                // Each entry queues its own write to tbSDKVerson, so with several entries each
                // write replaces the one before it. Because a foreach variable is captured fresh
                // on each pass, every lambda sees its own entry.
                foreach (var item in abilityReply.deviceList)
                {
                    AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("更新固件版本", () =>
                    {
                        tbSDKVerson.Text = item.sdkVersion;
                    });
                }
            }
            else
            {
                AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("更新固件版本", () =>
                {
                    tbSDKVerson.Text = "";
                });

            }
            // Removed only after a reply of the right type, so the SDK listener is one-shot.
            EventMgr.RemoveListener(IModelDataHandle.NetData.CloudEyes.S_GetDeviceAbility._ID, OnDeviceAbility);
        }

        //获取路径
        private void OnDeviceFullPath(object pArg)
        {
            if (pArg == null)
            {
                return;
            }
            object[] objs = pArg as object[];
            IModelDataHandle.NetData.CloudEyes.S_GetDeviceFullPath fullPathReply = objs[0] as IModelDataHandle.NetData.CloudEyes.S_GetDeviceFullPath;
            // objs[1] carries the device code that was passed to SendGet. A reply for another
            // device returns before RemoveListener, so this window keeps waiting for its own
            // reply.
            String requestParam = objs[1] as String;
            if (requestParam != this.m_deviceCode)
            {
                return;
            }
            if (fullPathReply == null)
            {
                return;
            }
            // On a server error both the title and the value are collapsed, so the dialog shows no
            // path row at all.
            if (fullPathReply.code != 0)
            {
                NetDataCommon.ShowNetMsg(fullPathReply);
                AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("隐藏设备路径", () =>
                {

                    tbDevicePath.Visibility = Visibility.Collapsed;
                    tbDevicePathTitle.Visibility = Visibility.Collapsed;
                });
            }
             else if (fullPathReply.data?.Count > 0)
            {

                List<IModelDataHandle.ResponseModel.NetDataGroupInfo> pathGroups = new List<IModelDataHandle.ResponseModel.NetDataGroupInfo>();
                 string searchId = "";

                 // Limits the walk below to one step per group, so a cycle or a broken parent
                 // chain cannot loop forever.
                 int count = fullPathReply.data.Count;
                 // Finds the top of the chain as a pid that matches no id in the list; if several
                 // groups qualify, the last one wins. Example: for A(pid R), B(pid A) and C(pid
                 // B), only R is missing from the list, so searchId becomes R.
                 foreach (var groupInfo in fullPathReply.data)
                 {
                     if (fullPathReply.data.Find(t => { return t.id == groupInfo.pid; }) == null)
                     {
                         searchId = groupInfo.pid;
                     }
                 }

                 // Walks down from the top by finding the group whose pid is searchId. Continuing
                 // the example: R gives A, A gives B, B gives C, and the path becomes "A > B > C".
                 // Find takes the first match, so sibling groups after the first are skipped.
                 do
                 {

                     // If no top was found, searchId is still "" and the lookup matches only a
                     // group whose pid is empty.
                     IModelDataHandle.ResponseModel.NetDataGroupInfo childGroup = fullPathReply.data.Find(t => { return t.pid == searchId; });
                     if (childGroup != null)
                     {
                         searchId = childGroup.id;
                         pathGroups.Add(childGroup);
                     }
                     count--;

                 } while (count > 0);

                // An empty pathGroups joins to "", which the UI callback treats like a missing path and
                // hides both the title and the value.
                string devicePath = string.Join(" > ", pathGroups.Select(t => t.name));

                 AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("更新设备路径", () =>
                 {

                    if (devicePath != null && devicePath != "")
                    {
                         tbDevicePath.Visibility = Visibility.Visible;
                         tbDevicePathTitle.Visibility = Visibility.Visible;
                         tbDevicePath.Text = devicePath;
                    }
                    else
                    {
                         tbDevicePathTitle.Visibility = Visibility.Collapsed;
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
                    tbDevicePath.Visibility = Visibility.Collapsed;
                    tbDevicePath.Text = null;
                });

            }
            // Reached for every reply that matches this device, so the path listener is removed
            // once the device's own reply has been handled.
            EventMgr.RemoveListener(IModelDataHandle.NetData.CloudEyes.S_GetDeviceFullPath._ID, OnDeviceFullPath);
        }

        /// <summary>
        /// 获取设备电池电量
        /// </summary>
        /// <param name="pArg"></param>
        private void CallBackGetDeviceConfig(object pArg)
        {
            if (pArg == null)
            {
                return;
            }
            object[] objs = pArg as object[];
            // Same object[] shape as the other callbacks; the battery level comes from the first
            // getDeviceConfig2 entry.
            IModelDataHandle.NetData.CloudEyes.S_GetDeviceConfig2 deviceConfig = objs[0] as IModelDataHandle.NetData.CloudEyes.S_GetDeviceConfig2;
            if (deviceConfig == null)
            {
                return;
            }
            if (deviceConfig.code != 0)
            {
                // Unlike the Ability callbacks, this passes the whole pArg array to ShowNetMsg
                // rather than the reply object.
                NetDataCommon.ShowNetMsg(pArg);
            }
            else
            {
                try
                {
                    // A null data field or an empty list makes this index throw; the catch below
                    // logs the error, and the battery fields keep their current text.
                    if (deviceConfig.data.getDeviceConfig2[0].deviceInfo != null)
                    {
                        AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("隐藏设备路径", () =>
                        {
                            tbElectricalVoltage.Text = deviceConfig.data.getDeviceConfig2[0].deviceInfo.powerLevel + "%";
                            // Picks the battery icon by range: below 20 limited, below 40 low,
                            // below 80 mid, up to 100 full. Example: a powerLevel of 35 fails the
                            // check for below 20, passes the check for below 40, and shows
                            // ICON_lowpower.
                            if (Convert.ToInt32(deviceConfig.data.getDeviceConfig2[0].deviceInfo.powerLevel) < 20)
                            {
                                tbElectricalVoltageImg.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + "/LivePlay/ICON_limmitedpower.png", UriKind.RelativeOrAbsolute));
                            }
                            else if (Convert.ToInt32(deviceConfig.data.getDeviceConfig2[0].deviceInfo.powerLevel) < 40)
                            {
                                tbElectricalVoltageImg.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + "/LivePlay/ICON_lowpower.png", UriKind.RelativeOrAbsolute));
                            }
                            else if (Convert.ToInt32(deviceConfig.data.getDeviceConfig2[0].deviceInfo.powerLevel) < 80)
                            {
                                tbElectricalVoltageImg.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + "/LivePlay/ICON_midpower.png", UriKind.RelativeOrAbsolute));
                            }
                            else if (Convert.ToInt32(deviceConfig.data.getDeviceConfig2[0].deviceInfo.powerLevel) <= 100)
                            {
                                tbElectricalVoltageImg.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + "/LivePlay/ICON_fullpower.png", UriKind.RelativeOrAbsolute));
                            }

                        });
                    }
                }
                catch (Exception ex)
                {
                    DrareTra.Helpers.LogHelper.WriteLog("获取设备挂靠详情" + ex.Message, DrareTra.Helpers.LogType.Error);
                }
            }
            EventMgr.RemoveListener(IModelDataHandle.NetData.CloudEyes.S_GetDeviceConfig2._ID, CallBackGetDeviceConfig);
        }

        /// <summary>
        /// 获取设备信号、IMEI、ICCID
        /// </summary>
        /// <param name="pArg"></param>
        private void CallBackGetNetInfo(object pArg)
        {
            if (pArg == null)
            {
                return;
            }
            object[] objs = pArg as object[];
            // The reply is the first element of the object[] argument; null or a different type
            // returns early and keeps the listener.
            IModelDataHandle.NetData.CloudEyes.S_GetNetInfo netInfo = objs[0] as IModelDataHandle.NetData.CloudEyes.S_GetNetInfo;
            if (netInfo == null)
            {
                return;
            }
            if (netInfo.code != 0)
            {
                NetDataCommon.ShowNetMsg(pArg);
            }
            else
            {
                try
                {
                    // The UI work is queued at Background priority and then runs its body through
                    // Dispatcher.Invoke, so the text and icon changes happen on the window's
                    // dispatcher.
                    AsyncExecuteUIHelper.AsyncExecuteAppUIBeginInvoke("异步加载", () =>
                    {
                        if (netInfo.data.getNetInfo != null && netInfo.data.getNetInfo.Count > 0)
                        {
                            this.Dispatcher.Invoke(new Action(() =>
                            {
                                // Maps the signal value to a label and icon: 0 shows no signal,
                                // below 30 weak, below 70 medium, and anything else strong.
                                // Example: 45 fails the checks for 0 and below 30 and shows "中等".
                                // A negative value also lands on "弱".
                                if (netInfo.data.getNetInfo[0].signal == 0)      //黑点为1
                                {
                                        tbSignalStrength.Text = "无信号";
                                        tbSignalStrengthImg.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + "/LivePlay/CICON_1signalcolor.png", UriKind.RelativeOrAbsolute));
                                }
                                else if (netInfo.data.getNetInfo[0].signal < 30) //黑点为2
                                {
                                        tbSignalStrength.Text = "弱";
                                        tbSignalStrengthImg.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + "/LivePlay/CICON_2signalcolor.png", UriKind.RelativeOrAbsolute));
                                }
                                else if (netInfo.data.getNetInfo[0].signal < 70) //黑点为3
                                {
                                        tbSignalStrength.Text = "中等";
                                        tbSignalStrengthImg.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + "/LivePlay/CICON_3signalcolor.png", UriKind.RelativeOrAbsolute));
                                }
                                else  //黑点为4
                                {
                                        tbSignalStrength.Text = "强";
                                        tbSignalStrengthImg.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + "/LivePlay/CICON_fullsignalcolor.png", UriKind.RelativeOrAbsolute));
                                }

                                    // IMEI and ICCID come from the same first entry; simCard is
                                    // what the window shows as the ICCID.
                                    tbIMEI.Text = netInfo.data.getNetInfo[0].imei;
                                    tbICCID.Text = netInfo.data.getNetInfo[0].simCard;
                            }));
                        }
                    }, System.Windows.Threading.DispatcherPriority.Background);
                }
                catch (Exception ex)
                {
                    DrareTra.Helpers.LogHelper.WriteLog("获取设备挂靠详情" + ex.Message, DrareTra.Helpers.LogType.Error);
                }
            }
            EventMgr.RemoveListener(IModelDataHandle.NetData.CloudEyes.S_GetNetInfo._ID, CallBackGetNetInfo);
        }

        /// <summary>
        /// Builds a group path upward from a device's own point group. Here pArg is cast directly
        /// to the reply type, not unpacked from an object[] as in the other callbacks.
        /// </summary>
        private void OnSingleDeviceInfo(object pArg)
        {
            if (pArg == null)
            {
                return;
            }
            IModelDataHandle.NetData.AlroRen.S_GetSingleDeviceInfo_Pro deviceInfoReply = pArg as IModelDataHandle.NetData.AlroRen.S_GetSingleDeviceInfo_Pro;
            if (deviceInfoReply == null)
            {
                return;
            }
            if (deviceInfoReply.code != 0)
            {
                NetDataCommon.ShowNetMsg(pArg);
            }
            else
            {
                try
                {
                    if (deviceInfoReply.deviceInfo != null)
                    {
                        if (deviceInfoReply.deviceInfo.groupInfo != null)
                        {
                            if (deviceInfoReply.deviceInfo.groupInfo.Count > 0)
                            {
                                List<IModelDataHandle.ResponseModel.NetDataGroupInfo> pathGroups = new List<IModelDataHandle.ResponseModel.NetDataGroupInfo>();
                                IModelDataHandle.ResponseModel.NetDataGroupInfo lastNote = new IModelDataHandle.ResponseModel.NetDataGroupInfo();

                                // Takes the first group of type "2" as the lowest node. If there
                                // is none, lastNote stays a freshly constructed group, and the
                                // climb starts from that group's pid.
                                foreach (IModelDataHandle.ResponseModel.NetDataGroupInfo group in deviceInfoReply.deviceInfo.groupInfo)
                                {
                                    //点位
                                    if (group.type == "2")
                                    {
                                        lastNote = group;
                                        pathGroups.Insert(0, group);
                                        break;
                                    }
                                }
                                // Climbs one parent per pass and inserts each parent at the front,
                                // with at most one pass per group. Example: for P (type "2", pid
                                // B), B (pid A) and A (pid R), the list becomes [P], then [B, P],
                                // then [A, B, P]; R is not in the list, so the remaining passes
                                // add nothing.
                                for (int i = 0; i < deviceInfoReply.deviceInfo.groupInfo.Count; i++)
                                {
                                    IModelDataHandle.ResponseModel.NetDataGroupInfo group = deviceInfoReply.deviceInfo.groupInfo.Where(t => { return t.id == lastNote.pid; }).FirstOrDefault();
                                    if (group != null)
                                    {
                                        pathGroups.Insert(0, group);
                                        lastNote = group;
                                    }
                                }
                                // Joins the names top-down with " > ", the same separator
                                // OnDeviceFullPath uses.
                                string winGroupPath = string.Join(" > ", pathGroups.Select(t => t.name));

                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    DrareTra.Helpers.LogHelper.WriteLog("获取设备挂靠详情" + ex.Message, DrareTra.Helpers.LogType.Error);
                }
            }
            // Removes the listener whatever the reply code was, after a non-null reply of the
            // right type.
            EventMgr.RemoveListener(IModelDataHandle.NetData.AlroRen.S_GetSingleDeviceInfo_Pro._ID, OnSingleDeviceInfo);
        }
        #endregion
    }
}
