/*
 * Shows a work-bench profile card whose layout depends on the logged-in user's role type, and
 * opens related windows from its buttons. The constructor subscribes three callbacks to EventMgr
 * by response ID. On the first Loaded event, a business account (role type 2) sends HTTP requests
 * for its sub-accounts, its roles and three cascade lists. Each callback then writes one count
 * into the card through AsyncExecuteUIHelper. Role types 4 and all others only reveal their own
 * grid and send nothing.
 */
using IModelDataHandle;
using IModelDataHandle.NetData.CloudEyes.WorkBench;
using IModelDataHandle.RunData;
using System.Windows;
using System.Windows.Controls;
using System.Collections.Generic;
using CyveNo.ViewModels;
using System.Windows.Ink;
using System.Text.RegularExpressions;
using DrareTra;
using DrareTra.Net;
using DrareTra.Event;
using DrareTra.Helpers;
using CyveNo.Function;

namespace CyveNo.Views.WorkBenchs
{
    /// <summary>
    /// WorkBenchPersonInfoCtrl.xaml 的交互逻辑
    /// </summary>
    public partial class WorkBenchPersonInfoCtrl : UserControl
    {
        /// <summary>
        /// Set on the first Loaded event so a later one, which WPF raises whenever the control
        /// re-enters the visual tree, does not send the requests again.
        /// </summary>
        private bool isInit = false;

        /// <summary>
        /// 加载本视图时，启动监听事件
        /// </summary>
        public WorkBenchPersonInfoCtrl()
        {
            InitializeComponent();

            // Subscribing here, before Loaded sends anything, means the callbacks are in place
            // before any response can be raised.
            EventMgr.AddListener(S_GetSubAccountList._ID, CallBackGetSubAccountList);
            EventMgr.AddListener(S_GetSubAccountRoles._ID, CallBackGetSubAccountRoles);
            EventMgr.AddListener(S_GetCascadeList._ID, CallBackGetCascadeList);
        }

        /// <summary>
        /// 视图加载完成，初始化数据
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            if (isInit) { return; }
            isInit = true;

            // The middle four of eleven digits are masked, so 12345678901 shows as 123****8901; a
            // value that does not match the pattern is shown unchanged.
            tbMobliePhone.Text = tbMobliePhoneByChild.Text = tbMobliePhoneByNormal.Text = Regex.Replace(RunDataMgr.login.mobileName, "(\\d{3})\\d{4}(\\d{4})", "$1****$2");
            btnUserRole.Content = btnUserRoleByChild.Content = btnUserRoleByNormal.Content = LoginUserModel.role;
            if (LoginUserModel.roleType == 2)
            {//商家
                gdBusinessOwner.Visibility = Visibility.Visible;
                btnMyCascadeCode.Visibility = Visibility.Visible;
                btnPersonManager.Visibility = Visibility.Visible;
                Dictionary<string, string> dicParms;

                dicParms = new Dictionary<string, string>();
                dicParms.Add("phoneEncrypt", "1");
                // phoneEncrypt=1 is sent on this request only; just the count of the returned list
                // is used.
                HttpMgr.SendGet(S_GetSubAccountList._ID, S_GetSubAccountList._URL, dicParms);

                HttpMgr.SendGet(S_GetSubAccountRoles._ID, S_GetSubAccountRoles._URL, null);

                //当前状态，0待审核，1审核通过，2审核不通过，3已删除
                //获取待审核
                dicParms = new Dictionary<string, string>();
                // All three cascade requests share one response ID, so the last SendPost argument
                // ("0", "1" or "2", equal to the status) is the tag the callback uses to tell them
                // apart.
                dicParms.Add("type", "2");
                dicParms.Add("status", "0");
                HttpMgr.SendPost(S_GetCascadeList._ID, S_GetCascadeList._URL, dicParms, "0");
                //获取审核通过
                dicParms = new Dictionary<string, string>();
                dicParms.Add("type", "2");
                dicParms.Add("status", "1");
                HttpMgr.SendPost(S_GetCascadeList._ID, S_GetCascadeList._URL, dicParms, "1");
                //获取审核不通过
                dicParms = new Dictionary<string, string>();
                dicParms.Add("type", "2");
                dicParms.Add("status", "2");
                HttpMgr.SendPost(S_GetCascadeList._ID, S_GetCascadeList._URL, dicParms, "2");
            }
            else if (LoginUserModel.roleType == 4)
            {//子账户
                gdSubAcconut.Visibility = Visibility.Visible;
            }
            else
            {//普通用户
                gdOrdinaryUser.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// 获取子账号列表
        /// </summary>
        /// <param name="pArg"></param>
        private void CallBackGetSubAccountList(object pArg)
        {
            if (pArg == null) { return; }
            S_GetSubAccountList response = pArg as S_GetSubAccountList;
            // A nonzero code shows the server message and leaves the count unchanged.
            if (response.code != 0)
            {
                NetDataCommon.ShowNetMsg(response);
                return;
            }
            // The update is queued through the helper rather than set directly, in case the
            // callback runs off the thread that owns the TextBlock.
            AsyncExecuteUIHelper.AsyncExecuteAppUIBeginInvoke("展示子账号数量", () =>
            {
                // The shown number is the length of the returned list.
                tbChildUserCount.Text = response.data.Count.ToString() ?? "";
            });
        }

        /// <summary>
        /// 获取人员角色信息
        /// </summary>
        /// <param name="pArg"></param>
        private void CallBackGetSubAccountRoles(object pArg)
        {
            if (pArg == null) { return; }
            S_GetSubAccountRoles response = pArg as S_GetSubAccountRoles;
            if (response.code != 0)
            {
                NetDataCommon.ShowNetMsg(response);
                return;
            }
            AsyncExecuteUIHelper.AsyncExecuteAppUIBeginInvoke("展示人员角色数量", () =>
            {
                tbUserRoleCount.Text = response.data.Count.ToString() ?? "";
            });
        }

        /// <summary>
        /// 获取级联列表
        /// </summary>
        /// <param name="pArg"></param>
        private void CallBackGetCascadeList(object pArg)
        {
            if (pArg == null) { return; }
            object[] args = pArg as object[];
            // The argument is expected to be an object array: the response first, then the tag
            // from the request.
            S_GetCascadeList response = args[0] as S_GetCascadeList;
            string tag = args[1].ToString();
            // Unlike the other two callbacks, a nonzero code here is dropped without a message.
            if(response.code == 0)
            {
                // The tag picks the TextBlock: "0" pending, "1" approved, "2" rejected; any other
                // tag is ignored.
                switch(tag)
                {
                    case "0":
                        AsyncExecuteUIHelper.AsyncExecuteAppUIBeginInvoke("获取级联待审核数据展示", () =>
                        {
                            // total is the count reported by the server, not the length of a
                            // returned list.
                            tbToBeReview.Text = response.total.ToString();
                        });
                        break;
                    case "1":
                        AsyncExecuteUIHelper.AsyncExecuteAppUIBeginInvoke("获取级联审核通过数据展示", () =>
                        {
                            tbPassCount.Text = response.total.ToString();
                        });
                        break;
                    case "2":
                        AsyncExecuteUIHelper.AsyncExecuteAppUIBeginInvoke("获取级联审核不通过数据展示", () =>
                        {
                            tbFailCount.Text = response.total.ToString();
                        });
                        break;
                }
            }
        }

        private void btnMyCascadeCode_Click(object sender, RoutedEventArgs e)
        {
            // Each button logs an action code and label before opening anything.
            TalleViaLogHelper.AddTalleViaLogByAction("0102", "工作台_我的级联码");
            var cascadeCodeWindow = new CascadeCodeWindow();
            cascadeCodeWindow.ShowDialog();
        }

        private void btnPersonManager_Click(object sender, RoutedEventArgs e)
        {
            TalleViaLogHelper.AddTalleViaLogByAction("0103", "工作台_级联管理");
            // At most one management window is kept; a later click brings the existing one forward
            // instead of creating another.
            var openWindow = AppWindowApiHelper.GetCurrentWindow("ManagementCenterWeb");
            if (openWindow == null)
            {
                // The "cascade" argument is passed to the management view on creation.
                var webCtrl = new ManagementCenterWeb("cascade");
                var appWindow = new WorkBenchAppWindow("管理中心", 1230)
                {
                    contentControl = { Children = { webCtrl } }
                    ,
                    Tag = "ManagementCenterWeb"
                };
                // The new window gets the Tag passed to GetCurrentWindow above and is brought to
                // the foreground without ShowDialog.
                AppWindowApiHelper.SetWindowToForegroundWithAttachThreadInput(appWindow);
            }
            else
            {
                AppWindowApiHelper.SetWindowToForegroundWithAttachThreadInput(openWindow);
            }
        }

        private void btnVirtualExperience_Click(object sender, RoutedEventArgs e)
        {
            TalleViaLogHelper.AddTalleViaLogByAction("0102", "工作台_虚拟体验");
            // The page address is built from NetDataBase._BaseURLs, so it follows whichever base
            // URL is configured.
            var webCtrl = new WorkBenchNormalWeb($"{NetDataBase._BaseURLs}/eh5/virtually-web/#/virtuals");
            var showWindow = new WorkBenchAppWindow("虚拟体验", 1230)
            {
                contentControl = { Children = { webCtrl } }
            };
            // Unlike the management window, this one is created anew on every click and shown
            // modally.
            showWindow.ShowDialog();
        }

        private void btnUserRole_Click(object sender, RoutedEventArgs e)
        {
            TalleViaLogHelper.AddTalleViaLogByAction("0101", "工作台_角色选择");
            // Role selection is handed to the main window's own button handler, called with null
            // sender and arguments.
            RalleRel showWindow = Application.Current.MainWindow as RalleRel;
            // Does nothing if the main window is not a RalleRel.
            showWindow?.Button_Click(null,null);
        }
    }
}
