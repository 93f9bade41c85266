/*
 * Shows a window for managing decoders whose list comes from a DecoderWindowViewModel that is
 * initialised once when the window loads. Dialog windows for adding and editing decoders send
 * their results back through OnCompleted callbacks, which update the view model. Buttons in each
 * decoder's popup menu reboot it, shut it down, upload its log or release it, and then close the
 * menu. The bulk reboot and shutdown first stop playback and release ability on every wall block
 * bound to each online decoder. That release logic is shared through _ReleaseDecoder.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using CyveNo.ViewModels;
using CyveNo.Views.DecodingOnWall.Decoder.Views;
using CyveNo.Views.DecodingOnWall;

namespace CyveNo.Views
{
    /// <summary>
    /// DecoderWindow.xaml 的交互逻辑
    /// </summary>
    public partial class DecoderWindow : Window
    {
     
        public DecoderWindow()
        {
            InitializeComponent();
            // InitAsync is deferred to Loaded so the DataContext set from XAML is available by
            // then.
            Loaded += DecoderWindow_Loaded;
        }

        private async void DecoderWindow_Loaded(object sender, RoutedEventArgs e)
        {
            // WPF can raise Loaded more than once, for example when the window is re-added to a
            // visual tree, so the handler unsubscribes itself first and InitAsync runs only once.
            this.Loaded -= DecoderWindow_Loaded;
            await VM.InitAsync();
        }

        /// <summary>
        /// This is null when DataContext is not a DecoderWindowViewModel; every handler below
        /// dereferences it directly, so the view model must be set before any of them runs.
        /// </summary>
        private DecoderWindowViewModel VM => DataContext as DecoderWindowViewModel;

        private void Grid_MouseMove(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // DragMove throws InvalidOperationException unless the left button is down, so the
            // move is started only while it is pressed.
            if (e.LeftButton == System.Windows.Input.MouseButtonState.Pressed)
            {
                this.DragMove();
            }
        }

        private void Close_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void DecodersDataGrid_OnMouseWheel(object sender, System.Windows.Input.MouseWheelEventArgs e)
        {
           
        }

        private void ButtonBase_OnClick(object sender, RoutedEventArgs e)
        {
            // Snapshotting with ToList gives the dialog a fixed list and makes the emptiness check
            // independent of later collection changes.
            var items = VM.DecoderItems.ToList();
            if (items.Count == 0)
            {
                MessageBox_Ext.Show("请添加解码器", "提示");
                return;
            }
            ChannelViewForm form = new ChannelViewForm(items);
            form.ShowDialog();
            Console.WriteLine(items);
        }

        private void ToggleButton_OnChecked(object sender, RoutedEventArgs e)
        {
            
        }

        private void OnAdd(System.Collections.ObjectModel.ObservableCollection<NewDecoderItem> obj)
        {
            // This is the OnCompleted callback of DecoderItemWindow; each returned entry becomes a
            // new DecoderItem carrying only its IP and name.
            foreach (var item in obj)
            {
                VM.AddDecoderItem(new DecoderItem
                {
                    IP = item.IP,
                    DecoderName = item.Name
                });
            }
        }


        private void OnEdit(System.Collections.ObjectModel.ObservableCollection<NewDecoderItem> obj)
        {
            foreach (var item in obj)
            {
                // The IP is the key that ties an edited entry back to the existing item; First
                // throws InvalidOperationException if no item has that IP.
                var decoderItem = VM.DecoderItems.First((x) => x.IP == item.IP);
                decoderItem.DecoderName = item.Name;
                //销毁连接
                TvWallDecoderAdapter.Instance.DestroyDecoderConnecter(decoderItem);
                // The new name is applied, and the old connection dropped, before the view model
                // is told to update the item.
                VM.UpdateDecoderItem(decoderItem);
            }
        }

        private void UIElement_OnPreviewMouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (!(sender is FrameworkElement element)) return;
            if (!(element.DataContext is DecoderItem item)) return;
            // Only the clicked item is edited, wrapped in a one-element list, and OnEdit receives
            // the result.
            var form = new DecoderItemEditWindow(new List<DecoderItem>() { item }); //载入model
            form.OnCompleted += OnEdit;
            form.ShowDialog();

        }

        private async void UpdateDecoderClientVersion_OnPreviewMouseUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (!(sender is TextBlock element))
            {
                return;
            }
            if ((element.DataContext is DecoderItem decoderItem))
            {
             // The check is awaited before IsNeedUpdate and IsOnline are read, so those flags are
             // read only after it finishes.
             await   DecodeClientUpdate.CheckAppUpdate(decoderItem);
                if (decoderItem.IsNeedUpdate)
                {
                    var updateDecoderClientWindow = new UpdateDecoderClientWindow(decoderItem);
                    updateDecoderClientWindow.ShowDialog();
                }
                else
                {
                    // When no update is needed, an offline decoder gets a warning, while an online
                    // one is reported as already on the latest version.
                    if (!decoderItem.IsOnline) MessageBox_Ext.Show($"解码器{decoderItem.DecoderName}未连接,无法完成升级操作", "升级警告", MessageBox_ExtButton.OK);
                    else MessageBox_Ext.Show($"解码器 {decoderItem.DecoderName} 版本号：V{decoderItem.decoderClientAppVersion} 已经是最新版本，无需升级", "升级提示", MessageBox_ExtButton.OK);
                }
            }
        }

        private void TryConnecter(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (!(sender is TextBlock element)) return;
            if (!(element.DataContext is DecoderItem decoderItem)) return;
            // This targets the DecoderItem bound to the clicked text.
            TvWallDecoderAdapter.Instance.TryGetConnecter(decoderItem);
        }

        private void RebootClick(object sender, RoutedEventArgs e)
        {
            if (sender is Button button && button.DataContext is DecoderItem decoderItem)
            {
                // An offline decoder returns early, before CloseMenu, so the popup stays open in
                // that case.
                if (!decoderItem.IsOnline)
                {
                    MessageBox_Ext.Show($"解码器{decoderItem.DecoderName}未连接", "警告", MessageBox_ExtButton.OK);
                    return;
                }

                var ret = MessageBox_Ext.Show($"重启将影响正在运行的解码器进程，确认重启解码器{decoderItem.DecoderName}吗？", "警告", MessageBox_ExtButton.OKCancel);
                // Only an explicit true from the confirmation box triggers the reboot; cancelling
                // falls through and just closes the menu.
                if (ret == true)
                {
                    var decConnecter = new DecoderController();
                    decConnecter.Reboot(decoderItem);
                }
            }

            CloseMenu(sender);
        }

        private void ShutdownClick(object sender, RoutedEventArgs e)
        {
            if (sender is Button button && button.DataContext is DecoderItem decoderItem)
            {
                if (!decoderItem.IsOnline)
                {
                    MessageBox_Ext.Show($"解码器{decoderItem.DecoderName}未连接", "警告", MessageBox_ExtButton.OK);
                    return;
                }

                var ret = MessageBox_Ext.Show($"关闭将影响正在运行的解码器进程，确认关闭解码器{decoderItem.DecoderName}吗？", "警告", MessageBox_ExtButton.OKCancel);
                // This follows the same confirm-then-act pattern as RebootClick, but ShutDown is
                // called on a fresh controller.
                if (ret == true)
                {
                    var decConnecter = new DecoderController();
                    decConnecter.ShutDown(decoderItem);
                }
            }

          CloseMenu(sender);
        }

        private void UploadLogClick(object sender, RoutedEventArgs e)
        {
            if (sender is Button button && button.DataContext is DecoderItem decoderItem)
            {
                if (!decoderItem.IsOnline)
                {
                    MessageBox_Ext.Show($"解码器{decoderItem.DecoderName}未连接", "警告", MessageBox_ExtButton.OK);
                    return;
                }

                DecoderController decConnecter = new DecoderController();
                // The log upload is tagged with the logged-in user's phone, and no confirmation is
                // asked first.
                decConnecter.UploadLog(decoderItem, DrareTra.LoginUserModel.phone);
            }

            CloseMenu(sender);
        }

        private void CloseMenu(object sender)
        {
            // The menu buttons sit two panels deep inside a Popup, so the method climbs exactly
            // three Parent levels; any other layout leaves the popup open.
            if (!(sender is FrameworkElement element)) return;
            if (!(element.Parent is FrameworkElement rootPanel) ||
                !(rootPanel.Parent is FrameworkElement panel) ||
                !(panel.Parent is System.Windows.Controls.Primitives.Popup menu)) return;
            menu.IsOpen = false;
        }

        private async void ReleaseDecoder(object sender, RoutedEventArgs e)
        {
            if (sender is Button button && button.DataContext is DecoderItem decoderItem)
            {
                _ = TvWallManage.Instance.CurrentSelectItem;
                // The wall blocks driven by this decoder are grouped by Channel; for example,
                // blocks on channels 1, 1 and 2 form two groups and cause two ReleaseAbility
                // calls.
                var ret = MultiTvWallManager<IBlockGridItemSelector>.Instance.GetBlockGridDecoders(decoderItem).GroupBy(obj => obj.Channel)
                    .Select(obj => obj.ToList()).ToList();
                foreach (var variable in ret)
                {
                    foreach (var obj in variable)
                    {
                        if (obj.DeviceFormItem.HasAbility)
                        {
                            // Players whose device holds ability are stopped before the channel's
                            // ability is released.
                            await obj.Player.Stop(false); //停止播放
                        }
                    }
                    // One release per channel group is made through the group's first
                    // DeviceFormItem, and the result is written to the console.
                    Console.WriteLine(await TvManagerRemoteService.Instance.ReleaseAbility(variable[0].DeviceFormItem));
                }
            }

            CloseMenu(sender);
        }


        /// <summary>
        /// 添加解码器
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void AddDecoder_Click(object sender, RoutedEventArgs e)
        {
            //显示添加或者编辑菜单
            var form = new DecoderItemWindow(VM.DecoderItems?.ToList(),new List<DecoderItem>());
            // The current decoders are passed with an empty preselection, and confirmed entries
            // arrive in OnAdd.
            form.OnCompleted += OnAdd;
            form.ShowDialog();
        }

        private void AddSearchedDecoderClicked(object sender, RoutedEventArgs e)
        {
            var items = new List<DecoderItem>();
            foreach (var vmSearchDecoderItem in VM.SearchDecoderItems)
            {
                // Only search results whose Selected flag is set and whose Accepted text is not
                // "是" are preselected in the add dialog.
                if (vmSearchDecoderItem.Selected.Value && vmSearchDecoderItem.Accepted != "是")
                {
                    items.Add(vmSearchDecoderItem);
                }
            }


            var form = new DecoderItemWindow(VM.DecoderItems?.ToList(), items);
            form.OnCompleted += OnAdd;
            form.ShowDialog();
        }

        /// <summary>
        /// 全部重启
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private async void AllRebootClick(object sender, RoutedEventArgs e)
        {
            // After confirmation, online decoders are handled one at a time, each release
            // finishing before its reboot, while offline ones are skipped.
            var ret = MessageBox_Ext.Show($"将对全部解码器进行重启操作，是否继续？", "提示", "取消", "全部重启");
            if (ret == true)
            {
                foreach (var decoderItem in VM.DecoderItems)
                {
                    if (decoderItem.IsOnline)
                    {
                        await _ReleaseDecoder(decoderItem);
                        var decConnecter = new DecoderController();
                        decConnecter.Reboot(decoderItem);
                    }
                }
            }
        }

        /// <summary>
        /// 全部关机
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private async void AllShutdownClick(object sender, RoutedEventArgs e)
        {
            // This mirrors AllRebootClick, with ShutDown issued after each online decoder's wall
            // blocks are released.
            var ret = MessageBox_Ext.Show($"将对全部解码器进行关机操作，是否继续？", "提示", "取消", "全部关机");
            if (ret == true)
            {
                foreach (var decoderItem in VM.DecoderItems)
                {
                    if (decoderItem.IsOnline)
                    {
                        await _ReleaseDecoder(decoderItem);
                        var decConnecter = new DecoderController();
                        decConnecter.ShutDown(decoderItem);
                    }
                }
            }
        }

        /// <summary>
        /// This is the awaitable form of ReleaseDecoder's body, which lets the bulk operations
        /// finish each decoder's release before acting on it.
        /// </summary>
        private async Task _ReleaseDecoder(DecoderItem decoderItem)
        {
            _ = TvWallManage.Instance.CurrentSelectItem;
            var ret = MultiTvWallManager<IBlockGridItemSelector>.Instance.GetBlockGridDecoders(decoderItem).GroupBy(obj => obj.Channel)
                .Select(obj => obj.ToList()).ToList();
            foreach (var variable in ret)
            {
                foreach (var obj in variable)
                {
                    if (obj.DeviceFormItem.HasAbility)
                    {
                        await obj.Player.Stop(false); //停止播放
                    }
                }
                Console.WriteLine(await TvManagerRemoteService.Instance.ReleaseAbility(variable[0].DeviceFormItem));
            }
        }
    }
}
