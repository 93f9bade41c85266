/*
 * A WPF tile for one cell of a recorded-video playback grid: it shows overlay views by tab index,
 * builds a right-click menu, turns player state callbacks into views, menu states and global
 * events, and pans or zooms the hosted WinForms TableLayoutPanel. Player states come in through
 * PlayerStateChangedHandle, either from the player or from VM.State changes. Menu clicks and state
 * lookups go to the block item that MultiCloudPlayersCtr returns for this tile's Id. The mouse
 * handlers share m_TableLayoutPanel, m_SingleVlcPlayersFormCtl, MoveFlag and previousMousePoint. A
 * mouse-down must set the drag anchor and MoveFlag before a mouse-move can pan. Loaded and
 * Unloaded subscribe to and unsubscribe from the global EventMgr events as a pair.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using TableLayoutPanel = System.Windows.Forms.TableLayoutPanel;
using CyveNo.ViewModels;
using DrareTra.Helpers;
using TELNERIO.VLCPlayerForm;
using CyveNo.Function;
using Airhack;
using IModelDataHandle.ResponseModel;
using DrareTra.Utilities;
using DrareTra.Enums;
using DrareTra.Event;
using CyveNo.Event;
using DrareTra.Actions;
using CyveNo.SaveData;
using System.Windows.Threading;
using CyveNo.Views.CloudVideoPlay.Model;
using CyveNo.Actions;
using CyveNo.Views.CloudVideoPlay.Strategy;
using CyveNo.Views.TipWindow;
using DrareTra.Contracts;
using CyveNo.Styles.Controls.FastPlayerCtrl;
using CyveNo.Views.CloudVideoPlay.VM;
using System.ComponentModel;
using System.IO;
using System.Net.Cache;
using System.Windows.Media.Imaging;
using static DrareTra.Contracts.IVlcPlayer;
using PlayType = CyveNo.Views.CloudVideoPlay.Model.PlayType;

namespace CyveNo.Views.CloudVideoPlay
{
	/// <summary>
	/// CloudPlayerLayerItem.xaml 的交互逻辑
	/// </summary>
	public partial class CloudPlayerLayerItem : UserControl, IBlockGridItem
	{
		/// <summary>
		/// 是否允许选择(钉选)(一体化页面必须允许可以选中，子城市页面需选择不允许选中，不能存在钉选效果)
		/// </summary>
		public static bool IsEnableSelected { get; set; } = true;

		/// <summary>
		/// 是否开启鼠标滚轮局部放大
		/// </summary>
		public bool m_IsOpenMouseWheelVlc { get; set; }

		/// <summary>
		/// The WinForms player form control and its first child panel, found by walking up the
		/// visual tree. The panel is what gets resized for zoom and moved for pan, and the form
		/// control's size is the reference for how far the panel can move.
		/// </summary>
		private SingleVlcPlayersFormCtl m_SingleVlcPlayersFormCtl;
		private TableLayoutPanel m_TableLayoutPanel;
		/// <summary>
		/// Holds the opposite of the block item's IsPauseEnable. While it is true, a Playing state
		/// counts as showing a picture and does not switch to the loading view. ReSetStatus sets it
		/// back to false.
		/// </summary>
		private bool m_isPauseToPlay = false;
		/// <summary>
		/// Set from the full-screen event; it decides whether entry 9 of the menu reads as enter or
		/// exit full screen.
		/// </summary>
		private bool isFullScreen = false;
		/// <summary>
		/// True only between a drag-starting mouse-down (with zoom on and a panel found) and
		/// mouse-up or mouse-leave; mouse-move pans only while it is set.
		/// </summary>
		private bool MoveFlag = false;

		/// <summary>
		/// Key used to fetch this tile's block item from MultiCloudPlayersCtr, and in
		/// LocateMovement the child index inside the player grid.
		/// </summary>
		public int Id { get; set; }

		public bool Visible
		{
			// Setting false collapses the tile, so it gives up its layout space rather than being
			// merely hidden.
			get => Visibility == Visibility.Visible;
			set => Visibility = value ? Visibility.Visible : Visibility.Collapsed;
		}

		public bool IsRecording
		{
			// The visibility of the recording indicator is the stored state; nothing else records
			// whether a recording is running.
			get => grRecording.Visibility == Visibility.Visible;
			set
			{
				grRecording.Visibility = value ? Visibility.Visible : Visibility.Collapsed;
				// Index 3 is the record entry in the menu that InitContextMenu builds, so the
				// header follows the recording state.
				if (ContextMenu.Items.Count > 2)
				{
					((MenuItem)ContextMenu.Items[3]).Header = value ? "停止录像" : "开始录像";
				}
			}
		}

		public bool IsSelected
		{
			// Selection is stored as the border thickness. On pages where IsEnableSelected is
			// false, setting true draws no border, so reading the property back gives false.
			get => brLayout.BorderThickness.Left > 0;
			set
			{
				brLayout.BorderThickness = new Thickness((value && IsEnableSelected) ? 2 : 0);
			}
		}

		public CloudPlayerLayerItem()
		{
			// The menu is queued with InvokeAsync and is built after the constructor returns.
			// Until then ContextMenu is null, and the handlers that touch it return early.
			InitializeComponent();

			// The progress slider binds to the shared PlayCloudVideoVM singleton, so every tile
			// shows the same progress source.
			grid_slider.DataContext = PlayCloudVideoVM.Instance;//设置数据源

			Application.Current.Dispatcher.InvokeAsync(() =>
			{
				InitContextMenu();
			});

			// The Loaded handler removes this handler before adding it again, so this early
			// subscription plus later loads leave a single handler attached.
			CloudPlayerBlockItemVM.PropertyChanged += CloudPlayerBlockItemVM_PropertyChanged;
			// 一体化页面，选中时背景一定为透明颜色
			brLayout.Background = new SolidColorBrush(IsEnableSelected ? Color.FromArgb(1, 0, 0, 0) : Colors.Transparent);

			//将 Loaded Unloaded 作为成对事件进行订阅取消事件
			Loaded += CloudPlayerLayerItem_Loaded;
			// Loaded can fire more than once, for example when the tile is re-parented. Each
			// Unloaded undoes what the matching Loaded added.
			Unloaded += CloudPlayerLayerItem_Unloaded;
		}

		private void CloudPlayerLayerItem_Unloaded(object sender, RoutedEventArgs e)
		{
			// Detaches every listener that Loaded attaches, so a tile that has left the visual
			// tree stops reacting to global events.
			CloudPlayerBlockItemVM.PropertyChanged -= CloudPlayerBlockItemVM_PropertyChanged;
			EventMgr.RemoveListener(EventId.ToMulitLivingFullScreen, HandleToMulitLivingFullScreen);
			EventMgr.RemoveListener(EventId.WindowMaxOrNormal, HandleVideoStateChanged);
			EventMgr.RemoveListener(EventId.PlaybackTypeNotSupportNotify, CallBackPlaybackTypeNotSupportNotify);
			EventMgr.RemoveListener(EventId.AutoNextPlay, AutoNextPlay);
			EventMgr.RemoveListener(EventId.UpdateProgessBar, UpdateProgessBar);
		}

		private void CloudPlayerLayerItem_Loaded(object sender, RoutedEventArgs e)
		{
			// Removing before adding keeps exactly one PropertyChanged handler, whether this is
			// the first load or a repeated one.
			CloudPlayerBlockItemVM.PropertyChanged -= CloudPlayerBlockItemVM_PropertyChanged;
			CloudPlayerBlockItemVM.PropertyChanged += CloudPlayerBlockItemVM_PropertyChanged;
			EventMgr.AddListener(EventId.ToMulitLivingFullScreen, HandleToMulitLivingFullScreen);
			EventMgr.AddListener(EventId.WindowMaxOrNormal, HandleVideoStateChanged);
			EventMgr.AddListener(EventId.PlaybackTypeNotSupportNotify, CallBackPlaybackTypeNotSupportNotify);
			EventMgr.AddListener(EventId.AutoNextPlay, AutoNextPlay);
			EventMgr.AddListener(EventId.UpdateProgessBar, UpdateProgessBar);
		}

		/// <summary>
		/// obj must be a boxed double, because the unboxing cast fails for any other type. The
		/// update runs synchronously on the UI thread.
		/// </summary>
		private void UpdateProgessBar(object obj)
		{
			Application.Current.Dispatcher.Invoke(() =>
			{
				//如果进度条在拖拽中，则停止更新
				if (_isDragging)
				{
					return;
				}

				// Skipped while the thumb is being dragged, so incoming progress does not pull the
				// thumb away from the user's hand.
				Slider_VideoProgress.Value = (double)obj;
			});
		}

		private bool _isDragging = false;//是否开始拖拽
		/// <summary>
		/// The seek happens once, when the thumb is released, rather than on every drag step.
		/// </summary>
		private void OnProgressDragCompleted(object sender, RoutedEventArgs e)
		{
			_isDragging = false;
			PlayCloudVideoVM.Instance.Seek((sender as Slider).Value);
		}

		private void OnProgressDragStarted(object sender, RoutedEventArgs e)
		{
			_isDragging = true;
		}

		/// <summary>
		/// Turns the click's x-offset into a position in the slider's range. Example: a click at
		/// X=150 on a slider 300 wide with range 0..600 gives 150/300*600 = 300.
		/// </summary>
		private void Slider_VideoProgress_PreviewMouseDown(object sender, MouseButtonEventArgs e)
		{
			var slider = sender as Slider;
			//转化为视频时间
			var time = (e.GetPosition(slider).X / slider.ActualWidth) * (slider.Maximum - slider.Minimum);
			PlayCloudVideoVM.Instance.Seek(time);
		}

		/// <summary>
		/// Shows the prompt that the next video will play.
		/// </summary>
		private void AutoNextPlay(object obj)
		{
			SwitchView(ViewIdx.AutoPlayNextTip);
		}
		//播放不支持回调
		public void CallBackPlaybackTypeNotSupportNotify(object obj)
		{
			var playType = (PlayType)(obj as object[])[0];

			//重连视图
			if (playType == PlayType.Cloud)
			{
				SwitchView(ViewIdx.ReconnectView);
				return;
			}

			//非国标摄像头视图
			if (playType == PlayType.Local)
			{
				SwitchView(ViewIdx.NotGBCameraView);
				return;
			}

			//SD卡录像不支持回放
			if (playType == PlayType.SDCard)
			{
				if ((obj as object[]).Length == 1)
				{
					SwitchView(ViewIdx.SDNotSupportedViewPhoneTip);
				}
				else
				{
					SwitchView(ViewIdx.SDNotSupportedView);
				}
				return;
			}
		}

		/// <summary>
		/// Moves a panned panel back to the origin after the window maximises or restores. It does
		/// nothing until a mouse handler has found the panel.
		/// </summary>
		private void HandleVideoStateChanged(object obj)
		{
			//状态改变后会重新使用grid默认尺寸布局，故还原状态方便鼠标滚轮缩放视频
			Dispatcher.Invoke(() =>
			{
				if (m_TableLayoutPanel != null)
				{
					m_TableLayoutPanel.Location = new System.Drawing.Point(0, 0);
				}
			});
		}

		/// <summary>
		/// 重置状态
		/// </summary>
		public void ReSetStatus()
		{
			// The block item is fetched by Id. Its uid is read for the notifications below before
			// the UI block clears it.
			var itemvm = MultiCloudPlayersCtr.Current.GetPlayBlockItem(this.Id);
			itemvm.IsZoomEnable = false;
			// The "1" flag marks the device as no longer playing; the Connecting/Loading case sends
			// "0" for the same uid.
			EventMgr.TriggerEvent(EventId.NotifyDeviceTreeDevicePlaying, new string[] { "1", itemvm.PlayInfo?.uid });
			EventMgr.TriggerEvent(EventId.NotifyMyGroupDevicePlaying, new string[] { "1", itemvm.PlayInfo?.uid });
			// Takes the device off the saved playing list and reports status 0 to the squared
			// view, the opposite of the 1 sent while loading or playing.
			SaveDataPlayDevice.RemovePlayingDeviceList(itemvm.PlayInfo?.uid);
			SquaredAction.NotifyPlayingStatus(itemvm.PlayInfo?.uid, 0);
			VMPlayBackAction.ReSetAllStatus(); // 重置回放页面的状态，以防暂停播放后，回放页面的词状态还是播放中

			// When called from PlayerStateChangedHandle this already runs on the UI thread, so
			// Dispatcher.Invoke executes it inline. Views that the caller picks afterwards then
			// replace the default view set here.
			this.Dispatcher.Invoke(() =>
			{
				txtNoRecordData.Text = "暂无视频";
				m_isPauseToPlay = false;
				SwitchView(ViewIdx.DefaultView);
				tDeviceName.Text = string.Empty;
				tWeakNetTip.Visibility = Visibility.Collapsed;
				waterMark.Visibility = Visibility.Collapsed;
				if (itemvm.PlayInfo != null)
				{
					// The uid is cleared last, so the events above still carry it.
					// UpdateContextMenuEnable then sees no device and disables the stop entry.
					itemvm.PlayInfo.uid = string.Empty;
				}
				UpdateContextMenuEnable(false);
			});
		}

		/// <summary>
		/// The event is static and shared by every block item, so changes for other tiles are
		/// filtered out by comparing LayerItem with this control. Menu indexes used: 1 pause, 3
		/// record, 5 snapshot, 6 zoom, 7 volume.
		/// </summary>
		private void CloudPlayerBlockItemVM_PropertyChanged(CloudPlayerBlockItemVM itemVm, string property)
		{
			this.Dispatcher.Invoke(() =>
			{
				if (ContextMenu == null)
				{
					return;
				}
				if (!ReferenceEquals(itemVm.LayerItem, this))
				{
					return;
				}
				switch (property)
				{
					// With IsPauseEnable true the entry offers to start playback, and the record
					// and snapshot entries are disabled. With it false, both entries are enabled.
					case nameof(CloudPlayerBlockItemVM.IsPauseEnable):
						((MenuItem)ContextMenu.Items[1]).Header = itemVm.IsPauseEnable ? "开始播放" : "暂停播放";
						m_isPauseToPlay = !itemVm.IsPauseEnable;
						m_isPauseToPlay = !itemVm.IsPauseEnable;
						((MenuItem)ContextMenu.Items[3]).IsEnabled = !itemVm.IsPauseEnable;
						((MenuItem)ContextMenu.Items[5]).IsEnabled = !itemVm.IsPauseEnable;
						break;
					// The recording flag is read from the video tool add-in, not from a property
					// on the item view model.
					case "IsRecording":
						((MenuItem)ContextMenu.Items[3]).Header = itemVm._videoToolAddin.IsRecording ? "停止录像" : "开始录像";
						break;
					case nameof(CloudPlayerBlockItemVM.IsVolumeEnable):
						((MenuItem)ContextMenu.Items[7]).Header = itemVm.IsVolumeEnable ? "关闭语音监听" : "开启语音监听";
						break;
					// Turning zoom on or off also snaps the panel back to full size at the origin
					// through ReductionSingleVlcPlayersFormCtl.
					case nameof(CloudPlayerBlockItemVM.IsZoomEnable):
						((MenuItem)ContextMenu.Items[6]).Header = itemVm.IsZoomEnable ? "关闭局部放大" : "开启局部放大";
						//开启局部放大
						m_IsOpenMouseWheelVlc = itemVm.IsZoomEnable;
						ReductionSingleVlcPlayersFormCtl();
						break;
					//水印
					case nameof(CloudPlayerBlockItemVM.IsShowWaterMark):
						waterMark.Visibility = itemVm.IsShowWaterMark ? Visibility.Visible : Visibility.Collapsed;
						waterMark.Mark = itemVm.MarkContent;
						break;
				}
			});
		}

		/// <summary>
		/// 各种回调状态主动上报
		/// </summary>
		/// <param name="playerStateType"></param>
		public void PlayerStateChangedHandle(PlayerStateTypeEnum playerStateType)
		{
			Console.WriteLine($"PlayerStateChangedHandle--{playerStateType}");
			Dispatcher.Invoke(new Action(() =>
			{
				try
				{
					// Collapses all overlays first; each case below selects the view it needs.
					SwitchView(ViewIdx.None);
					var item = MultiCloudPlayersCtr.Current.GetPlayBlockItem(Id);
					// Computed from the incoming state before the switch below, so Playing2
					// counts here even though the switch later rewrites it.
					item.VlcPlayerCtl.IsPictureShow = playerStateType == PlayerStateTypeEnum.ReFlashSucess
														|| playerStateType == PlayerStateTypeEnum.Playing2
														|| playerStateType == PlayerStateTypeEnum.ReceivedIFrameFaild
														|| playerStateType == PlayerStateTypeEnum.Buffering
													|| (m_isPauseToPlay && playerStateType == PlayerStateTypeEnum.Playing);

					// For the states listed under it, the menu enabling after this switch uses the
					// rewritten state.
					switch (playerStateType)
					{
						case PlayerStateTypeEnum.ReConnect:
							SwitchView(ViewIdx.DefaultView);
							btnReConnect_MouseDown(null, null);
							break;
						case PlayerStateTypeEnum.Init:
							ReSetStatus();
							break;
						// ReSetStatus shows the default view. A cloud context then shows no-record
						// when cloudStatus is true and no-package when it is false; a local-record
						// context shows the no-local-record view. Other contexts, such as SDCard,
						// stay on the default view.
						case PlayerStateTypeEnum.Error: //播放出错	
						case PlayerStateTypeEnum.NoVideoData:
							ReSetStatus();
							if (item.PlayInfo == null)
							{
								break;
							}

							switch (PlayCloudVideoVM.CloudVideoContext)
							{
								//缺少套餐
								case VideoType.CloudVideo:
									if (item.PlayInfo.cloudStatus)
									{
										SwitchView(ViewIdx.NoCloudRecordView);
									}
									else
									{
										SwitchView(ViewIdx.NoCloudPackageView);
									}
									break;
								case VideoType.LocalRecord:
									SwitchView(ViewIdx.NoLocalRecordView);
									break;
							}

							break;
						// Unlike Error, this state does not reset the tile, so playing
						// notifications stay as they were. The failure text stays until
						// ReSetStatus puts the default text back.
						case PlayerStateTypeEnum.PlaybackError: //播放回放失败
							if (item.PlayInfo != null)
							{
								switch (PlayCloudVideoVM.CloudVideoContext)
								{
									//缺少套餐
									case VideoType.CloudVideo:
										if (item.PlayInfo.cloudStatus)
										{
											SwitchView(ViewIdx.NoCloudRecordView);
										}
										else
										{
											SwitchView(ViewIdx.NoCloudPackageView);
										}
										break;
									case VideoType.LocalRecord:
										SwitchView(ViewIdx.NoLocalRecordView);
										break;
								}
							}
							txtNoRecordData.Text = "获取视频地址失败";
							break;
						// Reports a context-specific code pair before resetting. A context outside
						// the three listed is reset without a report.
						case PlayerStateTypeEnum.StopPlay: //停止播放
						case PlayerStateTypeEnum.StopPlayback:
							if (PlayCloudVideoVM.CloudVideoContext == VideoType.CloudVideo)
							{
								TalleViaLogHelper.playInfoToReport(item.PlayInfo, "40002", "云存视频地址无法播放", "cloud_playError");
							}
							else if (PlayCloudVideoVM.CloudVideoContext == VideoType.LocalRecord)
							{
								TalleViaLogHelper.playInfoToReport(item.PlayInfo, "50002", "本地录像回看无法播放", "record_playRtspError");
							}
							else if (PlayCloudVideoVM.CloudVideoContext == VideoType.SDCard)
							{
								TalleViaLogHelper.playInfoToReport(item.PlayInfo, "50002", "本地录像回看无法播放", "record_playP2pError");
							}
							ReSetStatus();
							SwitchView(ViewIdx.DefaultView);
							break;
						case PlayerStateTypeEnum.PlayerReady:
							SwitchView(ViewIdx.DefaultView);
							break;
						// Marks the device as playing: flag "0" goes to the device tree and the
						// group list, status 1 goes to the squared view, and the uid is stored as
						// the current playback device. Page controls stay disabled until the
						// I-frame state.
						case PlayerStateTypeEnum.Connecting:
						case PlayerStateTypeEnum.Loading:
						case PlayerStateTypeEnum.LoadPlayUrl:
						case PlayerStateTypeEnum.PLAY_LOADING:
							{
								SwitchView(ViewIdx.LoadingView);
								//开始播放的时候 设置提过播放页 播放控件不可用
								EventMgr.TriggerEvent(EventId.NotifySetPageControlEnabled, false);
								SquaredAction.NotifyPlayingStatus(item.PlayInfo?.uid, 1);
								EventMgr.TriggerEvent(EventId.NotifyDeviceTreeDevicePlaying, new string[] { "0", item.PlayInfo?.uid });
								EventMgr.TriggerEvent(EventId.NotifyMyGroupDevicePlaying, new string[] { "0", item.PlayInfo?.uid });
								SaveDataPlayDevice.g_playBackDevice = item.PlayInfo?.uid;
							}
							break;
						// A non-zero m_progress on a cloud clip is applied again, so resuming from
						// pause continues where it stopped. The Ended case sets it to 0, which
						// skips this step.
						case PlayerStateTypeEnum.Playing:
							{
								//暂停播放状态时，云录像截到的图片显示不出来，做特殊处理
								if (item.m_progress != 0 && item.m_CurrentRegionItem.playType == PlayType.Cloud)
								{
									item.SetVideoTime(item.m_progress);
								}
								//因为暂停后再点击播放，会先接收loading事件,导致loadingview显示，所以这个if判断
								if (!m_isPauseToPlay)
								{
									SwitchView(ViewIdx.LoadingView);
								}

								SquaredAction.NotifyPlayingStatus(item.PlayInfo?.uid, 1);//正在播放设备列表

								//设置视频原始比
								item.SetAspectRatio(item.VlcPlayerCtl.PictureWidth, item.VlcPlayerCtl.PictureHeight);
								// Cloud playback applies the item's chosen speed and pushes the
								// clip list to the time bar. Local recordings are held at speed 1.
								if (PlayCloudVideoVM.CloudVideoContext == VideoType.CloudVideo)//云存录像播放设置速度
								{
									item.VlcPlayerCtl.VlcPlayer?.VideoMediaPlayerSetRate(item.SpeedNumber);
									EventMgr.TriggerEvent(EventId.NotifySetTimeBarData, VideoStrategyContext.GetAllVideoCloud());
								}
								else if (PlayCloudVideoVM.CloudVideoContext == VideoType.LocalRecord)
								{
									item.VlcPlayerCtl.VlcPlayer?.VideoMediaPlayerSetRate(1);//本地录像回看暂不支持倍速，为了统一，暂时这样写
								}
							}
							break;
						// First decoded frame: reports success and logs the seconds since the
						// static CloudPlayerBlockItemVM.dtBegin. Page controls are enabled only
						// when no recording is running.
						case PlayerStateTypeEnum.ReFlashSucess://收到I帧回调
							{
								if (PlayCloudVideoVM.CloudVideoContext == VideoType.CloudVideo)
								{
									TalleViaLogHelper.playInfoToReport(item.PlayInfo, "40000", "", "cloud_playingDevice");
								}
								else
								{
									TalleViaLogHelper.playInfoToReport(item.PlayInfo, "50000", "", "record_playingDevice");
								}
								string playSeconds = (DateTime.Now - CloudPlayerBlockItemVM.dtBegin).TotalSeconds.ToString();
								LogHelper.WriteLog(item.PlayInfo?.uid + "云回看视频播放Total耗时：" + playSeconds + "秒");
								//开始播放的时候 设置提过播放页 播放控件不可用
								item.SetPageControlEnabled(!IsRecording);
								//计算总时长
								if (PlayCloudVideoVM.CloudVideoContext != VideoType.LocalRecord)
								{
									EventMgr.TriggerEvent(EventId.NotifySetTimeBarData, VideoStrategyContext.GetAllVideoCloud());
								}
								SquaredAction.NotifyPlayingStatus(item.PlayInfo?.uid, 1);//正在播放设备列表

								//设置视频原始比
								item.SetAspectRatio(item.VlcPlayerCtl.PictureWidth, item.VlcPlayerCtl.PictureHeight);
							}
							break;
						// Only logs here. The rewrite below makes the menu enabling after the
						// switch treat this state like ReFlashSucess.
						case PlayerStateTypeEnum.Playing2:
							Console.WriteLine($"视窗【{item.Id + 1}】{tDeviceName.Text}的i帧来啦");
							LogHelper.WriteLog("设备码【" + item.PlayInfo?.uid + "】 回调状态：【" + playerStateType.ToString() + "】 Playurl:【" + LogHelper.RetEncrptMsg(item.PlayInfo?.url) + "】");
							// Rewrites the state so the menu enabling below treats a Playing2
							// like a received I-frame.
							playerStateType = PlayerStateTypeEnum.ReFlashSucess;
							break;
						// The weak-network tip stays visible until ReSetStatus collapses it.
						case PlayerStateTypeEnum.Buffering://收到弱网状态回调
							tWeakNetTip.Visibility = Visibility.Visible;
							break;
						// Clearing the progress stops the next Playing state from seeking back to
						// the old position.
						case PlayerStateTypeEnum.Ended:
							item.m_progress = 0;
							break;


					}

					//禁用播放菜单
					UpdateContextMenuEnable(playerStateType == PlayerStateTypeEnum.ReFlashSucess
											|| playerStateType == PlayerStateTypeEnum.Playing
											|| playerStateType == PlayerStateTypeEnum.ReceivedIFrameFaild
											|| playerStateType == PlayerStateTypeEnum.Buffering);

					//断网，弹出重连框，更新菜单
					if (!InternetHelper.Status && playerStateType != PlayerStateTypeEnum.Init)
					{
						item.VlcPlayerCtl.IsPictureShow = false;
						SwitchView(ViewIdx.ReconnectView);
						UpdateContextMenuEnable(false);
						//断网开始播放的时候 设置提过播放页 播放控件不可用
						EventMgr.TriggerEvent(EventId.NotifySetPageControlEnabled, false);
					}
				}
				catch (System.Exception ex)
				{
					LogHelper.WriteLog($"PlayerStateChangedHandle云回看状态处理发生异常：" + ex.ToString(), LogType.Error);
				}
			}));
		}

		// 视频上下文菜单
		private void InitContextMenu()
		{
			ContextMenu menu = new ContextMenu();
			menu.Items.Add(UIHelper.CreateMenuItem("停止播放", HandleMenuItemClick));
			menu.Items.Add(UIHelper.CreateMenuItem("暂停播放", HandleMenuItemClick));
			menu.Items.Add(new MenuItem() { Style = Application.Current.Resources["CommonCMenuSperStyle"] as Style }); ;
			menu.Items.Add(UIHelper.CreateMenuItem("开始录像", HandleMenuItemClick));	// 停止录像
			menu.Items.Add(new MenuItem() { Style = Application.Current.Resources["CommonCMenuSperStyle"] as Style }); ;
			menu.Items.Add(UIHelper.CreateMenuItem("截图", HandleMenuItemClick));
			menu.Items.Add(UIHelper.CreateMenuItem("开启局部放大", HandleMenuItemClick));
			menu.Items.Add(UIHelper.CreateMenuItem("开启语音监听", HandleMenuItemClick));
			menu.Items.Add(new MenuItem() { Style = Application.Current.Resources["CommonCMenuSperStyle"] as Style }); ;
			menu.Items.Add(UIHelper.CreateMenuItem("全屏", HandleMenuItemClick));
			ContextMenu = menu;
			ContextMenu.Style = Application.Current.Resources["CommonCMenuStyle"] as Style;
			ContextMenuOpening += CloudPlayerLayerItem_ContextMenuOpening;
			// Starts with every entry disabled until a playing state enables them.
			UpdateContextMenuEnable(false);
		}

		private void CloudPlayerLayerItem_ContextMenuOpening(object sender, ContextMenuEventArgs e)
		{
			var itemvm = MultiCloudPlayersCtr.Current.GetPlayBlockItem(Id);
			if (itemvm == null || itemvm.VlcPlayerCtl.PlayerStateType == PlayerStateTypeEnum.Init || string.IsNullOrEmpty(itemvm?.PlayInfo?.uid))
				return;
		}

		private void btnReConnect_MouseDown(object sender, MouseButtonEventArgs e)
		{
			var itemvm = MultiCloudPlayersCtr.Current.GetPlayBlockItem(Id);
		}

		//弹出菜单事件
		private async void HandleMenuItemClick(object sender, RoutedEventArgs e)
		{
			var itemvm = MultiCloudPlayersCtr.Current.GetPlayBlockItem(Id);
			var mItem = sender as MenuItem;
			var btn = sender as Button;

			switch (mItem?.Header + btn?.Content?.ToString())
			{
				case "停止播放":
					itemvm.StopCloudVideo(null);
					break;

				case "开始播放":
				
				case "暂停播放":
					itemvm.PlayOrPauseCloudVideo(null);
					break;

				case "停止录像":
				case "开始录像":
					// The record header is set from the awaited result, not from the text that was
					// clicked.
					bool isRecord = await itemvm.SwitchRecordVideo();
					mItem.Header = isRecord ? "停止录像" : "开始录像";
					break;
				case "截图":
					itemvm.SnapShot(null);
					break;
				case "关闭局部放大":
				case "开启局部放大":
					itemvm.LocalZoomCamera(null);
					break;
				case "关闭语音监听":
				case "开启语音监听":
					itemvm.SetCloudVideoMute(null);
					break;
				case "退出全屏":
					MultiCloudPlayersCtr.Current.SwitchFullScreen(false);
					break;
				case "全屏":
					MultiCloudPlayersCtr.Current.SwitchFullScreen(true);
					break;
			}
		}

		/// <summary>
		/// 设置是否可以用播放右键菜单
		/// </summary>
		/// <param name="isLiving">true可以用false 禁用</param>
		public void UpdateContextMenuEnable(bool isLiving)
		{
			var itemvm = MultiCloudPlayersCtr.Current?.GetPlayBlockItem(Id);
			var hasDeviceId = !string.IsNullOrEmpty(itemvm?.PlayInfo?.uid);

			if (ContextMenu == null)
				return;

			MenuItem item = ContextMenu.Items[0] as MenuItem;//停止播放菜单
			if (item != null)
			{
				item.IsEnabled = isLiving ? (itemvm != null ? itemvm.IsPlaying : hasDeviceId) : isLiving;
			}

			// The loop assumes the ten-entry menu that InitContextMenu builds.
			for (int i = 1; i < 10; i++)
			{
				item = ContextMenu.Items[i] as MenuItem;//其他菜单
				if (item != null)
				{
					item.IsEnabled = false;
					if (isLiving && !IsRecording)
					{
						item.IsEnabled = true;
					}
				}
			}

			//如果倍速不是1倍，则录像不可用
			if (ContextMenu.Items.Count > 3)//录像
			{
				(ContextMenu.Items[3] as MenuItem).IsEnabled = isLiving && itemvm.IsOneSpeed;
			}
		}

		/// <summary>
		/// obj is converted with Convert.ToBoolean. Any change between full screen and windowed
		/// also resets the pan offset.
		/// </summary>
		private void HandleToMulitLivingFullScreen(object obj)
		{
			isFullScreen = Convert.ToBoolean(obj);
			var item = ContextMenu.Items[9] as MenuItem;
			if (item != null)
			{
				item.Header = isFullScreen ? "退出全屏" : "全屏";
				HandleVideoStateChanged(null);
			}
		}

		public void CloudPlayerLayerItem_MouseUp(object sender, MouseEventArgs e)
		{
			MoveFlag = false;
		}

		#region 鼠标拖动图片,滚轮放大图片

		/// <summary>
		/// Drag anchor, set on mouse-down. Mouse-move measures the pan against it.
		/// </summary>
		private Point previousMousePoint = new Point(0.0, 0.0);
		/// <summary>
		/// 窗口鼠标按下图片
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		public void CloudPlayerLayerItem_MouseDown(object sender, MouseEventArgs e)
		{
			CloudPlayerLayerItem DrawingColumnItem = sender as CloudPlayerLayerItem;
			if (!m_IsOpenMouseWheelVlc)
				return;
			if (e == null)//视频拉取，EncounteredError时触发会导致报错，故判断在此处
			{
				return;
			}
			var ancestor = VisualTreeHelper.GetParent(DrawingColumnItem);
			while (ancestor != null && !(ancestor is Alpha))
			{
				ancestor = VisualTreeHelper.GetParent(ancestor);
			}
			if (ancestor is Alpha)
			{
				UserControl userControl = (ancestor as Alpha).bckgnd;
				if ((userControl.Content as Grid).Children != null
						&& (userControl.Content as Grid).Children.Count > 0
						&& (userControl.Content as Grid).Children[0] is CALVOTEC.Views.Controls.PlayerHost)
				{
					var playerHost = (userControl.Content as Grid).Children[0] as CALVOTEC.Views.Controls.PlayerHost;
					m_SingleVlcPlayersFormCtl = playerHost.CloudVlcPlayersFormCtl;
					if (m_SingleVlcPlayersFormCtl == null)
					{
						return;
					}
					if (m_SingleVlcPlayersFormCtl.Controls.Count > 0)
					{
						m_TableLayoutPanel = m_SingleVlcPlayersFormCtl.Controls[0] as TableLayoutPanel;
					}
					if (m_TableLayoutPanel == null)
					{
						return;
					}
					//获取鼠标在屏幕上的位置 
					System.Drawing.Point point = System.Windows.Forms.Control.MousePosition;
					//将鼠标在屏幕上的位置转换为控件的坐标
					System.Drawing.Point P2 = new System.Drawing.Point(point.X, point.Y);
					previousMousePoint = new Point(m_TableLayoutPanel.PointToClient(P2).X, m_TableLayoutPanel.PointToClient(P2).Y);
					//设置鼠标左键按下
					MoveFlag = true;
				}
			}
		}
		/// <summary>
		/// 鼠标移动
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		public void CloudPlayerLayerItem_MouseMove(object sender, MouseEventArgs e)
		{
			PlayCloudVideoVM.Instance.MouseMove();

			if (!m_IsOpenMouseWheelVlc)
				return;
			if (MoveFlag)//鼠标左键按下
			{
				System.Console.WriteLine("Pb_MouseMove");
				CloudPlayerLayerItem DrawingColumnItem = sender as CloudPlayerLayerItem;
				Point currentMousePoint = e.GetPosition(DrawingColumnItem);

				var ancestor = VisualTreeHelper.GetParent(DrawingColumnItem);
				while (ancestor != null && !(ancestor is Alpha))
				{
					ancestor = VisualTreeHelper.GetParent(ancestor);
				}
				if (ancestor is Alpha)
				{
					UserControl userControl = (ancestor as Alpha).bckgnd;
					if ((userControl.Content as Grid).Children != null
						&& (userControl.Content as Grid).Children.Count > 0
						&& (userControl.Content as Grid).Children[0] is CALVOTEC.Views.Controls.PlayerHost)
					{
						var playerHost = (userControl.Content as Grid).Children[0] as CALVOTEC.Views.Controls.PlayerHost;
						m_SingleVlcPlayersFormCtl = playerHost.CloudVlcPlayersFormCtl;
						if (m_SingleVlcPlayersFormCtl == null)
						{
							return;
						}
						if (m_SingleVlcPlayersFormCtl.Controls.Count > 0)
						{
							m_TableLayoutPanel = (m_SingleVlcPlayersFormCtl.Controls[0] as TableLayoutPanel);
						}
						if (m_TableLayoutPanel == null)
						{
							return;
						}
						//暂停table位置变动，估计会引起刷新卡顿
						m_TableLayoutPanel.SuspendLayout();

						//正常坐标系在右下角，视频是在左上角，相减后如果大于0代表视频在右下角
						int nLeftMove = (int)(currentMousePoint.X - previousMousePoint.X) > 0 ? 0 : (int)(currentMousePoint.X - previousMousePoint.X);
						int nTopMove = (int)(currentMousePoint.Y - previousMousePoint.Y) > 0 ? 0 : (int)(currentMousePoint.Y - previousMousePoint.Y);

						int nLeftMoveSub = nLeftMove < 0 ? -nLeftMove : nLeftMove;
						int nTopMoveSub = nTopMove < 0 ? -nTopMove : nTopMove;
						//判断是否拖拽到视频边缘
						if (m_TableLayoutPanel.Width - m_SingleVlcPlayersFormCtl.Width < nLeftMoveSub)
						{
							nLeftMove = -(m_TableLayoutPanel.Width - m_SingleVlcPlayersFormCtl.Width);
						}
						if (m_TableLayoutPanel.Height - m_SingleVlcPlayersFormCtl.Height < nTopMoveSub)
						{
							nTopMove = -(m_TableLayoutPanel.Height - m_SingleVlcPlayersFormCtl.Height);
						}

						m_TableLayoutPanel.Location = new System.Drawing.Point(nLeftMove, nTopMove);
						//启动table位置变动，估计会引起刷新卡顿
						m_TableLayoutPanel.ResumeLayout();
					}
				}
			}

		}

		/// <summary>
		/// 鼠标的滚轮，图片缩放
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		public void CloudPlayerLayerItem_MouseWheel(object sender, MouseWheelEventArgs e)
		{
			if (!m_IsOpenMouseWheelVlc)
				return;
			CloudPlayerLayerItem DrawingColumnItem = sender as CloudPlayerLayerItem;
			System.Console.WriteLine($"Pb_MouseWheel：{DrawingColumnItem.Id}");

			var ancestor = VisualTreeHelper.GetParent(DrawingColumnItem);
			while (ancestor != null && !(ancestor is Alpha))
			{
				ancestor = VisualTreeHelper.GetParent(ancestor);
			}
			if (ancestor is Alpha)
			{
				UserControl userControl = (ancestor as Alpha).bckgnd;
				if ((userControl.Content as Grid).Children != null
					&& (userControl.Content as Grid).Children.Count > 0
					&& (userControl.Content as Grid).Children[0] is CALVOTEC.Views.Controls.PlayerHost)
				{
					var playerHost = (userControl.Content as Grid).Children[0] as CALVOTEC.Views.Controls.PlayerHost;
					m_SingleVlcPlayersFormCtl = playerHost.CloudVlcPlayersFormCtl;
					if (m_SingleVlcPlayersFormCtl == null)
					{
						return;
					}
					if (m_SingleVlcPlayersFormCtl.Controls.Count > 0)
					{
						m_TableLayoutPanel = m_SingleVlcPlayersFormCtl.Controls[0] as TableLayoutPanel;
					}
					if (m_TableLayoutPanel == null)
					{
						return;
					}
					//如果缩小后的视频小于源视频大小，则禁止 另外防止视频过大
					if (m_TableLayoutPanel.Width + (e.Delta / 20.0) < m_SingleVlcPlayersFormCtl.Width && m_TableLayoutPanel.Height + (e.Delta / 20.0) < m_SingleVlcPlayersFormCtl.Height
						&& e.Delta < 0)
					{
						return;
					}
					//判断是否超过原始视频大小1.5倍
					if (m_TableLayoutPanel.Width + (e.Delta / 20.0) > m_SingleVlcPlayersFormCtl.Width * 1.5)
					{
						return;
					}
					//暂停table位置变动，估计会引起刷新卡顿
					m_TableLayoutPanel.SuspendLayout();
					m_TableLayoutPanel.Width = m_TableLayoutPanel.Width + (e.Delta / 20);
					m_TableLayoutPanel.Height = m_TableLayoutPanel.Height + (e.Delta / 20);
					//判断缩小时是否需要重置位置
					if (e.Delta < 0)
					{
						m_TableLayoutPanel.Location = new System.Drawing.Point(0, 0);
					}
					//启动table位置变动，估计会引起刷新卡顿
					m_TableLayoutPanel.ResumeLayout();
				}
			}
		}

		/// <summary>
		/// 重置摄像头尺寸
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		public void CloudPlayerLayerItem_SizeChanged(object sender, SizeChangedEventArgs e)
		{
			if (!m_IsOpenMouseWheelVlc)
				return;
			CloudPlayerLayerItem DrawingColumnItem = sender as CloudPlayerLayerItem;
			System.Console.WriteLine($"Pb_MouseWheel：{DrawingColumnItem.Id}");

			var ancestor = VisualTreeHelper.GetParent(DrawingColumnItem);
			while (ancestor != null && !(ancestor is Alpha))
			{
				ancestor = VisualTreeHelper.GetParent(ancestor);
			}
			if (ancestor is Alpha)
			{
				UserControl userControl = (ancestor as Alpha).bckgnd;
				if ((userControl.Content as Grid).Children != null
					&& (userControl.Content as Grid).Children.Count > 0
					&& (userControl.Content as Grid).Children[0] is CALVOTEC.Views.Controls.PlayerHost)
				{
					var playerHost = (userControl.Content as Grid).Children[0] as CALVOTEC.Views.Controls.PlayerHost;
					m_SingleVlcPlayersFormCtl = playerHost.CloudVlcPlayersFormCtl;
					if (m_SingleVlcPlayersFormCtl == null)
					{
						return;
					}
					if (m_SingleVlcPlayersFormCtl.Controls.Count > 0)
					{
						m_TableLayoutPanel = m_SingleVlcPlayersFormCtl.Controls[0] as TableLayoutPanel;
					}
					if (m_TableLayoutPanel == null)
					{
						return;
					}
					m_TableLayoutPanel.Width = Convert.ToInt32(m_SingleVlcPlayersFormCtl.Width);
					m_TableLayoutPanel.Height = Convert.ToInt32(m_SingleVlcPlayersFormCtl.Height);
				}
			}
		}

		/// <summary>
		/// 还原视频尺寸
		/// </summary>
		public void ReductionSingleVlcPlayersFormCtl()
		{
			if (m_SingleVlcPlayersFormCtl != null && m_TableLayoutPanel != null)
			{
				m_TableLayoutPanel.Width = Convert.ToInt32(m_SingleVlcPlayersFormCtl.Width);
				m_TableLayoutPanel.Height = Convert.ToInt32(m_SingleVlcPlayersFormCtl.Height);
				m_TableLayoutPanel.Location = new System.Drawing.Point(0, 0);
				return;
			}

			CloudPlayerLayerItem DrawingColumnItem = this;
			System.Console.WriteLine($"Pb_MouseWheel：{DrawingColumnItem.Id}");
			var ancestor = VisualTreeHelper.GetParent(DrawingColumnItem);
			while (ancestor != null && !(ancestor is Alpha))
			{
				ancestor = VisualTreeHelper.GetParent(ancestor);
			}
			if (ancestor is Alpha)
			{
				UserControl userControl = (ancestor as Alpha).bckgnd;
				if ((userControl.Content as Grid).Children != null
					&& (userControl.Content as Grid).Children.Count > 0
					&& (userControl.Content as Grid).Children[0] is CALVOTEC.Views.Controls.PlayerHost)
				{
					var playerHost = (userControl.Content as Grid).Children[0] as CALVOTEC.Views.Controls.PlayerHost;
					m_SingleVlcPlayersFormCtl = playerHost.CloudVlcPlayersFormCtl;
					if (m_SingleVlcPlayersFormCtl == null)
					{
						return;
					}
					if (m_SingleVlcPlayersFormCtl.Controls.Count > 0)
					{
						m_TableLayoutPanel = m_SingleVlcPlayersFormCtl.Controls[0] as TableLayoutPanel;
					}
				}
			}
		}


		#endregion

		#region 网络重置

		/// <summary>
		/// Offline shows a message box and stops. When the strategy context has no clips, the
		/// default view is shown. Otherwise the call is passed to VLCActions.EncounteredError.
		/// </summary>
		private void btReset_Click(object sender, RoutedEventArgs e)
		{
			//无法连接网络，请检查网络
			if (!InternetHelper.Status)
			{
				MessageBox_Ext.Show("无法连接网络，请检查网络。");
				return;
			}

			NetDataVideoCloud[] clips = VideoStrategyContext.GetAllVideoCloud();
			if (clips == null || clips.Length == 0)
			{
				SwitchView(ViewIdx.DefaultView);
				return;
			}

			TELNERIO.VLC.VLCActions.EncounteredError(0);
		}

		#endregion

		#region 控制显示 视图(云存播放界面)
		/// <summary>
		/// SwitchView uses each value directly as tabMain.SelectedIndex, so each value must equal
		/// the position of its tab. None (-1) clears the selection and collapses the tab control.
		/// </summary>
		private enum ViewIdx
		{
			None = -1,
			DefaultView = 0,
			LoadingView = 1,
			ReconnectView = 2,
			NoCloudRecordView = 3,
			NoCloudPackageView = 4,
			NoLocalRecordView = 5,
			SDNotSupportedViewPhoneTip = 6,//SD卡含电话视图
			NotGBCameraView = 7,//非国标摄像头视图
			SDNotSupportedView = 8,//SD卡不含电话视图
			AutoPlayNextTip = 9, //播放下一个视频的提示
			End = 10
		}

		/// <summary>
		/// A call from another thread is posted with InvokeAsync and returns at once, so the view
		/// changes after the caller has moved on. On the UI thread it applies immediately.
		/// </summary>
		private void SwitchView(ViewIdx id)
		{
			if (!Application.Current.Dispatcher.CheckAccess())
			{
				Application.Current.Dispatcher.InvokeAsync(() =>
				{
					SwitchView(id);
				});
				return;
			}

			tabMain.Visibility = id == ViewIdx.None ? Visibility.Collapsed : Visibility.Visible;
			tabMain.SelectedIndex = (int)id;
		}
		#endregion

        // members carried over from CloudPlayerLayerItem.xaml.cs, a repeat of this class left out of the build
        private PlaybackBlockItemViewModel VM
        {
            // Null whenever the DataContext is not a PlaybackBlockItemViewModel.
            get { return DataContext as PlaybackBlockItemViewModel; }
        }
        /// <summary>
        /// Read once from application resources when the type initialises, and shared by every tile
        /// as the fallback background.
        /// </summary>
        private static ImageSource DefaultPic = Application.Current.Resources["LiveBackBackgroundNomarl"] as ImageSource;
        private string _BackImage;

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
                this.Dispatcher.Invoke(new Action(() =>
                {
                    _BackImage = value;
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
                    // IgnoreImageCache makes a file rewritten at the same path load fresh. OnLoad
                    // reads the whole image at EndInit, so the file is not held open afterwards.
                    bmp.CreateOptions = BitmapCreateOptions.IgnoreImageCache;
                    bmp.CacheOption = BitmapCacheOption.OnLoad;
                    bmp.UriSource = new Uri(value);
                    bmp.EndInit();
                    ImgBackground.Source = bmp;
                }));
            }
        }

        private void CloudPlayerLayerItemUnloaded(object sender, RoutedEventArgs e)
        {
            EventMgr.RemoveListener(EventId.ToMulitLivingFullScreen, HandleToMulitLivingFullScreen);
            EventMgr.RemoveListener(EventId.WindowMaxOrNormal, HandleVideoStateChanged);
        }

        /// <summary>
        /// Registers the global listeners, builds the menu, subscribes to the view model's
        /// PropertyChanged and finds the panel. VM must be set before this runs, or the
        /// subscription throws.
        /// </summary>
        private void CloudPlayerLayerItemLoaded(object sender, RoutedEventArgs e)
        {
            
            EventMgr.AddListener(EventId.ToMulitLivingFullScreen, HandleToMulitLivingFullScreen);
            EventMgr.AddListener(EventId.WindowMaxOrNormal, HandleVideoStateChanged);
            InitContextMenu();
            UpdateContextMenuEnable(false);
            VM.PropertyChanged += PropertyChanged;

            LocateMovement();
        }
        /// <summary>
        /// 修改VM属性后，更新ContextMenu的状态
        /// </summary>
        private void PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            this.Dispatcher.Invoke((Action)(() =>
           {
               if (ContextMenu == null) return;
               switch (e.PropertyName)
               {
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
                       itemV.Header = VM.VideoVolume == 0 ? "开启语音监听" : "关闭语音监听";
                       break;
                   case nameof(VM.IsZoomEnable):
                       var itemZ = ContextMenu.Items[Convert.ToInt32(menuItemList.ZoomOut)] as MenuItem;
                       itemZ.Header = VM.IsZoomEnable ? "关闭局部放大" : "开启局部放大";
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

        //子菜单 调整视频名字大小单位处理
        private void SubHandleMenuItemClick(object sender, RoutedEventArgs e)
        {
            string strHeader = (sender as MenuItem).Header.ToString();//这里得到类似“12px” 的字符串
            tDeviceName.FontSize = Convert.ToDouble(strHeader.Substring(0, strHeader.Length - 2));
        }


        /// <summary>
        /// Ends any drag when the pointer leaves, so coming back in without the button held does
        /// not pan.
        /// </summary>
        private void CloudPlayerLayerIteMouseLeave(object sender, MouseEventArgs e)
        {
            MoveFlag = false;

        }

        public void CloudPlayerLayerItemMouseUp(object sender, MouseButtonEventArgs e)
        {
            MoveFlag = false;
        }
        /// <summary>
        /// Selects this tile in PlaybackViewModel even when zoom is off. The anchor is taken in the
        /// tile's own WPF coordinates.
        /// </summary>
        public void CloudPlayerLayerItemMouseDown(object sender, MouseButtonEventArgs e)
        {
            PlaybackViewModel.Instance.SelectItem((DataContext as PlaybackBlockItemViewModel).Id);
            if (!m_IsOpenMouseWheelVlc)
            {
                return;
            }
            if (e == null) 
            {
                return;
            }
            previousMousePoint = e.GetPosition(sender as CloudPlayerLayerItem);
            MoveFlag = true;
        }
        /// <summary>
        /// Pans by the change since the last move and moves the anchor along, so offsets add up.
        /// Moving left stops the right edge at the tile's pixel width, and moving right stops at 0.
        /// Example: panel 1500 wide, tile 1000 px, X at -450, a move of -100 gives -550; -550 +
        /// 1500 = 950 &lt; 1000, so X becomes -500.
        /// </summary>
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
                var posX = (int)(currentPoint.X - previousMousePoint.X);
                var posY = (int)(currentPoint.Y - previousMousePoint.Y);
                if (posX == 0 && posY == 0)
                {
                    return;
                }
                previousMousePoint = currentPoint;
                m_TableLayoutPanel.SuspendLayout();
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
        /// <summary>
        /// Same steps and limits as the other wheel handler, but measured against the tile's size
        /// in physical pixels instead of the form control.
        /// </summary>
        public void CloudPlayerLayerItemMouseWheel(object sender, MouseWheelEventArgs e)
        {
            if (!m_IsOpenMouseWheelVlc)
            {
                return;
            }
            if ((m_TableLayoutPanel.Width + e.Delta / 20.0) < GetDpiWidth(ActualWidth) && (m_TableLayoutPanel.Height + e.Delta / 20.0) < GetDpiHeight(ActualHeight) && e.Delta < 0)
            {
                return;
            }
            if ((m_TableLayoutPanel.Width + e.Delta / 20.0) > GetDpiWidth(ActualWidth) * 1.5)
            {
                return;
            }
            m_TableLayoutPanel.SuspendLayout();
            m_TableLayoutPanel.Width = m_TableLayoutPanel.Width + e.Delta / 20;
            m_TableLayoutPanel.Height = m_TableLayoutPanel.Height + e.Delta / 20;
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
            if (!m_IsOpenMouseWheelVlc)
            {
                return;
            }
            m_TableLayoutPanel.Width = Convert.ToInt32(GetDpiWidth(ActualWidth));
            m_TableLayoutPanel.Height = Convert.ToInt32(GetDpiHeight(ActualHeight));
        }
        /// <summary>
        /// 单击，跳转到指定时间播放
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SliderVideoProgressPreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            double targetValue = e.GetPosition(Slider_VideoProgress).X / Slider_VideoProgress.ActualWidth * (Slider_VideoProgress.Maximum - Slider_VideoProgress.Minimum);
            (DataContext as PlaybackBlockItemViewModel).Seek(targetValue);
        }
        /// <summary>
        /// Walks up to the enclosing Alpha window and takes the player host at index Id in
        /// GridAgreegate, so Id must equal this tile's position in that grid.
        /// </summary>
        private void LocateMovement()
        {
            var cloudControl = this;
            int seq = cloudControl.Id;
            Console.WriteLine($"Pb_MouseWheel：{cloudControl.Id}");
            var parentControl = VisualTreeHelper.GetParent(cloudControl);
            while (parentControl != null)
            {
                if (parentControl is Alpha)
                    break;
                parentControl = VisualTreeHelper.GetParent(parentControl);
            }
            if (parentControl is Alpha)
            {
                var background = ((Alpha)parentControl).bckgnd;

                if (background != null && (background.Content as Grid).Children != null && (background.Content as Grid).Children.Count > 0 && (background.Content as Grid).Children[0] is FastPlayerHostAgreegate)
                {
                    var agreegate = (background.Content as Grid).Children[0] as FastPlayerHostAgreegate;
                    if (agreegate != null)
                    {
                        var playerHost = agreegate.GridAgreegate.Children[seq] as PlayerHost;
                        var formCtl = playerHost.CloudVlcPlayersFormCtl;
                        // With no Alpha ancestor or no aggregate as the first child,
                        // m_TableLayoutPanel keeps its previous value.
                        m_TableLayoutPanel = formCtl.Controls.Count > 0 ? formCtl.Controls[0] as TableLayoutPanel : null;
                    }
                }
            }
        }

        // 获取物理像素宽度
        private double GetDpiWidth(double actualWidth)
        {
            return actualWidth * (VisualTreeHelper.GetDpi(this).PixelsPerInchX / 96.0);
        }
        // 获取物理像素高度
        private double GetDpiHeight(double actualHeight)
        {
            return actualHeight * (VisualTreeHelper.GetDpi(this).PixelsPerInchY / 96.0);
        }

        /// <summary>
        /// Raises the playback double-click event with this tile's Id.
        /// </summary>
        private void OnPreviewMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            EventMgr.TriggerEvent(EventId.PlaybackDoubleClick, Id);
        }
        /// <summary>
        /// Menu positions for the PropertyChanged handler: the first three take 0, 1 and 2, and the
        /// rest are set explicitly.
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
	}
}
