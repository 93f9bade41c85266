/*
 * WebMenuCtrl switches between a menu panel and a content panel of AppCenterWeb children in
 * response to events. Loading the control asks SaveMenuListData for the app list. A
 * back-to-app-menu event with the main-menu value shows the menu, and any other value shows the
 * content panel and selects or creates the child whose Tag equals that value. Clicking a menu
 * entry logs usage for some names and opens GrantMenuWindow as a modal dialog. Listeners are
 * removed when the window closes.
 */
using Newtonsoft.Json;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DrareTra.Event;
using DrareTra.Helpers;
using CyveNo.Event;
using CyveNo.SaveData;
using CyveNo.ViewForEyes.VM;
using CyveNo.ViewModels;
using CyveNo.Views;

namespace CyveNo.ViewForEyes.WebAICenter
{
    /// <summary>
    /// Interaction logic for WebMenuCtrl.xaml
    /// </summary>
    public partial class WebMenuCtrl : UserControl
    {
        public WebMenuCtrl()
        {
            this.InitializeComponent();
            // Both navigation events pass a string that is either the main-menu value or a child
            // key.
            EventMgr.AddListener(EventId.NotifyBackToMenu, new EventCallBack(CallBackNotifyBackToMenu));
            EventMgr.AddListener(EventId.NotifyBackToAppMenu, new EventCallBack(CallBackNotifyBackToAppMenu));
            EventMgr.AddListener(EventId.WindowCloing, new EventCallBack(WindowCloing));
        }

        private void moreMenuCtl_Loaded(object sender, RoutedEventArgs e)
        {
            // Runs each time the control raises Loaded, so each load requests the app list again.
            SaveMenuListData.GetInstance().getAppList();
        }


        private void WindowCloing(object obj)
        {
            // These removals mirror the three subscriptions made in the constructor.
            EventMgr.RemoveListener(EventId.NotifyBackToMenu, new EventCallBack(CallBackNotifyBackToMenu));
            EventMgr.RemoveListener(EventId.NotifyBackToAppMenu, new EventCallBack(CallBackNotifyBackToAppMenu));
            EventMgr.RemoveListener(EventId.WindowCloing, new EventCallBack(WindowCloing));
        }
        private void CallBackNotifyBackToAppMenu(object obj)
        {
            // A null argument is ignored before any dispatching.
            if (obj == null) { return; }
            Dispatcher.Invoke(new Action(() =>
            {
                // If the menu is already visible, the main-menu value needs no change.
                if (menuControl.Visibility == Visibility.Visible && obj.ToString() == "主菜单")
                    return;
                if (obj.ToString() == "主菜单")
                {
                    // The content panel is hidden and disabled rather than cleared, so its
                    // children stay loaded but take no input.
                    contentControl.IsEnabled = false;
                    contentControl.Visibility = Visibility.Hidden;
                    menuControl.Visibility = Visibility.Visible;
                }
                else
                {
                    contentControl.IsEnabled = true;
                    contentControl.Visibility = Visibility.Visible;
                    menuControl.Visibility = Visibility.Hidden;
                    // The event value is also the Tag key used to find or create the child page.
                    CheckBindChildControl(obj.ToString());
                }
            }));

        }
        /// <summary>
        /// 处理更多窗口的返回菜单
        /// </summary>
        /// <param name="obj"></param>
        private void CallBackNotifyBackToMenu(object obj)
        {
            if (obj == null) { return; }
            Dispatcher.Invoke(new Action(() =>
            {
                // Unlike the app-menu handler, this one changes only the menu panel and never
                // touches the content panel.
                if (menuControl.Visibility == Visibility.Visible && obj.ToString() == "主菜单")
                    return;
                if (obj.ToString() == "主菜单")
                    menuControl.Visibility = Visibility.Visible;
                else
                    menuControl.Visibility = Visibility.Hidden;
            }));

        }

        private void CheckBindChildControl(string ctName)
        {
            bool isExisted = false;
            // Each child is treated as a UserControl and compared by Tag, with a null Tag read as
            // empty. For example, with Tags "A" and "B" and ctName "B", A is collapsed, B is shown
            // and nothing is added.
            foreach (var ctrl in contentControl.Children)
            {
                if (((ctrl as UserControl).Tag?.ToString() ?? "") == ctName)
                {
                    isExisted = true;
                    (ctrl as UserControl).Visibility = Visibility.Visible;
                }
                else
                {
                    (ctrl as UserControl).Visibility = Visibility.Collapsed;
                }
            }
            // A new child is created only when no Tag matched, so later requests for the same key
            // reuse it.
            if (!isExisted)
            {
                AppCenterWeb ctl = new AppCenterWeb();
                ctl.Tag = ctName;
                contentControl.Children.Add(ctl);
            }
        }

        private void MenuBorder_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // The Border's DataContext is the bound MenuDetailModel item.
            var menuDetail = (sender as Border).DataContext as MenuDetailModel;
            if (menuDetail != null)
            {
                // The placeholder entry has an empty menuId, so clicking it does nothing.
                if (string.IsNullOrWhiteSpace(menuDetail.menuId)) //如果没有配置菜单，无任何菜单ID，直接过去。
                    return;
                // Only these five names write a usage log before the window opens; any other name
                // goes straight to the window.
                switch (menuDetail.menuName)
                {
                    case "平安慧眼":
                        TalleViaLogHelper.AddTalleViaLog(null, "160000", "", "pc_applicationCenter_pahy");
                        break;
                    case "智慧商企":
                        TalleViaLogHelper.AddTalleViaLog(null, "160000", "", "pc_applicationCenter_zhsq");
                        break;
                    case "明厨亮灶":
                        TalleViaLogHelper.AddTalleViaLog(null, "160000", "", "pc_applicationCenter_mclz");
                        break;
                    case "天翼应急":
                        TalleViaLogHelper.AddTalleViaLog(null, "160000", "", "pc_applicationCenter_tyyj");
                        break;
                    case "视图库":
                        TalleViaLogHelper.AddTalleViaLog(null, "160000", "", "pc_applicationCenter_1400stk");
                        break;
                    default:
                        break;
                }
                var winC = new ViewForEyes.WebAICenter.GrantMenuWindow(menuDetail);
                // ShowDialog blocks here until the grant window is closed.
                winC.ShowDialog();
            }
            else
            {
                // Reached when the clicked Border has no MenuDetailModel as its DataContext.
                MessageBox_Ext.Show("菜单内容为空，无法访问！");
            }
        }
    }
}
