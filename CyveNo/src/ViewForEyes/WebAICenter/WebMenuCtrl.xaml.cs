/*
 * A user control that switches between a menu panel and a content panel of embedded pages in
 * response to EventMgr notifications. It also opens a GrantMenuWindow dialog when a menu tile is
 * clicked. The notification argument "主菜单" means show the menu. Any other string names a page,
 * which CheckBindChildControl shows, creating an AppCenterWeb tagged with that name on first use.
 * Loading the tile area requests the app list from SaveMenuListData. The listeners registered in
 * the constructor are removed when the window-closing event fires.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DrareTra.Event;
using CyveNo.Event;
using CyveNo.ViewForEyes.VM;
using CyveNo.ViewModels;
using CyveNo.Views;
using CyveNo.SaveData;

namespace CyveNo.ViewForEyes.WebAICenter
{
    /// <summary>
    /// WebMenuCtrl.xaml 的交互逻辑
    /// </summary>
    public partial class WebMenuCtrl : UserControl
    {
        public WebMenuCtrl()
        {
            InitializeComponent();
            EventMgr.AddListener(EventId.NotifyBackToMenu, new EventCallBack(CallBackNotifyBackToMenu));
            EventMgr.AddListener(EventId.NotifyBackToAppMenu, new EventCallBack(CallBackNotifyBackToAppMenu));
            EventMgr.AddListener(EventId.WindowCloing, new EventCallBack(this.WindowCloing));
        }

        /// <summary>
        /// A null argument is ignored. Otherwise pArg.ToString() selects either the menu or a named
        /// page.
        /// </summary>
        private void CallBackNotifyBackToAppMenu(object pArg)
        {
            if (pArg == null)
            {
                return;
            }

            this.Dispatcher.Invoke(() =>
            {
                // Already showing the menu and asked for the menu: nothing changes.
                if (this.menuControl.Visibility == Visibility.Visible
                    && pArg.ToString() == "主菜单")
                {
                    return;
                }
                else if (pArg.ToString() == "主菜单")
                {
                    // The content panel is also disabled while hidden, so its pages cannot take
                    // input behind the menu.
                    this.contentControl.IsEnabled = false;
                    this.contentControl.Visibility = Visibility.Hidden;
                    this.menuControl.Visibility = Visibility.Visible;
                }
                else
                {
                    this.contentControl.IsEnabled = true;
                    this.contentControl.Visibility = Visibility.Visible;
                    this.menuControl.Visibility = Visibility.Hidden;
                    // Runs after the panel becomes visible, so the selected page is shown inside
                    // an already visible container.
                    this.CheckBindChildControl(pArg.ToString());
                }
            });
        }

        private void WindowCloing(object obj)
        {
            EventMgr.RemoveListener(EventId.NotifyBackToMenu, new EventCallBack(CallBackNotifyBackToMenu));
            EventMgr.RemoveListener(EventId.NotifyBackToAppMenu, new EventCallBack(CallBackNotifyBackToAppMenu));
            EventMgr.RemoveListener(EventId.WindowCloing, new EventCallBack(this.WindowCloing));
        }

        /// <summary>
        /// Toggles only the menu panel. The content panel's visibility and enabled state are left
        /// as they are.
        /// </summary>
        private void CallBackNotifyBackToMenu(object pArg)
        {
            if (pArg == null)
            {
                return;
            }

            this.Dispatcher.Invoke(() =>
            {
                if (this.menuControl.Visibility == Visibility.Visible
                    && pArg.ToString() == "主菜单")
                {
                    return;
                }
                else if (pArg.ToString() == "主菜单")
                {
                    this.menuControl.Visibility = Visibility.Visible;
                }
                else
                {
                    this.menuControl.Visibility = Visibility.Hidden;
                }
            });
        }

        /// <summary>
        /// Shows every child whose Tag string equals ctName and collapses all others, treating a
        /// null Tag as an empty string. For example, with children tagged "A" and "B" and ctName
        /// "C", both are collapsed and a new page tagged "C" is added. A later call with "C" reuses
        /// that page.
        /// </summary>
        private void CheckBindChildControl(string ctName)
        {
            var isExist = false;
            foreach (var item in this.contentControl.Children)
            {
                if ((((item as UserControl).Tag?.ToString()) ?? "") == ctName)
                {
                    isExist = true;
                    (item as UserControl).Visibility = Visibility.Visible;
                }
                else
                {
                    (item as UserControl).Visibility = Visibility.Collapsed;
                }
            }
            if (!isExist)
            {
                var appweb = new AppCenterWeb("");
                appweb.Tag = ctName;
                // The new page is added without setting its Visibility, so it stays visible
                // alongside the collapsed children.
                this.contentControl.Children.Add(appweb);
            }
        }

        private void MenuBorder_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // The Border's DataContext is the bound MenuDetailModel item. Any other context yields
            // null and triggers the message box below.
            var menu = (sender as Border).DataContext as MenuDetailModel;
            if (menu != null)
            {
                // Skips placeholders such as the "敬请期待" tile, which WebMenuVM creates with an
                // empty menuId.
                if (String.IsNullOrWhiteSpace(menu.menuId))
                {
                    return;
                }

                GrantMenuWindow window = new GrantMenuWindow(menu);
                // ShowDialog blocks this handler until the dialog closes.
                window.ShowDialog();
            }
            else
            {
                MessageBox_Ext.Show( "菜单内容为空，无法访问！");
                return;
            }
        }

        /// <summary>
        /// Each time the tile area loads, it asks SaveMenuListData for the app list;
        /// WebMenuVM.InitAppLoad builds the tiles from that data.
        /// </summary>
        private void moreMenuCtl_Loaded(object sender, RoutedEventArgs e)
        {
            //绑定
            SaveMenuListData.GetInstance().getAppList();
        }
    }
}
