/*
 * Main application window, created once through a lazily built singleton, which keeps the tab
 * control and the view model's navigation page in step in both directions. When the user picks a
 * tab, the selection handler pushes the index to CommonBase.SelectMainTab. When code changes
 * CommonBase.SelectedTab, the property-change handler moves the tab control to match. The
 * _isSelectingTab flag stops each direction from re-triggering the other. Role switching saves the
 * current login and role to an ini file, then restarts the process.
 */
using IModelDataHandle.RunData;
using DrareTra;
using DrareTra.Helpers;
using DrareTra.Net;
using CyveNo.Models;
using CyveNo.Views;
using CyveNo.Views.MultiRole;
using CyveNo.VM;
using CyveNo.ViewModels;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace CyveNo
{
    public partial class RalleRel : Window
    {
        /// <summary>
        /// Lazy&lt;T&gt; defaults to thread-safe creation, so the window is constructed at most
        /// once, on the first read of Instance.
        /// </summary>
        private static readonly Lazy<RalleRel> LazyInstance = new Lazy<RalleRel>(() => new RalleRel());
        internal static RalleRel Instance => LazyInstance.Value;

        private RalleRel()
        {
            InitializeComponent();
            // Registers this window as the application's main window as soon as the singleton is
            // built.
            Application.Current.MainWindow = this;
            (DataContext as MainWindowVM).CommonBase.PropertyChanged += CommonBase_PropertyChanged;
            var attributes = System.Reflection.Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(System.Reflection.AssemblyTitleAttribute), false);
            if (attributes?.Length > 0)
            {
                System.Reflection.AssemblyTitleAttribute attribute = (System.Reflection.AssemblyTitleAttribute)attributes[0];
                // An empty assembly title leaves the title set in XAML unchanged.
                if (attribute.Title != "")
                {
                    Title = attribute.Title;
                }
            }
        }

        #region 固定处理代码

        private void Window_SourceInitialized(object sender, EventArgs ea) { }

        #endregion

        #region 系统、工作台等界面菜单事件

        public void Button_Click(object sender, RoutedEventArgs e)
        {
            TalleViaLogHelper.AddTalleViaLogByAction("0601", "用户入口_切换角色");
            // Only an account whose havMultiRoles equals 1 may open the role dialog; any other
            // value shows a notice and stops.
            if (LoginUserModel.havMultiRoles != 1)
            {
                MessageBox_Ext.Show("当前账号暂无更多用户角色权限");
                return;
            }
            // ReLogin is handed to the dialog as a delegate, so the restart sequence below belongs
            // to this window.
            MultiRoleWindow win = new MultiRoleWindow(ReLogin, true) { IsShowTip = true, ShowInTaskbar = true };
            win.ShowDialog();
        }

        public void ReLogin()
        {
            //记录 是否重新登录 如果是则为true
            IniHelper helper = new IniHelper(AppDomain.CurrentDomain.BaseDirectory + "LoginInfo.ini");
            // The flag, the login data and the role id are all written before the restart, so they
            // are on disk before the new instance starts.
            helper.IniWriteValue("ReLogic", "IsReLogic", "1");
            var data = JsonHelper.JsonSerializerByObj(RunDataMgr.login);
            helper.IniWriteValue("LoginInfo", "user", XXTeaHelper.Encrypt(data, TalleViaCommon.appMacId));
            helper.IniWriteValue("RoleId", "roleId", NetConfig.roleId);
            // Restart launches a new process instance, and Close then shuts this window.
            System.Windows.Forms.Application.Restart();
            Close();
        }

        private void TextBlock_MouseDown(object sender, MouseButtonEventArgs e)
        {
            var data = DataContext as MainWindowVM;
            data.CasCodeCopy(null);
        }

        #endregion

        #region 工作台菜单事件
        private void TabHeaderPreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            var selectedIndex = MyTabControl.SelectedIndex;
            //工作台
            if (selectedIndex == 0)
            {
                TalleViaLogHelper.AddTalleViaLogByAction("01", "工作台");
            }
            else if (1 == selectedIndex)
            {//实时监控
                TalleViaLogHelper.AddTalleViaLogByAction("02", "实时视频");
            }
            else if (2 == selectedIndex)
            {//云回看
                TalleViaLogHelper.AddTalleViaLogByAction("03", "云回看");
            }
            else if (3 == selectedIndex)
            {//电子地图
                TalleViaLogHelper.AddTalleViaLogByAction("04", "电子地图");
            }
            else if (4 == selectedIndex)
            {//消息中心
                TalleViaLogHelper.AddTalleViaLogByAction("05", "消息中心");
            }
        }
        #endregion

        #region 设置菜单事件
        private void PopupBtn_Click(object sender, RoutedEventArgs e)
        {
            TalleViaLogHelper.AddTalleViaLogByAction("06", "用户入口");
        }

        private void PopupBtnSetting_Click(object sender, RoutedEventArgs e)
        {
            TalleViaLogHelper.AddTalleViaLogByAction("08", "更多");
        }
        #endregion

        private void RalleRel_Loaded(object sender, RoutedEventArgs e)
        {
            ExceptionCollector.Instance.OpenHang();
        }

        private void MyTabControl_OnKeyDown(object sender, KeyEventArgs e)
        {
            // Arrow keys are marked handled so they cannot move the TabControl's selection.
            if (e.Key == Key.Left || e.Key == Key.Right || e.Key == Key.Up || e.Key == Key.Down)
            {
                e.Handled = true;
            }
        }

        private void MyTabControlSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The TV wall view is built only the first time its tab is selected, then reused.
            if (tvWallTabItem.IsSelected && tvWallTabItem.Content == null)
            {
                tvWallTabItem.Content = new DecodingOnWallCtr();
            }
            // 选中的页签即导航页(CommonBase.SelectedTab)；电视墙页签是实时视频下的电视墙页面
            if (e.OriginalSource == MyTabControl)
            {
                // Guards the SelectMainTab call so the SelectedTab change it causes is ignored by
                // CommonBase_PropertyChanged. SelectionChanged also bubbles from nested selectors,
                // so only the tab control's own events reach here.
                _isSelectingTab = true;
                (DataContext as MainWindowVM)?.CommonBase.SelectMainTab(MyTabControl.SelectedIndex, tvWallTabItem.IsSelected);
                _isSelectingTab = false;
            }
        }

        private bool _isSelectingTab = false;

        /// <summary>
        /// 代码切换导航页(SelectedTab)时选中对应的页签，排在电视墙页签之前的页签序号即导航页
        /// </summary>
        private void CommonBase_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            var commonBase = sender as CommonBase;
            // Only indexes before the TV wall tab are synced. For example, if that tab sits at
            // index 5, SelectedTab values 0–4 move the selection and 5 or more are ignored.
            if (!_isSelectingTab && e.PropertyName == "SelectedTab" && commonBase.SelectedTab < MyTabControl.Items.IndexOf(tvWallTabItem))
            {
                MyTabControl.SelectedIndex = commonBase.SelectedTab;
            }
        }
    }
}
