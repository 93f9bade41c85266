/*
 * Shows the signed-in user's masked phone number and role and, for roleType 2, fetches and
 * displays sub-account, role and video-cascade review counts. The constructor subscribes three
 * callbacks to EventMgr by response ID, and UserControl_Loaded then sends the HTTP requests whose
 * responses arrive through those callbacks. Each callback checks the response code and passes its
 * text update to AsyncExecuteUIHelper at Background priority. The three cascade requests share one
 * response ID, so each carries a status tag that CallBackGetCascadeList switches on to pick its
 * text block.
 */
using IModelDataHandle;
using IModelDataHandle.NetData.CloudEyes.WorkBench;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using DrareTra;
using DrareTra.Event;
using DrareTra.Net;
using CyveNo.ViewModels;

namespace CyveNo.Views.WorkBenchs
{
    public partial class WorkBenchPersonInfoCtrl : UserControl
    {
        /// <summary>
        /// Set on the first Loaded and never cleared in this class, so the requests go out once per
        /// control instance even if WPF raises Loaded again when the control re-enters the visual
        /// tree.
        /// </summary>
        private bool isInit = false;

        public WorkBenchPersonInfoCtrl()
        {
            InitializeComponent();

            EventMgr.AddListener(S_GetSubAccountList._ID, CallBackGetSubAccountList);
            EventMgr.AddListener(S_GetSubAccountRoles._ID, CallBackGetSubAccountRoles);
            EventMgr.AddListener(S_GetCascadeList._ID, CallBackGetCascadeList);
        }

        /// <summary>
        /// 界面加载完成
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            if (this.isInit)
            {
                return;
            }

            this.isInit = true;

            // Masks the middle four digits of each 11-digit run, so 12345678901 becomes
            // 123****8901, and a string with no 11 consecutive digits is shown unchanged. The same
            // text goes to the phone blocks of all three role layouts.
            this.tbMobliePhoneByChild.Text = this.tbMobliePhoneByNormal.Text = this.tbMobliePhone.Text = Regex.Replace(IModelDataHandle.RunData.RunDataMgr.login.mobileName, "(\\d{3})\\d{4}(\\d{4})", "$1****$2");
            this.btnUserRole.Content = this.btnUserRoleByChild.Content = this.btnUserRoleByNormal.Content = LoginUserModel.role;

            // roleType 2 is the only branch that sends requests. For roleType 4 and every other
            // value, this method only reveals that role's own grid.
            if (LoginUserModel.roleType == 2)
            {
                this.gdBusinessOwner.Visibility = Visibility.Visible;
                this.btnMyCascadeCode.Visibility = Visibility.Visible;
                this.btnPersonManager.Visibility = Visibility.Visible;

                //请求展示子账号数量
                HttpMgr.SendGet(S_GetSubAccountList._ID, S_GetSubAccountList._URL, null);
                //请求展示角色数量
                HttpMgr.SendGet(S_GetSubAccountRoles._ID, S_GetSubAccountRoles._URL, null);

                //视频级联-待审核数量
                Dictionary<string, string> dicParam = new Dictionary<string, string>();
                dicParam.Add("type", "2");
                dicParam.Add("status", "0");
                // CallBackGetCascadeList reads this string back from objArr[1]. "0", "1" and "2"
                // match the status sent, so the pending, approved and rejected totals land in
                // tbToBeReview, tbPassCount and tbFailCount.
                HttpMgr.SendPost(S_GetCascadeList._ID, S_GetCascadeList._URL, dicParam, new object[] { "0" });

                //视频级联-审批通过
                dicParam = new Dictionary<string, string>();
                dicParam.Add("type", "2");
                dicParam.Add("status", "1");
                HttpMgr.SendPost(S_GetCascadeList._ID, S_GetCascadeList._URL, dicParam, new object[] { "1" });

                //视频级联-不通过
                dicParam = new Dictionary<string, string>();
                dicParam.Add("type", "2");
                dicParam.Add("status", "2");
                HttpMgr.SendPost(S_GetCascadeList._ID, S_GetCascadeList._URL, dicParam, new object[] { "2" });
            }
            else if (LoginUserModel.roleType == 4)
            {
                this.gdSubAcconut.Visibility = Visibility.Visible;
            }
            else
            {
                this.gdOrdinaryUser.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// 解析本账号子账号数量
        /// </summary>
        /// <param name="pArg"></param>
        private void CallBackGetSubAccountList(object pArg)
        {
            // A null argument is ignored. A non-zero code shows the server message through
            // NetDataCommon and leaves tbChildUserCount unchanged.
            if (pArg == null) return;

            S_GetSubAccountList sGetSubAccountList = pArg as S_GetSubAccountList;
            if (sGetSubAccountList.code != 0)
            {
                NetDataCommon.ShowNetMsg(sGetSubAccountList);
                return;
            }

            //展示子账号数量
            AsyncExecuteUIHelper.AsyncExecuteAppUIBeginInvoke("展示子账号数量", () =>
            {
                // The number of entries in data is shown, so three returned sub-accounts display
                // "3".
                this.tbChildUserCount.Text = $"{sGetSubAccountList.data.Count}" ?? "";
            }, System.Windows.Threading.DispatcherPriority.Background);
        }

        /// <summary>
        /// 解析角色数量
        /// </summary>
        /// <param name="pArg"></param>
        private void CallBackGetSubAccountRoles(object pArg)
        {
            // Follows the same pattern as CallBackGetSubAccountList: null is ignored, a non-zero
            // code shows the message, and otherwise data.Count goes to tbUserRoleCount.
            if (pArg == null) return;

            S_GetSubAccountRoles sGetSubAccountRoles = pArg as S_GetSubAccountRoles;
            if (sGetSubAccountRoles.code != 0)
            {
                NetDataCommon.ShowNetMsg(sGetSubAccountRoles);
                return;
            }

            //展示人员角色数量
            AsyncExecuteUIHelper.AsyncExecuteAppUIBeginInvoke("展示人员角色数量", () =>
            {
                this.tbUserRoleCount.Text = $"{sGetSubAccountRoles.data.Count}" ?? "";
            }, System.Windows.Threading.DispatcherPriority.Background);
        }

        /// <summary>
        /// Expects an object array holding the response first and the tag second. A non-zero code
        /// is dropped without any message, and a tag other than "0", "1" or "2" matches no case and
        /// changes nothing.
        /// </summary>
        private void CallBackGetCascadeList(object pArg)
        {
            if (pArg == null) return;

            object[] objArr = pArg as object[];
            S_GetCascadeList sGetCascadeList = objArr[0] as S_GetCascadeList;
            string clearType = objArr[1].ToString();

            if (sGetCascadeList.code == 0)
            {
                switch (clearType)
                {
                    case "0":
                        //获取级联设备数
                        AsyncExecuteUIHelper.AsyncExecuteAppUIBeginInvoke("获取级联待审核数据展示", () =>
                        {
                            this.tbToBeReview.Text = sGetCascadeList.total.ToString();
                        }, System.Windows.Threading.DispatcherPriority.Background);
                        break;
                    case "1":
                        //获取级联设备数
                        AsyncExecuteUIHelper.AsyncExecuteAppUIBeginInvoke("获取级联审核通过数据展示", () =>
                        {
                            this.tbPassCount.Text = sGetCascadeList.total.ToString();
                        }, System.Windows.Threading.DispatcherPriority.Background);
                        break;
                    case "2":
                        //获取级联设备数
                        AsyncExecuteUIHelper.AsyncExecuteAppUIBeginInvoke("获取级联审核不通过数据展示", () =>
                        {
                            this.tbFailCount.Text = sGetCascadeList.total.ToString();
                        }, System.Windows.Threading.DispatcherPriority.Background);
                        break;
                }
            }
        }

        private void btnMyCascadeCode_Click(object sender, RoutedEventArgs e)
        {
            CascadeCodeWindow wd = new CascadeCodeWindow();
            wd.ShowDialog();
        }

        private void btnPersonManager_Click(object sender, RoutedEventArgs e)
        {
            // Opens the management-centre page with the "cascade" argument in a modal
            // WorkBenchAppWindow. ShowDialog holds this handler until that window closes.
            ManagementCenterWeb controlWeb = new ManagementCenterWeb("cascade");
            WorkBenchAppWindow window = new WorkBenchAppWindow("管理中心", 1230);
            window.contentControl.Children.Add(controlWeb);
            window.ShowDialog();
        }

        private void btnVirtualExperience_Click(object sender, RoutedEventArgs e)
        {
            WorkBenchNormalWeb ctrl = new WorkBenchNormalWeb($"{NetDataBase._BaseURLs}/eh5/virtually-web/#/virtuals");
            WorkBenchAppWindow window = new WorkBenchAppWindow("虚拟体验", 1230);
            window.contentControl.Children.Add(ctrl);
            window.ShowDialog();
        }

        private void btnUserRole_Click(object sender, RoutedEventArgs e)
        {
            // Forwards to the main window's Button_Click with null arguments. If the main window
            // is not a RalleRel, the click does nothing.
            RalleRel mainWd = Application.Current.MainWindow as RalleRel;
            if(mainWd != null)
            {
                mainWd.Button_Click(null, null);
            }
        }
    }
}
