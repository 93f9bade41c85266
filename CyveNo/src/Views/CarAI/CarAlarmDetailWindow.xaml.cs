/*
 * Shows one car alarm in a window that is filled in one of two ways. Given a message id, the Load
 * handler registers a listener and posts a request, the callback fills the fields on the UI
 * thread, and the Closing handler removes the listener. Given an alert detail and a message model,
 * the constructor fills the fields at once. Both paths show a placeholder icon and then let
 * BuildImg download the real images in the background. When IsMsgBar is true, closing by either
 * button raises an event that carries the message model.
 */
using IModelDataHandle;
using IModelDataHandle.NetData.CloudEyes;
using IModelDataHandle.ResponseModel.AlertInfo;
using CALVOTEC.Views.Controls;
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using DrareTra.Event;
using DrareTra.Helpers;
using DrareTra.Net;
using CyveNo.Event;
using CyveNo.Models.DataModel.MsgCenter.MsgMove;
using CyveNo.ViewModels;
using AlertInfoDetailParaDto = IModelDataHandle.ResponseModel.AlertInfo.AlertInfoDetailParaDto;

namespace CyveNo.Views.CarAI
{
	/// <summary>
	/// CarAlarmDetailWindow.xaml 的交互逻辑
	/// </summary>
	public partial class CarAlarmDetailWindow : Window
	{
		/// <summary>
		/// Set only by the id constructor; when it is null or empty, the Load handler sends no
		/// request.
		/// </summary>
		private string m_msgId;
        private MsgMoveModel detailModel;
        /// <summary>
        /// Copied from the message model in the second constructor; with the id constructor it
        /// stays false unless it is set through IsMsgBar.
        /// </summary>
        bool _IsMsgBar = false;
        public bool IsMsgBar { get => _IsMsgBar; set => _IsMsgBar = value; }
        public CarAlarmDetailWindow(string msgId)
		{
			InitializeComponent();
			this.m_msgId = msgId;
		}
		/// <summary>
		/// 根据告警详情和消息初始化
		/// </summary>
		/// <param name="detailDto"></param>
		/// <param name="deviceCode"></param>
		/// <param name="m_detailModel"></param>
		public CarAlarmDetailWindow(AlertInfoDetailParaDto detailDto, string deviceCode, MsgMoveModel m_detailModel )
		{
			InitializeComponent();
			this.IsMsgBar = m_detailModel.IsMsgBar;
            this.detailModel = m_detailModel;
			// The device name and time come from the message model, not from the alert detail.
			this.Init(detailDto, deviceCode, m_detailModel.DeviceName, m_detailModel.DateTime);
		}

		private void CarAIarmDetailWindow_Load(object sender, RoutedEventArgs e)
		{
			// Only the id constructor sets m_msgId, so a window built from an alert detail skips
			// the request here.
			if (!string.IsNullOrEmpty(m_msgId))
			{
				// The listener is added before the post and removed again in the Closing handler.
				EventMgr.AddListener(S_GetCarAlarmMsgDetail._ID, this.CallBackGetAlarmMsgDetail);
				Dictionary<string, string> param = new Dictionary<string, string>();
				param.Add("msgId", m_msgId);
				HttpMgr.SendPost(S_GetCarAlarmMsgDetail._ID, S_GetCarAlarmMsgDetail._URL, param);
			}
		}


		/// <summary>
		/// 关闭事件执行
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void Close_Click(object sender, RoutedEventArgs e)
		{
            if (this.IsMsgBar)
            {
                // Passes detailModel to NotifyMsgDeleteChange listeners before closing;
                // DoneBtn_Click repeats the same step.
                EventMgr.TriggerEvent(EventId.NotifyMsgDeleteChange, detailModel);//发过去信号
            }
			this.Close();
		}

		private void CarAIarmDetailWindow_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// Unregistering keeps a reply that arrives after closing from updating this window.
			EventMgr.RemoveListener(S_GetCarAlarmMsgDetail._ID, this.CallBackGetAlarmMsgDetail);
		}

		private void Grid_MouseMove(object sender, MouseButtonEventArgs e)
		{
			if (e.LeftButton == MouseButtonState.Pressed)
			{
				this.DragMove();
			}
		}

		private void Min_Click(object sender, RoutedEventArgs e)
		{
			this.WindowState = WindowState.Minimized;
		}


		private void DoneBtn_Click(object sender, RoutedEventArgs e)
        {
            if (this.IsMsgBar)
            {
                EventMgr.TriggerEvent(EventId.NotifyMsgDeleteChange, detailModel);//发过去信号
            }
            this.Close();
		}


		#region private function

		/// <summary>
		/// 获取报警事件详情 网络回调
		/// </summary>
		/// <param name="pArg"></param>
		private void CallBackGetAlarmMsgDetail(object pArg)
		{
			if (pArg == null)
			{
				return;
			}

			#region 数据处理
			var alarmDetail = pArg as S_GetCarAlarmMsgDetail;
			// A code of 0 counts as success; any other code shows the server message and closes
			// the window.
			if (alarmDetail.code == 0)
			{
				// Controls are changed only through Dispatcher.Invoke, so the callback works from
				// any thread.
				this.Dispatcher.Invoke(() =>
				{
					this.txtAlarmTime.Text = DrareTra.Helpers.DateTimeHelper.ConvertStringToDateTime(alarmDetail.time).ToString("yyyy-MM-dd HH:mm:ss");
					this.txtDeviceCode.Text = alarmDetail.deviceCode;
					this.txtDeviceName.Text = alarmDetail.deviceName;
					this.txtDeviceNameToopTip.Content = alarmDetail.deviceName;
					this.txtRemark.Text = alarmDetail.remark;
					this.txtUserName.Text = alarmDetail.userName;
					// The plate gets a space after its second character; it is skipped when carNum
					// is null or shorter than two characters.
					if (alarmDetail.carNum != null && alarmDetail.carNum.Length >= 2)
					{
						this.txtCarNumber.Text = alarmDetail.carNum.Insert(2, " ");
					}
					// A type of 1 means a blacklist alert and shows the name and remark rows with
					// their labels; any other value is labelled a stranger-vehicle alert and
					// collapses those rows.
					this.txtType.Text = alarmDetail.type == 1 ? "黑名单告警" : "陌生车辆告警";
					this.txtUserName.Visibility = alarmDetail.type == 1 ? Visibility.Visible : Visibility.Collapsed; //姓名
					this.txtRemark.Visibility = alarmDetail.type == 1 ? Visibility.Visible : Visibility.Collapsed;    //备注
					this.txtUserNametag.Visibility = alarmDetail.type == 1 ? Visibility.Visible : Visibility.Collapsed; //姓名tag
					this.txtRemarktag.Visibility = alarmDetail.type == 1 ? Visibility.Visible : Visibility.Collapsed;    //备注tag
					// Both image slots show the car icon until BuildImg replaces them; if a
					// download fails, the icon stays.
					this.ImgbgAICar.Source = new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + "/iCON-Topbar-Car-normal.png"));
					this.ImgcatchPatImage.Source = new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + "/iCON-Topbar-Car-normal.png"));
				});
				BuildImg(alarmDetail.bgImageUrl, alarmDetail.carImageUrl);

			}
			else
			{
				NetDataCommon.ShowNetMsg(alarmDetail);
				this.Dispatcher.Invoke(new Action(() =>
				{
					this.Close();

				}));

			}
			#endregion
		}

		/// <summary>
		/// Starts one background download for each non-null URL and, as each one finishes, decodes
		/// the bytes into a BitmapFrame on the UI thread. Each task turns a failed download into
		/// null, which leaves the placeholder in place. The outer catch covers only the starting of
		/// the tasks, because the continuations run later.
		/// </summary>
		private void BuildImg(string bgImageUrl, string carImageUrl)
		{
			try
			{
				if (bgImageUrl != null)
				{
					var getImgResult = System.Threading.Tasks.Task.Run(() =>
					{
						try
						{
							return HttpMgr.GetImageFromResponse(bgImageUrl);
						}
						catch
						{
							return null;
						}
					});
					getImgResult.GetAwaiter().OnCompleted(() =>
					{
						if (getImgResult.Result != null)
						{
							// The stream is not disposed, because with BitmapCacheOption.Default
							// the frame may still read from it after it is created.
							MemoryStream ms = new MemoryStream(getImgResult.Result);
							this.Dispatcher.Invoke(() =>
							{
								this.ImgbgAICar.Source = BitmapFrame.Create(ms, BitmapCreateOptions.None, BitmapCacheOption.Default);
							});
						}
					});
				}
				if (carImageUrl != null)
				{
					var getcatchPatImageUrl = System.Threading.Tasks.Task.Run(() =>
					{
						try
						{
							return HttpMgr.GetImageFromResponse(carImageUrl);
						}
						catch
						{
							return null;
						}
					});
					getcatchPatImageUrl.GetAwaiter().OnCompleted(() =>
					{
						if (getcatchPatImageUrl.Result != null)
						{
							MemoryStream ms = new MemoryStream(getcatchPatImageUrl.Result);
							this.Dispatcher.Invoke(() =>
							{
								this.ImgcatchPatImage.Source = BitmapFrame.Create(ms, BitmapCreateOptions.None, BitmapCacheOption.Default);
							});
						}
					});
				}
			}
			catch (Exception e)
			{
				LogHelper.WriteLog("msgId：" + m_msgId + "获取告警事件详情图片发生异常:" + e.ToString(), LogType.Error, "", "");
			}

		}

		/// <summary>
		/// 初始化
		/// </summary>
		/// <param name="detailkDto"></param>
		/// <param name="deviceCode"></param>
		/// <param name="deviceName"></param>
		/// <param name="date"></param>
		private void Init(AlertInfoDetailParaDto detailkDto, string deviceCode, string deviceName, string date)
		{
			this.txtAlarmTime.Text = date;
			this.txtDeviceCode.Text = deviceCode;
			this.txtDeviceName.Text = deviceName;
			this.txtDeviceNameToopTip.Content = deviceName;
			this.txtRemark.Text = detailkDto.remark;
			this.txtUserName.Text = detailkDto.userName;
			// Unlike the network path, this needs more than two characters, so a two-character
			// carNum leaves txtCarNumber unchanged; for example, "京A12345" becomes "京A 12345".
			if (!string.IsNullOrEmpty(detailkDto.carNum) && detailkDto.carNum.Length > 2)
			{
				this.txtCarNumber.Text = detailkDto.carNum.Insert(2, " ");
			}
			// Here the alert kind comes from carType rather than type, with the same meaning: 1
			// shows the name and remark rows.
			this.txtType.Text = detailkDto.carType == 1 ? "黑名单告警" : "陌生车辆告警";
			var visible = detailkDto.carType == 1 ? Visibility.Visible : Visibility.Collapsed;
			this.txtUserName.Visibility = visible; //姓名
			this.txtRemark.Visibility = visible;    //备注
			this.txtUserNametag.Visibility = visible; //姓名tag
			this.txtRemarktag.Visibility = visible;    //备注tag
			this.ImgbgAICar.Source = new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + "/iCON-Topbar-Car-normal.png"));
			this.ImgcatchPatImage.Source = new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + "/iCON-Topbar-Car-normal.png"));
			// The plate image comes from catchPatImageUrl here, whereas the network reply uses
			// carImageUrl.
			BuildImg(detailkDto.bgImageUrl, detailkDto.catchPatImageUrl);
		}

		#endregion
	}
}
