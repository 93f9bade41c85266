/*
 * Shows a decoder's current client version, lets the user start a remote client upgrade and closes
 * once that decoder reconnects. Loaded asks the server for the update status to decide whether the
 * update button is enabled. Update_Click requests the upgrade and marks the item as updating. The
 * OnConnected subscription, removed on Closing, closes the window when the matching decoder comes
 * back.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace CyveNo.Views
{
    /// <summary>
    /// UpdateDecoderClientWindow.xaml 的交互逻辑
    /// </summary>
    public partial class UpdateDecoderClientWindow : Window
    {
        private DecoderItem _decoderItem;
        private string _newVersion;
        public UpdateDecoderClientWindow(DecoderItem decoderItem)
        {
            InitializeComponent();
            _decoderItem = decoderItem;
            this.CurrentVerson.Text = $"当前版本v{decoderItem.decoderClientAppVersion}";
            // Falls back to the version text already in the markup when the item has no
            // NewVersion.
            this.VersionTextBlock.Text = decoderItem.NewVersion??VersionTextBlock.Text;
            _newVersion = VersionTextBlock.Text;
           this.Loaded+= UpdateDecoderClientWindow_Loaded;
            _decoderItem.OnConnected += _decoderItem_OnConnected;
            this.Closing += UpdateDecoderClientWindow_Closing;
        }

        private void UpdateDecoderClientWindow_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            _decoderItem.OnConnected -= _decoderItem_OnConnected;
        }

        private void _decoderItem_OnConnected(DecoderItem obj)
        {
            this.Dispatcher.InvokeAsync(() =>
            {
                try
                {
                    // A reconnect counts as this decoder if it is the same object or carries the
                    // same DecoderId; any exception in this block is swallowed and leaves the
                    // window open.
                    if (obj == _decoderItem || obj.DecoderId == _decoderItem.DecoderId)
                    {
                        var ver=obj.decoderClientAppVersion.ToLower().Contains("v") ? obj.decoderClientAppVersion : $"v{obj.decoderClientAppVersion}";
                        CyveNo.ViewModels.MessageBox_Ext.ShowPopup($"{obj.DecoderName} 升级完成", 5000);
                        this.Close();
                    }
                }
                catch { }
            });
        }

        private async void UpdateDecoderClientWindow_Loaded(object sender, RoutedEventArgs e)
        {
            // The button stays disabled until the status query answers; if the query throws, it
            // stays disabled and only the loading overlay is hidden.
            this.UpdateButton.IsEnabled = false;
            try
            {
                var updateStatus = await new DecoderController().GetUpdateStatus(_decoderItem);
                // Only the exact message "更新中" counts as an update in progress; a null status or
                // any other message enables the button.
                if ("更新中".Equals(updateStatus?.msg))
                {
                    _decoderItem.IsUpdatedating = true;
                    this.Updateing.Visibility = Visibility.Visible;
                    this.UpdateButton.IsEnabled = false;
                }
                else
                {
                    _decoderItem.IsUpdatedating = false;
                    this.UpdateButton.IsEnabled = true;
                    this.Updateing.Visibility = Visibility.Collapsed;
                }
            }
            catch (Exception ex)
            {
                LogHelperExtends.Error(ex);
            }
            finally
            {
                this.LoadingBorder.Visibility = Visibility.Collapsed;
            }
        }
        private void Grid_MouseMove(object sender, MouseButtonEventArgs e)
        {
            if (e.LeftButton == System.Windows.Input.MouseButtonState.Pressed)
            {
                DragMove();  //拖动窗口
            }
        }
        private void Close_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private async void Update_Click(object sender, RoutedEventArgs e)
        {
            Console.WriteLine("远端软件升级");
            // A false result leaves the button enabled so the request can be retried; on success
            // the window waits for the decoder's reconnect to close.
            if (await new DecoderController().UpdateClient(_decoderItem))
            {
                //通知服务器上加入到升级队列中
                _decoderItem.IsUpdatedating = true;
                _decoderItem.StartUpdateTime=DateTime.Now;
                this.UpdateButton.IsEnabled = false;
                this.Updateing.Visibility = Visibility.Visible;

            }
        }
    }
}
