/*
 * Main cloud-radio page that drives its CloudRadioVM's navigation state from code. Two tab headers
 * get context menus, and all four menu items share one handler that chooses a tab index by the
 * item's header text. A click on a header DockPanel is matched against the HeadText of the view
 * model's tab items. Depending on the match, it sets the selection flags, swaps the hover and
 * normal icons when the sidebar is expanded, or toggles a group's sub-items when it is collapsed.
 * Loading the page asks the host window to return to normal state.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using DrareTra.Event;
using CyveNo.Event;
using CyveNo.Function;
using CyveNo.Models.DataModel.CloudRadio.MediaFile;
using CyveNo.Views.CloudRadio.VM;

namespace CyveNo.Views.CloudRadio
{
    /// <summary>
    /// CloudRadioPage.xaml 的交互逻辑
    /// </summary>
    public partial class CloudRadioPage : UserControl
    {

        public CloudRadioVM VM
        {
            get { return this.DataContext as CloudRadioVM; }
            set { this.DataContext = value; }
        }

        public CloudRadioPage()
        {
            InitializeComponent();
            // Every handler below reaches the model through the VM getter, so the DataContext must
            // remain a CloudRadioVM or they fail with a null reference.
            this.VM = new CloudRadioVM(this);

            var cMenuTabMedia = new ContextMenu();
            // MenuItem_Click switches on the header text, so these strings must match its case
            // labels exactly.
            cMenuTabMedia.Items.Add(UIHelper.CreateMenuItem("媒体文件列表", new RoutedEventHandler(MenuItem_Click)));
            cMenuTabMedia.Items.Add(UIHelper.CreateMenuItem("媒体文件审核", new RoutedEventHandler(MenuItem_Click)));
            TabMedia.ContextMenu = cMenuTabMedia;
            // Relative placement measures from the tab's top-left corner, and the 40-unit
            // HorizontalOffset shifts the menu right by that amount.
            TabMedia.ContextMenu.PlacementTarget = TabMedia;
            TabMedia.ContextMenu.HorizontalOffset = 40;
            TabMedia.ContextMenu.Placement = System.Windows.Controls.Primitives.PlacementMode.Relative;
            // If the CommonCMenuStyle resource is missing, the as-cast yields null and the menu
            // keeps its default style.
            TabMedia.ContextMenu.Style = Application.Current.Resources["CommonCMenuStyle"] as Style;

            // The broadcast tab gets the same menu setup, with its two real-time broadcast
            // entries.
            var cMenuTabBroad = new ContextMenu();
            cMenuTabBroad.Items.Add(UIHelper.CreateMenuItem("发起实时播报", new RoutedEventHandler(MenuItem_Click)));
            cMenuTabBroad.Items.Add(UIHelper.CreateMenuItem("实时播报记录", new RoutedEventHandler(MenuItem_Click)));
            TabBroad.ContextMenu = cMenuTabBroad;
            TabBroad.ContextMenu.PlacementTarget = TabBroad;
            TabBroad.ContextMenu.HorizontalOffset = 40;
            TabBroad.ContextMenu.Placement = System.Windows.Controls.Primitives.PlacementMode.Relative;
            TabBroad.ContextMenu.Style = Application.Current.Resources["CommonCMenuStyle"] as Style;

        }
        private void btnBackToMenu_Click(object sender, RoutedEventArgs e)
        {
            EventMgr.TriggerEvent(EventId.NotifyBackToMenu, "主菜单");
        }

        private void textBlock_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Both top-level flags are cleared first, so a sub-item click or a click that matches
            // nothing leaves neither media files nor real-time broadcast selected.
            VM.RealRadioIsSelected = false;
            VM.MediaFileIsSelected = false;
            if(sender is DockPanel)
            {
                DockPanel dockPanel = sender as DockPanel;
                if(dockPanel.Children!=null)
                {
                    foreach (var item in dockPanel.Children)
                    {
                        // Only TextBlocks whose DataContext is a MediaFileTabItem are compared,
                        // and the first such block decides, because each branch either returns or
                        // breaks.
                        if(item is TextBlock)
                        {
                            TextBlock tb = item as TextBlock;
                            if (tb.DataContext is MediaFileTabItem)
                            {
                                // Matching is by display text, so if two tab items share a
                                // HeadText, the earlier branch always wins.
                                if(tb.Text == VM.MediaFileTabItem.HeadText)
                                {
                                    VM.MediaFileIsSelected = true;
                                    VM.RadioGroupIsSelected = false;
                                    VM.TimeBroadcastIsSelected = false;
                                    // When the sidebar is expanded, the clicked group's icon
                                    // switches to hover and the other group's to normal. When it
                                    // is collapsed, the click toggles the group's sub-items
                                    // instead.
                                    if (VM.IsExpended)
                                    {
                                        VM.MediaFileTabItem.HeadImg = new BitmapImage(new Uri($"{SkinHelper.getDirecotryPrefix()}/bar/Tab_iCON_media_files-hover.png", UriKind.RelativeOrAbsolute));
                                        VM.RealTimeBroadcast.HeadImg = new BitmapImage(new Uri($"{SkinHelper.getDirecotryPrefix()}/bar/Tab_iCON_real_time_broadcast-normal.png", UriKind.RelativeOrAbsolute));

                                    }
                                    else
                                    {
                                         // For example, if IsMediaFileExpended is false, it
                                         // becomes true and both media sub-items expand; a second
                                         // click collapses both.
                                         VM.IsMediaFileExpended = !VM.IsMediaFileExpended;
                                        VM.MediaFileListTabItem.IsExpended = VM.IsMediaFileExpended;
                                        VM.MediaFileReviewTabItem.IsExpended = VM.IsMediaFileExpended;
                                    }
                                   
                                    return;
                                }else if(tb.Text == VM.MediaFileListTabItem.HeadText||tb.Text == VM.MediaFileReviewTabItem.HeadText)
                                {
                                    VM.MediaFileListIsSelected = true;
                                    return;
                                }
                                else if(tb.Text == VM.RealTimeBroadcast.HeadText)
                                {
                                    VM.RealRadioIsSelected = true;
                                    VM.RadioGroupIsSelected = false;
                                    VM.TimeBroadcastIsSelected = false;
                                    if (VM.IsExpended)
                                    {
                                        VM.MediaFileTabItem.HeadImg = new BitmapImage(new Uri($"{SkinHelper.getDirecotryPrefix()}/bar/Tab_iCON_media_files-normal.png", UriKind.RelativeOrAbsolute));
                                        VM.RealTimeBroadcast.HeadImg = new BitmapImage(new Uri($"{SkinHelper.getDirecotryPrefix()}/bar/Tab_iCON_real_time_broadcast-hover.png", UriKind.RelativeOrAbsolute));

                                    }
                                    else
                                    {
                                        // This mirrors the media toggle: each collapsed-mode click
                                        // flips IsRealRadioExpended and copies it to both
                                        // broadcast sub-items.
                                        VM.IsRealRadioExpended = !VM.IsRealRadioExpended;
                                        VM.BeginRealTimeBroadcastTabItem.IsExpended = VM.IsRealRadioExpended;
                                        VM.RealTimeBroadcastRecordTabItem.IsExpended = VM.IsRealRadioExpended;
                                    }
                                    return;
                                }
                                else if(tb.Text == VM.BeginRealTimeBroadcastTabItem.HeadText|| tb.Text == VM.RealTimeBroadcastRecordTabItem.HeadText)
                                {
                                    // Both broadcast sub-items set the single
                                    // BeginRealTimeBroadcastIsSelected flag.
                                    VM.BeginRealTimeBroadcastIsSelected = true;
                                    return;
                                }
                                else if(tb.Text == VM.TimeBroadcast.HeadText)
                                {
                                    // Timed broadcast and group management only swap their own
                                    // pair of flags and leave the icons untouched.
                                    VM.RadioGroupIsSelected = false;
                                    VM.TimeBroadcastIsSelected = true;
                                    return;
                                }
                                else if(tb.Text == VM.RadioGroup.HeadText)
                                {
                                    VM.TimeBroadcastIsSelected = false;
                                    VM.RadioGroupIsSelected = true;
                                    return;
                                }
                                else
                                {
                                    // Break leaves the foreach, so no later child of the panel is
                                    // examined once an unrecognised MediaFileTabItem text is met.
                                    break;
                                }
                            }
                        }
                    }
                }
            }
        }


        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Loaded can fire again when the control re-enters the visual tree, so this request
            // may be raised more than once.
            EventMgr.TriggerEvent<object>(EventId.WindowMaxOrNormal,System.Windows.WindowState.Normal);
        }

        private void MenuItem_Click(object sender, RoutedEventArgs e)
        {
            // The header text picks the tab index; for example, 媒体文件审核 selects index 3. These
            // numbers depend on the order of tabs in CloudRadioTabControl, and an unknown header
            // leaves the selection unchanged.
            switch ((sender as MenuItem).Header.ToString())
            {
                case "媒体文件列表":
                    CloudRadioTabControl.SelectedIndex = 2;
                    break;
                case "媒体文件审核":
                    CloudRadioTabControl.SelectedIndex = 3;
                    break;
                case "发起实时播报":
                    CloudRadioTabControl.SelectedIndex = 5;
                    break;
                case "实时播报记录":
                    CloudRadioTabControl.SelectedIndex = 6;
                    break;
                default:
                    break;
            }

                // This runs after every menu choice, matched or not. It expands the sidebar,
                // clears all four top-level flags and resets all four group icons to their normal
                // images.
                VM.IsExpended = true;
                VM.RealRadioIsSelected = false;
                VM.RadioGroupIsSelected = false;
                VM.MediaFileIsSelected = false;
                VM.TimeBroadcastIsSelected = false;
            VM.MediaFileTabItem.HeadImg = new BitmapImage(new Uri($"{SkinHelper.getDirecotryPrefix()}/bar/Tab_iCON_media_files-normal.png", UriKind.RelativeOrAbsolute));
            VM.RealTimeBroadcast.HeadImg = new BitmapImage(new Uri($"{SkinHelper.getDirecotryPrefix()}/bar/Tab_iCON_real_time_broadcast-normal.png", UriKind.RelativeOrAbsolute));
            VM.RadioGroup.HeadImg = new BitmapImage(new Uri($"{SkinHelper.getDirecotryPrefix()}/bar/Tab_iCON_Broadcast_packet_management-normal.png", UriKind.RelativeOrAbsolute));
            VM.TimeBroadcast.HeadImg = new BitmapImage(new Uri($"{SkinHelper.getDirecotryPrefix()}/bar/Tab_iCON_timed_broadcast-normal.png", UriKind.RelativeOrAbsolute));

        }

        private void TabMedia_PreviewMouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Marking right-button-up as handled in the preview phase stops WPF from opening the
            // tab's context menu on a right click.
            e.Handled = true;
        }

        private void TabMedia_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // The menu opens on a left click only while the sidebar is expanded. The sender must
            // be a TabItem with a ContextMenu, which the constructor sets for TabMedia and
            // TabBroad.
            if (VM.IsExpended)
            {
                (sender as TabItem).ContextMenu.IsOpen = true;
            }
        }
    }
}
