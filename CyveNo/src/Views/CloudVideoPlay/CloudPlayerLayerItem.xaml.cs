/*
 * Overlays one playback tile in a grid of video players. It shows status panels over the video,
 * owns the tile's right-click menu, and pans or zooms the hosted player panel while local zoom is
 * on. On Loaded it subscribes to two app events and to the view model's PropertyChanged, builds
 * the menu, and walks up the visual tree to find the player panel at position Id in the host grid;
 * Unloaded removes those subscriptions. View-model changes go through PropertyChanged into menu
 * labels, enabled states and PlayerStateChangedHandle, which picks a status view through
 * SwitchView. Menu clicks are dispatched by their current header text, and the wheel, drag and
 * resize handlers size the panel in physical pixels.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Net.Cache;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using DrareTra.Contracts;
using DrareTra.Enums;
using DrareTra.Event;
using DrareTra.Helpers;
using DrareTra.Utilities;
using TELNERIO.VLCPlayerForm;
using CyveNo.Function;
using CyveNo.Styles.Controls.FastPlayerCtrl;
using CyveNo.Views.CloudVideoPlay.VM;

namespace CyveNo.Views.CloudVideoPlay
{
    /// <summary>
    /// CloudPlayerLayerItem.xaml 的交互逻辑
    /// </summary>
    public partial class CloudPlayerLayerItem : UserControl, IBlockGridItem
    {
        #region Properties
        /// <summary>
        /// Player panel hosted for this tile, set once by LocateMovement during Loaded and left
        /// null if that search fails. Its size and Location are in physical pixels. Zoom works by
        /// making it larger than the tile and shifting it to negative offsets.
        /// </summary>
        MultiMediaFormCtrl m_TableLayoutPanel;
        /// <summary>
        /// Null whenever DataContext is not a PlaybackBlockItemViewModel. Most handlers below
        /// dereference it without a check, so the DataContext has to be set before Loaded.
        /// </summary>
        private PlaybackBlockItemViewModel VM
        {
            get { return DataContext as PlaybackBlockItemViewModel; }
        }
        // 鼠标移动引用
        private Point previousMousePoint = new Point(0, 0);
        /// <summary>
        /// True only between a mouse-down with zoom on and the next mouse-up or mouse-leave; while
        /// it is set, mouse moves pan the player panel.
        /// </summary>
        private bool MoveFlag = false;
        /// <summary>
        /// Shared by all tiles and read from application resources once, when the class is first
        /// used. It is shown whenever no usable background file exists.
        /// </summary>
        private static ImageSource DefaultPic = Application.Current.Resources["LiveBackBackgroundNomarl"] as ImageSource;
        private string _BackImage;
        /// <summary>
        /// Kept equal to VM.IsZoomEnable by PropertyChanged. It gates the wheel, drag and resize
        /// handlers, so they do nothing while local zoom is off.
        /// </summary>
        public bool m_IsOpenMouseWheelVlc { get; set; }

        /// <summary>
        /// Values are positions in ContextMenu.Items as built by InitContextMenu, separators
        /// included; the unnamed positions 3, 5 and 11 are separators. Adding or reordering menu
        /// entries means renumbering these, or every lookup by index hits the wrong item.
        /// </summary>
        enum menuItemList
        {
            CloseAll,
            CloseWin,
            PauseWin,
            Record = 4,
            SnapShot = 6,
            Download = 7,
            ZoomOut = 8,
            Volume = 9,
            NameSize = 10,
            Full = 12,
        }
        /// <summary>
        /// Each value is the tab index that SwitchView selects in tabMain, so this order must match
        /// the tab order in the markup. None collapses the tab control and leaves the video
        /// uncovered.
        /// </summary>
        enum ViewIdx
        {
            None = -1,
            DefaultView = 0,    //默认的 无视图
            LoadingView,
            ReconnectView,
            NoCloudRecordView,   // 没有云录像
            NoCloudPackageView,  // 未开通云存储服务
            NoLocalRecordView,   // 没有找到录像文件
            SDNotSupportedViewPhoneTip,  // 将SD卡插入手机查看
            NotGBCameraView,     // 非GB摄像头
            SDNotSupportedView,
            AutoPlayNextTip,     // 自动播放下一段
            DeviceOffline,
            End,
        }
        public int Id { get; set; }

        /// <summary>
        /// Hiding uses Hidden rather than Collapsed, so the tile keeps its layout slot in the grid.
        /// </summary>
        public bool Visible
        {
            get
            {
                return Visibility == Visibility.Visible;
            }
            set
            {
                Visibility = value ? Visibility.Visible : Visibility.Hidden;
            }
        }

        /// <summary>
        /// 背景墙图片位置
        /// </summary>
        public string BackImage
        {
            get
            {
                return _BackImage;
            }

            set
            {
                // Invoke runs the body on this control's UI thread and blocks the caller until it
                // finishes, so the setter can be called from any thread.
                this.Dispatcher.Invoke(new Action(() =>
                {
                    _BackImage = value;
                    // Falls back to the shared default picture when the file is missing or no
                    // camera is bound. For example, an empty tile keeps the default background
                    // even if a valid path is passed.
                    if (!File.Exists(value) || string.IsNullOrEmpty(VM.CameraItem?.id))
                    {
                        ImgBackground.Source = null;
                        ImgBackground.Source = DefaultPic;
                        return;
                    }
                    ImgBackground.Source = null;
                    BitmapImage bmp = new BitmapImage();
                    bmp.BeginInit();
                    bmp.UriCachePolicy = new RequestCachePolicy(RequestCacheLevel.CacheIfAvailable);
                    // IgnoreImageCache makes WPF read the file again even if the same path was
                    // loaded before, so an image rewritten at the same path shows its new content.
                    // OnLoad reads the whole image during EndInit, so the file is not held open
                    // afterwards.
                    bmp.CreateOptions = BitmapCreateOptions.IgnoreImageCache;
                    bmp.CacheOption = BitmapCacheOption.OnLoad;
                    bmp.UriSource = new Uri(value);
                    bmp.EndInit();
                    ImgBackground.Source = bmp;
                }));
            }
        }
        #endregion

        public CloudPlayerLayerItem()
        {
            InitializeComponent();
            // Subscriptions are made on Loaded and removed on Unloaded, so a tile that is removed
            // and re-added to the tree neither keeps stale listeners nor stacks duplicates.
            this.Loaded += CloudPlayerLayerItemLoaded; ;
            this.Unloaded += CloudPlayerLayerItemUnloaded;
        }

        private void CloudPlayerLayerItemUnloaded(object sender, RoutedEventArgs e)
        {
            // Mirrors each subscription made in CloudPlayerLayerItemLoaded. VM is checked here
            // because the DataContext may already be gone at unload.
            EventMgr.RemoveListener(EventId.ToMulitLivingFullScreen, HandleToMulitLivingFullScreen);
            EventMgr.RemoveListener(EventId.WindowMaxOrNormal, HandleVideoStateChanged);
            if (VM != null)
                VM.PropertyChanged -= PropertyChanged;
        }

        private void CloudPlayerLayerItemLoaded(object sender, RoutedEventArgs e)
        {
            
            EventMgr.AddListener(EventId.ToMulitLivingFullScreen, HandleToMulitLivingFullScreen);
            EventMgr.AddListener(EventId.WindowMaxOrNormal, HandleVideoStateChanged);
            // The menu must exist before UpdateContextMenuEnable and before any PropertyChanged
            // call, because both look items up by index. Starting disabled keeps playback-only
            // actions greyed until the view model reports playing.
            InitContextMenu();
            UpdateContextMenuEnable(false);
            VM.PropertyChanged += PropertyChanged;

            // Runs last because the search walks parent elements, which exist only once the
            // control is in the tree. Id must already hold this tile's position in the host grid.
            LocateMovement();
        }

        /// <summary>
        /// 不支持的类型通知
        /// </summary>
        /// <param name="obj"></param>
        public void CallBackPlaybackTypeNotSupportNotify(object obj)
        {
            // obj must be an object array whose first element is a PlayType. Playback types not
            // tested below leave the current view unchanged.
            PlayType ePlaybackType = (PlayType)((object[])obj)[0];

            if (ePlaybackType == PlayType.CloudVideo)
            {
                SwitchView(ViewIdx.ReconnectView);
            }
            else if (ePlaybackType == PlayType.MbVideo)
            {
                SwitchView(ViewIdx.NotGBCameraView);
            }
            else if (ePlaybackType == PlayType.SDCards)
            {
                // For SD-card playback, a one-element array selects the phone-tip view and any
                // longer array selects the plain not-supported view.
                if (((object[])obj).Length == 1)
                    SwitchView(ViewIdx.SDNotSupportedViewPhoneTip);
                else
                    SwitchView(ViewIdx.SDNotSupportedView);
            }

        }
        /// <summary>
        /// 更新界面 
        /// </summary>
        private void HandleVideoStateChanged(object obj)
        {
            // Called on WindowMaxOrNormal and from HandleToMulitLivingFullScreen. It shifts the
            // panel back to the origin on the UI thread and keeps its current size.
            this.Dispatcher.Invoke((Action)(() =>
            {
                if (m_TableLayoutPanel != null)
                {
                    m_TableLayoutPanel.Location = new System.Drawing.Point(0, 0);
                }
            }));
        }

        public void ReSetStatus()
        {
            this.Dispatcher.Invoke((Action)(() =>
            {
                // Restores the default no-video text, because PlaybackFinished replaces it with an
                // error message.
                txtNoRecordData.Text = "暂无视频";
                SwitchView(ViewIdx.DefaultView);
                // Ends any drag in progress and returns the player panel to the tile's size at the
                // origin, undoing both zoom and pan.
                MoveFlag = false;
                ReductionSingleVlcPlayersFormCtl();
            }));
        }

        private void PlayerStateChangedHandle(PlayerStateTypeEnum playerStateType)
        {
            Console.WriteLine($"PlayerStateChangedHandle--{playerStateType}");
            this.Dispatcher.Invoke((Action)(() =>
           {
               // State changes for a tile with no bound camera are ignored.
               if (VM.CameraItem == null) return;
               try
               {
                   // The tab control is collapsed first, so states that fall through to the empty
                   // cases at the end leave the video uncovered. Every other case selects its own
                   // view after this.
                   SwitchView(ViewIdx.None);
                   switch (playerStateType)
                   {
                       case PlayerStateTypeEnum.PlaybackStarted:
                           SwitchView(ViewIdx.DefaultView);
                           break;
                       case PlayerStateTypeEnum.StopFinished:
                           ReSetStatus();
                           break;
                       // ReSetStatus runs first so that its DefaultView does not overwrite the
                       // view chosen next. Cloud playback then shows no-recording when the camera
                       // has cloud service and no-package when it does not; any other source shows
                       // the no-local-recording view.
                       case PlayerStateTypeEnum.NoDeviceDataPlayback:
                           ReSetStatus();
                           if (VM.FileSource == PlayType.CloudVideo)
                           {
                               if (VM.CameraItem.cloudStatus)
                                   SwitchView(ViewIdx.NoCloudRecordView);
                               else
                                   SwitchView(ViewIdx.NoCloudPackageView);
                           }
                           else
                           {
                               SwitchView(ViewIdx.NoLocalRecordView);
                           }
                           break;
                       // Picks the view from the source and cloud status as above, but without
                       // resetting first. It then replaces the default text with an error message.
                       // Sources other than local or cloud stay collapsed apart from that text.
                       case PlayerStateTypeEnum.PlaybackFinished:
                           if (VM.FileSource == PlayType.LocalVideo)
                               SwitchView(ViewIdx.NoLocalRecordView);
                           else if (VM.FileSource == PlayType.CloudVideo)
                           {
                               if (VM.CameraItem.cloudStatus)
                                   SwitchView(ViewIdx.NoCloudRecordView);
                               else
                                   SwitchView(ViewIdx.NoCloudPackageView);
                           }
                           txtNoRecordData.Text = "获取视频地址失败";
                           break;

                       // Pause and stop both reset the tile, which also undoes zoom and pan. The
                       // extra DefaultView switch repeats what ReSetStatus already selected.
                       case PlayerStateTypeEnum.PlayPause:
                       case PlayerStateTypeEnum.StopPlaying:
                           ReSetStatus();
                           SwitchView(ViewIdx.DefaultView);
                           break;

                       case PlayerStateTypeEnum.PlayRecoverComplete:
                           SwitchView(ViewIdx.DefaultView);
                           break;
                       case PlayerStateTypeEnum.PlayStartConnect:
                       case PlayerStateTypeEnum.LocalPlaybackStart:
                           SwitchView(ViewIdx.LoadingView);
                           break;
                       case PlayerStateTypeEnum.DeviceOfflineState:
                           SwitchView(ViewIdx.DeviceOffline);
                           break;

                       case PlayerStateTypeEnum.DefaultState:
                       case PlayerStateTypeEnum.OpenLocalFile:
                       case PlayerStateTypeEnum.LoadingPhotoUrl:
                       case PlayerStateTypeEnum.LoadPhotoSuccess:
                       case PlayerStateTypeEnum.PlayStopConnect:
                       case PlayerStateTypeEnum.ShowToAutoNext:
                       case PlayerStateTypeEnum.IsRecording:
                           break;
                   }

               }
               catch (Exception ex)
               {
                   // The exception is logged and not rethrown, so the tile keeps whatever view was
                   // set before the failure.
                   LogHelper.WriteLog("PlayerStateChangedHandle云回看状态处理发生异常：" + ex, LogType.Error);
               }
           }));
        }

        #region ContextMenu相关

        /// <summary>
        /// 初始化右键菜单
        /// </summary>
        private void InitContextMenu()
        {
            // Entries are added in the order fixed by menuItemList. Each separator is a MenuItem
            // with a shared style, so it also takes up an index.
            var menu = new ContextMenu();

            var item = UIHelper.CreateMenuItem(("关闭全部视窗"), HandleMenuItemClick);
            menu.Items.Add(item);
            item = UIHelper.CreateMenuItem(("停止播放"), HandleMenuItemClick);
            // The stop entry starts disabled; PropertyChanged enables it once a camera is bound to
            // the view model.
            item.IsEnabled = false;
            menu.Items.Add(item);
            item = UIHelper.CreateMenuItem(("暂停播放"), HandleMenuItemClick);
            menu.Items.Add(item);
            var seper = new MenuItem() { Style = Application.Current.Resources["CommonCMenuSperStyle"] as Style };
            menu.Items.Add(seper);
            item = UIHelper.CreateMenuItem(("开始录像"), HandleMenuItemClick);
            menu.Items.Add(item);
            seper = new MenuItem() { Style = Application.Current.Resources["CommonCMenuSperStyle"] as Style };
            menu.Items.Add(seper);
            item = UIHelper.CreateMenuItem(("截图"), HandleMenuItemClick);
            menu.Items.Add(item);
            item = UIHelper.CreateMenuItem(("下载该段云存"), HandleMenuItemClick);
            menu.Items.Add(item);
            item = UIHelper.CreateMenuItem("开启局部放大", HandleMenuItemClick);
            menu.Items.Add(item);
            item = UIHelper.CreateMenuItem(("开启语音监听"), HandleMenuItemClick);
            menu.Items.Add(item);
            item = UIHelper.CreateMenuItem(("调整名称大小"), HandleMenuItemClick);
            menu.Items.Add(item);
            seper = new MenuItem() { Style = Application.Current.Resources["CommonCMenuSperStyle"] as Style };
            menu.Items.Add(seper);
            item = UIHelper.CreateMenuItem(("全屏"), HandleMenuItemClick);
            menu.Items.Add(item);
            ContextMenu = menu;
            ContextMenu.Style = Application.Current.Resources["CommonCMenuStyle"] as Style;
            // The name-size entry at index 10 becomes a submenu of font sizes. Each label ends in
            // "px", which SubHandleMenuItemClick strips to get the number.
            var subMenu = ContextMenu.Items[Convert.ToInt32(menuItemList.NameSize)] as MenuItem;
            subMenu.Items.Add(UIHelper.CreateMenuItem(("12px"), SubHandleMenuItemClick));
            subMenu.Items.Add(UIHelper.CreateMenuItem(("14px"), SubHandleMenuItemClick));
            subMenu.Items.Add(UIHelper.CreateMenuItem(("16px"), SubHandleMenuItemClick));
            subMenu.Items.Add(UIHelper.CreateMenuItem(("17px"), SubHandleMenuItemClick));
            subMenu.Items.Add(UIHelper.CreateMenuItem(("20px"), SubHandleMenuItemClick));

        }
        /// <summary>
        /// 修改VM属性后，更新ContextMenu的状态
        /// </summary>
        private void PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Invoke moves the update onto the UI thread, so the view model can raise
            // PropertyChanged from any thread. It returns early while the menu is not yet built.
            this.Dispatcher.Invoke((Action)(() =>
           {
               if (ContextMenu == null) return;
               switch (e.PropertyName)
               {
                   // Index CloseWin holds the stop entry, which is usable only while a camera is
                   // bound.
                   case nameof(VM.CameraItem):
                       var item = ContextMenu.Items[Convert.ToInt32(menuItemList.CloseWin)] as MenuItem;
                       if (item != null)
                           item.IsEnabled = VM.CameraItem != null;
                       break;
                   case nameof(VM.State):
                       PlayerStateChangedHandle(VM.State);
                       break;
                   case nameof(VM.IsPlaying):
                       UpdateContextMenuEnable(VM.IsPlaying);
                       break;
                   case nameof(VM.VideoVolume):
                       //声音
                       var itemV = ContextMenu.Items[Convert.ToInt32(menuItemList.Volume)] as MenuItem;
                       // A volume of 0 means muted, so the entry offers to turn listening on; any
                       // other volume offers to turn it off. These header texts are the keys that
                       // HandleMenuItemClick switches on.
                       itemV.Header = VM.VideoVolume == 0 ? "开启语音监听" : "关闭语音监听";
                       break;
                   case nameof(VM.IsZoomEnable):
                       var itemZ = ContextMenu.Items[Convert.ToInt32(menuItemList.ZoomOut)] as MenuItem;
                       itemZ.Header = VM.IsZoomEnable ? "关闭局部放大" : "开启局部放大";
                       // Switching zoom either way also returns the player panel to the tile's
                       // size at the origin, so no pan or scale carries over.
                       m_IsOpenMouseWheelVlc = VM.IsZoomEnable;
                       ReductionSingleVlcPlayersFormCtl();
                       break;
                   case nameof(VM.IsPause):
                       var itemP = ContextMenu.Items[Convert.ToInt32(menuItemList.PauseWin)] as MenuItem;
                       itemP.Header = VM.IsPause ? "开始播放" : "暂停播放";
                       break;
                   case nameof(VM.IsRecording):
                       var itemR = ContextMenu.Items[Convert.ToInt32(menuItemList.Record)] as MenuItem;
                       itemR.Header = VM.IsRecording ? "停止录像" : "开始录像";
                       break;
               }
           }));
        }

        /// <summary>
        /// 更新右键菜单是否可用状态
        /// </summary>
        public void UpdateContextMenuEnable(bool isLiving)
        {
            TalleViaLogHelper.AddTalleViaLogByAction("0316", "云回看_图像右键");
            if (ContextMenu == null) return;
            // Indices 2 through 10 cover pause, record, snapshot, download, zoom, volume, name
            // size and the separators between them. Each is enabled only while playing and not
            // recording. Close-all, stop and full screen lie outside this range and keep their own
            // state.
            for (int i = Convert.ToInt32(menuItemList.PauseWin); i <= Convert.ToInt32(menuItemList.NameSize); i++)
            {
                var item = ContextMenu.Items[i] as MenuItem;
                if (item == null) continue;
                item.IsEnabled = false;
                if (isLiving)
                {
                    if (!VM.IsRecording)
                        item.IsEnabled = true;
                }
            }
            //录制
            if (ContextMenu.Items.Count > 3)
            {
                var item = ContextMenu.Items[Convert.ToInt32(menuItemList.Record)] as MenuItem;
                item.IsEnabled = isLiving && VM.IsOneSpeed && !VM.Is35114Device;
            }
            //下载录像
            var itemRecords = ContextMenu.Items[Convert.ToInt32(menuItemList.Download)] as MenuItem;
            itemRecords.IsEnabled = isLiving && VM.FileSource == PlayType.CloudVideo && !VM.Is35114Device;
        }
        private async void HandleMenuItemClick(object sender, RoutedEventArgs e)
        {
            // Dispatch is by visible text: a MenuItem contributes its Header and a Button its
            // Content, and the missing part concatenates as empty. Each toggling entry is matched
            // under both of its labels, so renaming a header in InitContextMenu or PropertyChanged
            // needs the same change here.
            switch (((sender as MenuItem)?.Header + (sender as Button)?.Content?.ToString()))
            {
                //关闭全部
                case "关闭全部视窗":
                    TalleViaLogHelper.AddTalleViaLogByAction("031601", "云回看_图像右键_关闭全部视窗");
                    EventMgr.TriggerEvent(EventId.CloseAllPlayback);
                    break;
                //停止播放
                case ("停止播放"):
                    TalleViaLogHelper.AddTalleViaLogByAction("031601", "云回看_图像右键_停止播放");
                    VM.Stop_MouseLeftButtonUpCommand.Execute(null);
                    break;
                //暂停/恢复 窗口
                case ("开始播放"):
                case ("暂停播放"):
                    TalleViaLogHelper.AddTalleViaLogByAction("031602", "云回看_图像右键_暂停播放");
                    // Both the pause and the resume label run the same view-model command with a
                    // null parameter.
                    VM.Play_MouseLeftButtonUpCommand.Execute(null);
                    break;

                //录像
                case ("停止录像"):
                case ("开始录像"):
                    TalleViaLogHelper.AddTalleViaLogByAction("031603", "云回看_图像右键_开始录像");
                    VM.SwitchRecordVideo();
                    break;
                case ("截图"):
                    TalleViaLogHelper.AddTalleViaLogByAction("031604", "云回看_图像右键_截图");
                    VM.SnapShot(null);
                    break;

                //局部放大
                case ("关闭局部放大"):
                case ("开启局部放大"):
                    TalleViaLogHelper.AddTalleViaLogByAction("031605", "云回看_图像右键_开启局部放大");
                    VM.LocalZoomCamera(null);
                    break;
                //关闭语音
                case ("关闭语音监听"):
                case ("开启语音监听"):
                    TalleViaLogHelper.AddTalleViaLogByAction("031606", "云回看_图像右键_开启语音监听");
                    VM.SetCloudVideoMute(null);
                    break;
                // The full-screen entries only raise PlaybackFullScreenSwitch with the requested
                // state. The header flips later, when HandleToMulitLivingFullScreen is notified.
                case ("退出全屏"):
                    TalleViaLogHelper.AddTalleViaLogByAction("031607", "云回看_图像右键_全屏");
                    EventMgr.TriggerEvent(EventId.PlaybackFullScreenSwitch,false);
                    break;
                case ("全屏"):
                    TalleViaLogHelper.AddTalleViaLogByAction("031607", "云回看_图像右键_全屏");
                    EventMgr.TriggerEvent(EventId.PlaybackFullScreenSwitch,true);
                    break;
                case ("下载该段云存"):
                    VM.DownloadCurrentVideo();
                    break;
            }
        }

        //子菜单 调整视频名字大小单位处理
        private void SubHandleMenuItemClick(object sender, RoutedEventArgs e)
        {
            // Drops the last two characters, so "17px" becomes "17" and the device name's font
            // size becomes 17.
            string strHeader = (sender as MenuItem).Header.ToString();//这里得到类似“12px” 的字符串
            tDeviceName.FontSize = Convert.ToDouble(strHeader.Substring(0, strHeader.Length - 2));
        }
        /// <summary>
        /// 全屏 显示右键菜单的退出
        /// </summary>
        private void HandleToMulitLivingFullScreen(object obj)
        {
            // obj is read as a boolean: true shows the exit label and false the enter label. The
            // panel is then moved back to the origin.
            var item = ContextMenu.Items[Convert.ToInt32(menuItemList.Full)] as MenuItem;
            if (item != null)
            {
                item.Header = Convert.ToBoolean(obj) ? "退出全屏" : "全屏";
                HandleVideoStateChanged(null);
            }
        }
        #endregion


        private void CloudPlayerLayerIteMouseLeave(object sender, MouseEventArgs e)
        {
            // Leaving the tile ends a drag, so a button released outside the tile does not leave
            // panning armed.
            MoveFlag = false;

        }

        public void CloudPlayerLayerItemMouseUp(object sender, MouseButtonEventArgs e)
        {
            MoveFlag = false;
        }
        public void CloudPlayerLayerItemMouseDown(object sender, MouseButtonEventArgs e)
        {
            // Clicking always selects this tile in the shared playback view model, whether or not
            // zoom is on. A null e selects the tile without starting a drag.
            PlaybackViewModel.Instance.SelectItem((DataContext as PlaybackBlockItemViewModel).Id);
            if (!m_IsOpenMouseWheelVlc)
            {
                return;
            }
            if (e == null) 
            {
                return;
            }
            // The drag start is stored in device-independent units relative to this tile.
            // Differences from it are applied below directly as pixel offsets.
            previousMousePoint = e.GetPosition(sender as CloudPlayerLayerItem);
            MoveFlag = true;
        }
        public void CloudPlayerLayerItemMouseMove(object sender, MouseEventArgs e)
        {
            (DataContext as PlaybackBlockItemViewModel).MouseMove();
            if (!m_IsOpenMouseWheelVlc)
            {
                return;
            }
            if (MoveFlag)
            {
                Console.WriteLine("Pb_MouseMove");
                var layer = sender as CloudPlayerLayerItem;
                Point currentPoint = e.GetPosition(layer);
                // Offsets are truncated to whole units, and previousMousePoint moves only when one
                // of them is non-zero. Slow motion below one unit therefore accumulates instead of
                // being lost.
                var posX = (int)(currentPoint.X - previousMousePoint.X);
                var posY = (int)(currentPoint.Y - previousMousePoint.Y);
                if (posX == 0 && posY == 0)
                {
                    return;
                }
                previousMousePoint = currentPoint;
                m_TableLayoutPanel.SuspendLayout();
                // The clamp keeps the panel covering the tile. When moving left or up, the far
                // edge may not come inside the tile; when moving right or down, the offset may not
                // exceed 0. Example: with a tile 600 physical pixels wide and a 700-wide panel at
                // X -50, a drag 80 left gives -130. Since -130 + 700 = 570 < 600, X becomes 600 -
                // 700 = -100.
                bool isReverseOne = posX < 0;
                bool isReverseTwo = posY < 0;
                int currX = m_TableLayoutPanel.Location.X + posX;
                int currY = m_TableLayoutPanel.Location.Y + posY;
                if (isReverseOne)
                {
                    currX = currX + m_TableLayoutPanel.Width < GetDpiWidth(ActualWidth) ? (int)(GetDpiWidth(ActualWidth) - m_TableLayoutPanel.Width) : currX;
                }
                else
                {
                    currX = currX > 0 ? 0 : currX;
                }
                if (isReverseTwo)
                {
                    currY = currY + m_TableLayoutPanel.Height < GetDpiHeight(ActualHeight) ? (int)(GetDpiHeight(ActualHeight) - m_TableLayoutPanel.Height) : currY;
                }
                else
                {
                    currY = currY > 0 ? 0 : currY;
                }
                m_TableLayoutPanel.Location = new System.Drawing.Point(currX, currY);
                m_TableLayoutPanel.ResumeLayout();
            }
        }
        public void CloudPlayerLayerItemMouseWheel(object sender, MouseWheelEventArgs e)
        {
            if (!m_IsOpenMouseWheelVlc)
            {
                return;
            }
            // Each wheel step changes both sides by Delta/20, so a Delta of 120 grows the panel by
            // 6 pixels and -120 shrinks it by 6. Shrinking is refused only when both width and
            // height would end below the tile's physical size.
            if ((m_TableLayoutPanel.Width + e.Delta / 20.0) < GetDpiWidth(ActualWidth) && (m_TableLayoutPanel.Height + e.Delta / 20.0) < GetDpiHeight(ActualHeight) && e.Delta < 0)
            {
                return;
            }
            // Growth stops at one and a half times the tile's physical width, for example 900
            // pixels for a 600-pixel tile.
            if ((m_TableLayoutPanel.Width + e.Delta / 20.0) > GetDpiWidth(ActualWidth) * 1.5)
            {
                return;
            }
            m_TableLayoutPanel.SuspendLayout();
            m_TableLayoutPanel.Width = m_TableLayoutPanel.Width + e.Delta / 20;
            m_TableLayoutPanel.Height = m_TableLayoutPanel.Height + e.Delta / 20;
            // After shrinking, the panel goes back to the origin, because an old negative offset
            // could now leave part of the tile uncovered.
            if (e.Delta < 0)
                m_TableLayoutPanel.Location = new System.Drawing.Point(0, 0);
            m_TableLayoutPanel.ResumeLayout();
        }
        /// <summary>
        /// 改变大小
        /// 改变视窗时初始化 片段界面 让推流位置合适
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void CloudPlayerLayerItemSizeChanged(object sender, SizeChangedEventArgs e)
        {
            // The refit to the tile's physical size happens only while zoom is on, and unlike
            // ReductionSingleVlcPlayersFormCtl it keeps the current position.
            if (!m_IsOpenMouseWheelVlc)
            {
                return;
            }
            m_TableLayoutPanel.Width = Convert.ToInt32(GetDpiWidth(ActualWidth));
            m_TableLayoutPanel.Height = Convert.ToInt32(GetDpiHeight(ActualHeight));
        }
        /// <summary>
        /// 还原片段界面
        /// </summary>
        public void ReductionSingleVlcPlayersFormCtl()
        {
            // Does nothing when LocateMovement found no panel.
            if (m_TableLayoutPanel != null)
            {
                m_TableLayoutPanel.Width = Convert.ToInt32(GetDpiWidth(ActualWidth));
                m_TableLayoutPanel.Height = Convert.ToInt32(GetDpiHeight(ActualHeight));
                m_TableLayoutPanel.Location = new System.Drawing.Point(0, 0);
            }
        }
        private void SwitchView(ViewIdx id)
        {
            // Off the UI thread, the call is queued on the application dispatcher and returns at
            // once, so the view changes later. On the UI thread it applies immediately.
            if (!Application.Current.Dispatcher.CheckAccess())
            {
                Application.Current.Dispatcher.InvokeAsync(() =>
                {
                    SwitchView(id);
                });
                return;
            }
            // None (-1) collapses the tab control; any other value is shown as the tab at that
            // index.
            tabMain.Visibility = id == ViewIdx.None ? Visibility.Collapsed : Visibility.Visible;
            tabMain.SelectedIndex = (int)id;
        }
        /// <summary>
        /// 单击，跳转到指定时间播放
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SliderVideoProgressPreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // The click position becomes a fraction of the slider's width, scaled by the slider's
            // range. For example, a click at X 150 on a 300-wide slider with range 0 to 3600 seeks
            // to 1800.
            double targetValue = e.GetPosition(Slider_VideoProgress).X / Slider_VideoProgress.ActualWidth * (Slider_VideoProgress.Maximum - Slider_VideoProgress.Minimum);
            (DataContext as PlaybackBlockItemViewModel).Seek(targetValue);
        }
        private void LocateMovement()
        {
            var cloudControl = (this as CloudPlayerLayerItem);
            int seq = cloudControl.Id;
            Console.WriteLine($"Pb_MouseWheel：{cloudControl.Id}");
            // Walks up parent by parent until it reaches a CloudPlayerMainForm or the root of the
            // tree.
            var parentControl = VisualTreeHelper.GetParent(cloudControl);
            while (parentControl != null)
            {
                if (parentControl is CloudPlayerMainForm)
                    break;
                parentControl = VisualTreeHelper.GetParent(parentControl);
            }
            if (parentControl is CloudPlayerMainForm)
            {
                var path = ((CloudPlayerMainForm)parentControl).bckgnd;

                // The main form's background content must be a Grid whose first child is the host
                // aggregate. Within that aggregate's grid, the child at index Id is taken as this
                // tile's PlayerHost, so Id must match the tile's position there.
                if (path != null && (path.Content as Grid).Children != null && (path.Content as Grid).Children.Count > 0 && (path.Content as Grid).Children[0] is FastPlayerHostAgreegate)
                {
                    var agreegate = (path.Content as Grid).Children[0] as FastPlayerHostAgreegate;
                    if (agreegate != null)
                    {
                        var playerHost = agreegate.GridAgreegate.Children[seq] as PlayerHost;
                        m_TableLayoutPanel = playerHost.CloudVlcPlayersFormCtl;
                    }
                }
            }
        }

        // 获取物理像素宽度
        private double GetDpiWidth(double actualWidth)
        {
            // WPF sizes are in units of 1/96 inch; scaling by the monitor DPI gives the physical
            // pixels the hosted panel uses. For example, an ActualWidth of 400 at 144 DPI is 400 ×
            // 1.5 = 600.
            return actualWidth * (VisualTreeHelper.GetDpi(this).PixelsPerInchX / 96.0);
        }
        // 获取物理像素高度
        private double GetDpiHeight(double actualHeight)
        {
            return actualHeight * (VisualTreeHelper.GetDpi(this).PixelsPerInchY / 96.0);
        }

        private void OnPreviewMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Raises PlaybackDoubleClick with this tile's Id.
            EventMgr.TriggerEvent(EventId.PlaybackDoubleClick, Id);
        }
    }
}
