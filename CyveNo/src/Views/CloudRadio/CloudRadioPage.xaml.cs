/*
 * Code-behind for the cloud radio page. It binds a CloudRadioVM as DataContext, attaches context
 * menus to the media and real-time broadcast tabs, and turns clicks on the side tab headers into
 * selection and expand flags on the view model. A header click is identified by comparing the
 * clicked TextBlock's text with the HeadText of each tab item the view model exposes, so those
 * texts must stay distinct. Choosing a menu item moves the tab control to a fixed index and resets
 * every selection flag and tab icon to its normal state.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;

using CyveNo.Views.CloudRadio.VM;
using CyveNo.Models.DataModel.CloudRadio.MediaFile;
using CyveNo.Function;
using CyveNo.Views.SettingPage;

using DrareTra.Event;
using CyveNo.Event;

namespace CyveNo.Views.CloudRadio
{
    public partial class CloudRadioPage : UserControl
    {
        public CloudRadioVM VM
        {
            get
            {
                return this.DataContext as CloudRadioVM;
            }
            set
            {
                this.DataContext = value;
            }
        }

        public CloudRadioPage()
        {
            this.InitializeComponent();
            this.VM = new CloudRadioVM(this);

            // TabMedia 右键菜单
            ContextMenu mediaMenu = new ContextMenu();
            // These header strings are matched literally by the switch in MenuItem_Click, so
            // renaming one here needs the same change there.
            mediaMenu.Items.Add(UIHelper.CreateMenuItem("媒体文件列表", MenuItem_Click));
            mediaMenu.Items.Add(UIHelper.CreateMenuItem("媒体文件审核", MenuItem_Click));
            TabMedia.ContextMenu = mediaMenu;
            // With Relative placement the menu opens at the tab's top-left corner, shifted 40
            // pixels to the right by HorizontalOffset.
            TabMedia.ContextMenu.PlacementTarget = TabMedia;
            TabMedia.ContextMenu.HorizontalOffset = 40;
            TabMedia.ContextMenu.Placement = System.Windows.Controls.Primitives.PlacementMode.Relative;
            // The "as" cast yields null if the CommonCMenuStyle resource is missing or is not a
            // Style, leaving the default menu look.
            TabMedia.ContextMenu.Style = Application.Current.Resources["CommonCMenuStyle"] as Style;

            // TabBroad 右键菜单
            ContextMenu broadcastMenu = new ContextMenu();
            broadcastMenu.Items.Add(UIHelper.CreateMenuItem("发起实时播报", MenuItem_Click));
            broadcastMenu.Items.Add(UIHelper.CreateMenuItem("实时播报记录", MenuItem_Click));
            TabBroad.ContextMenu = broadcastMenu;
            TabBroad.ContextMenu.PlacementTarget = TabBroad;
            TabBroad.ContextMenu.HorizontalOffset = 40;
            TabBroad.ContextMenu.Placement = System.Windows.Controls.Primitives.PlacementMode.Relative;
            TabBroad.ContextMenu.Style = Application.Current.Resources["CommonCMenuStyle"] as Style;
        }

        /// <summary>
        /// 返回主菜单按钮
        /// </summary>
        private void btnBackToMenu_Click(object sender, RoutedEventArgs e)
        {
            EventMgr.TriggerEvent(EventId.NotifyBackToMenu, "主菜单", false);

        }

        private void textBlock_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // These two flags are cleared before the header is identified, so only the branch that
            // matches sets one back to true.
            VM.RealRadioIsSelected = false;
            VM.MediaFileIsSelected = false;
            // Only DockPanel senders are handled; clicks from any other element leave both flags
            // cleared and change nothing else.
            if (sender is DockPanel)
            {
                DockPanel _textBlock = sender as DockPanel;
                if (_textBlock.Children != null)
                {
                    foreach (var obj in _textBlock.Children)
                    {
                        if (obj is TextBlock)
                        {
                            TextBlock text = obj as TextBlock;
                            // Only the first TextBlock whose DataContext is a MediaFileTabItem is
                            // examined; the break at the end of this block stops the loop after
                            // it, even when its text matches no header.
                            if (text.DataContext is MediaFileTabItem)
                            {
                                if (text.Text == this.VM.MediaFileTabItem.HeadText)
                                {
                                    VM.MediaFileIsSelected = true;
                                    VM.RadioGroupIsSelected = false;
                                    VM.TimeBroadcastIsSelected = false;
                                    // When collapsed, a click toggles the sub-items instead. For
                                    // example, if IsMediaFileExpended is false it becomes true,
                                    // and the list and review items are both set to expanded.
                                    if (VM.IsExpended)
                                    { //真实缩小时，选择不会有变化，展开时，选中时，修改资源
                                        this.VM.MediaFileTabItem.HeadImg = new BitmapImage(new System.Uri(SkinHelper.getDirecotryPrefix() + "/bar/Tab_iCON_media_files-hover.png", System.UriKind.RelativeOrAbsolute));
                                        this.VM.RealTimeBroadcast.HeadImg = new BitmapImage(new System.Uri(SkinHelper.getDirecotryPrefix() + "/bar/Tab_iCON_real_time_broadcast-normal.png", System.UriKind.RelativeOrAbsolute));
                                    }
                                    else
                                    {//展开缩小时需要改变选中的状态
                                        VM.IsMediaFileExpended = !VM.IsMediaFileExpended;
                                        VM.MediaFileListTabItem.IsExpended = VM.IsMediaFileExpended;
                                        VM.MediaFileReviewTabItem.IsExpended = VM.IsMediaFileExpended;
                                    }
                                    return;
                                }
                                else if (text.Text == this.VM.MediaFileListTabItem.HeadText || text.Text == this.VM.MediaFileReviewTabItem.HeadText)
                                {
                                    // Either media sub-item sets the same flag, so the list and
                                    // the review item cannot be told apart here.
                                    VM.MediaFileListIsSelected = true;
                                    return;
                                }
                                else if (text.Text == this.VM.RealTimeBroadcast.HeadText)
                                {
                                    VM.RealRadioIsSelected = true;
                                    VM.RadioGroupIsSelected = false;
                                    VM.TimeBroadcastIsSelected = false;
                                    if (VM.IsExpended)
                                    {//真实缩小时，选择不会有变化，展开时，选中时，修改资源
                                        this.VM.MediaFileTabItem.HeadImg = new BitmapImage(new System.Uri(SkinHelper.getDirecotryPrefix() + "/bar/Tab_iCON_media_files-normal.png", System.UriKind.RelativeOrAbsolute));
                                        this.VM.RealTimeBroadcast.HeadImg = new BitmapImage(new System.Uri(SkinHelper.getDirecotryPrefix() + "/bar/Tab_iCON_real_time_broadcast-hover.png", System.UriKind.RelativeOrAbsolute));
                                    }
                                    else
                                    {
                                        // Same toggle as the media branch, applied to the
                                        // begin-broadcast and broadcast-record sub-items.
                                        VM.IsRealRadioExpended = !VM.IsRealRadioExpended;
                                        VM.BeginRealTimeBroadcastTabItem.IsExpended = VM.IsRealRadioExpended;
                                        VM.RealTimeBroadcastRecordTabItem.IsExpended = VM.IsRealRadioExpended;
                                    }
                                    return;
                                }
                                else if (text.Text == this.VM.BeginRealTimeBroadcastTabItem.HeadText || text.Text == this.VM.RealTimeBroadcastRecordTabItem.HeadText)
                                {
                                    VM.BeginRealTimeBroadcastIsSelected = true;
                                    return;
                                }
                                else if (text.Text == this.VM.TimeBroadcast.HeadText)
                                {
                                    // Timed broadcast and radio group are mutually exclusive;
                                    // neither branch changes the header icons.
                                    VM.RadioGroupIsSelected = false;
                                    VM.TimeBroadcastIsSelected = true;
                                    return;
                                }
                                else if (text.Text == this.VM.RadioGroup.HeadText)
                                {
                                    VM.TimeBroadcastIsSelected = false;
                                    VM.RadioGroupIsSelected = true;
                                    return;
                                }
                                break;
                            }
                        }
                    }
                }
            }
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Asks the host window, through the event manager, to return to normal (non-maximized)
            // state whenever this page loads.
            EventMgr.TriggerEvent(EventId.WindowMaxOrNormal, WindowState.Normal, false);
        }

        /// <summary>
        /// 右键菜单选项关联
        /// </summary>
        private void MenuItem_Click(object sender, RoutedEventArgs e)
        {
            MenuItem _sender = sender as MenuItem;
            // Throws if the sender is not a MenuItem or has no header; only the menu items built
            // in the constructor are expected here.
            string header = _sender.Header.ToString();
            switch (header)
            {
                case "媒体文件列表":
                    // These indices are positions in CloudRadioTabControl as declared in the XAML;
                    // reordering the tabs there would send each menu choice to the wrong page.
                    this.CloudRadioTabControl.SelectedIndex = 2;
                    break;
                case "媒体文件审核":
                    this.CloudRadioTabControl.SelectedIndex = 3;
                    break;
                case "发起实时播报":
                    this.CloudRadioTabControl.SelectedIndex = 5;
                    break;
                case "实时播报记录":
                    this.CloudRadioTabControl.SelectedIndex = 6;
                    break;
            }

            // After any menu choice the side bar is forced to expanded, every top-level selection
            // flag is cleared, and all four header icons go back to their "normal" images,
            // whichever header was highlighted before.
            VM.IsExpended = true;
            VM.RealRadioIsSelected = false;
            VM.RadioGroupIsSelected = false;
            VM.MediaFileIsSelected = false;
            VM.TimeBroadcastIsSelected = false;
            this.VM.MediaFileTabItem.HeadImg = new BitmapImage(new System.Uri(SkinHelper.getDirecotryPrefix() + "/bar/Tab_iCON_media_files-normal.png", System.UriKind.RelativeOrAbsolute));
            this.VM.RealTimeBroadcast.HeadImg = new BitmapImage(new System.Uri(SkinHelper.getDirecotryPrefix() + "/bar/Tab_iCON_real_time_broadcast-normal.png", System.UriKind.RelativeOrAbsolute));
            this.VM.RadioGroup.HeadImg = new BitmapImage(new System.Uri(SkinHelper.getDirecotryPrefix() + "/bar/Tab_iCON_Broadcast_packet_management-normal.png", System.UriKind.RelativeOrAbsolute));
            this.VM.TimeBroadcast.HeadImg = new BitmapImage(new System.Uri(SkinHelper.getDirecotryPrefix() + "/bar/Tab_iCON_timed_broadcast-normal.png", System.UriKind.RelativeOrAbsolute));
        }

        private void TabMedia_PreviewMouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Marking the preview right-button-up as handled stops the bubbling event that WPF
            // uses to open a ContextMenu, so a right click does not open the tab's menu.
            e.Handled = true;
        }


        private void TabMedia_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // The menu opens on a left click, and only while the side bar is expanded. The sender
            // must be a TabItem with a ContextMenu, as set up in the constructor.
            if (VM.IsExpended)
            {
                var tabitem = sender as TabItem;
                tabitem.ContextMenu.IsOpen = true;
            }           
        }

        private void JumpClicked(object sender, RoutedEventArgs e)
        {
            GatherDetailWindow attributeControl = new GatherDetailWindow();
            // ShowDialog blocks this handler until the detail window closes.
            attributeControl.ShowDialog();
        }
    }
}
