/*
 * A WPF control for group calls that creates a GroupCallVM as its DataContext and registers two
 * EventMgr listeners that lock or unlock parts of the screen. Each handler converts its event
 * payload to a bool and changes IsEnabled on the UI thread. Unlocking the group-call controls
 * frees the menu button, the tree view and the live-preview lock only once no device is still
 * online. Leaving for the main menu is refused while a group call has any online device.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DrareTra.Event;
using CyveNo.Event;
using CyveNo.ViewModels;

namespace CyveNo.Views.GroupCallPage
{
	/// <summary>
	/// GroupCallCtrl.xaml 的交互逻辑
	/// </summary>
	public partial class GroupCallCtrl : UserControl
	{
		/// <summary>
		/// Returns null when DataContext holds something other than a GroupCallVM.
		/// </summary>
		public Views.GroupCallPage.VM.GroupCallVM VM
		{
			get
			{
				return (this.DataContext as Views.GroupCallPage.VM.GroupCallVM);
			}
			set
			{
				this.DataContext = value;
			}
		}

		public GroupCallCtrl()
		{
			InitializeComponent();
			// The view model is set before the listeners are registered, so the handlers can read
			// GroupCallDeviceOnlineCount from it.
			this.VM = new Views.GroupCallPage.VM.GroupCallVM();
			//界面锁控事件
			EventMgr.AddListener(EventId.NotifyLockGroupViewControl, HandleNotifyLockGroupViewControl);
			//群呼窗口锁控
			EventMgr.AddListener(EventId.NotifyLockGroupCallControl, HandleNotifyLockGroupCallControl);
		}
		private void btnBackToMenu_Click(object sender, RoutedEventArgs e)
		{
			if(VM.GroupCallDeviceOnlineCount>0)
			{
				MessageBox_Ext.Show("正在实时群呼中，不支持该操作。请先关闭群呼！");
				return;
			}
			//触发主菜单还原
			EventMgr.TriggerEvent(EventId.NotifyBackToMenu, "主菜单");
		}

		private void MyBorder_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
		{
			VM.SwitchSingleCheckedExcute(sender);
		}
		/// <summary>
		/// 界面锁控
		/// </summary>
		/// <param name="obj"></param>
		private void HandleNotifyLockGroupViewControl(object obj)
		{
			bool isUnlock = System.Convert.ToBoolean(obj);
			// Invoke runs the update on the control's dispatcher thread and blocks the caller
			// until it finishes.
			this.Dispatcher.Invoke(new System.Action(() =>
			{
				this.GroupCallView.IsEnabled = isUnlock;
				// Locking disables only the view, while unlocking also re-enables the menu button.
				if (isUnlock)
				{
					this.btnBackToMenu.IsEnabled = isUnlock;
				}
			}));
		}

		/// <summary>
		/// 群呼窗口锁控
		/// </summary>
		/// <param name="obj"></param>
		private void HandleNotifyLockGroupCallControl(object obj)
		{
			bool isUnlock = System.Convert.ToBoolean(obj);
			this.Dispatcher.Invoke(new System.Action(() =>
			{
				if (isUnlock)
				{
					this.btnCloseGourpCall.IsEnabled = isUnlock;
					this.selectItemCancelbtn.IsEnabled = isUnlock;
					this.selectOkbtn.IsEnabled = isUnlock;
					this.btnAllChoose.IsEnabled = isUnlock;
					this.btnMoreOpenGroupCall.IsEnabled = isUnlock;
					this.btnMoreCloseGroupCall.IsEnabled = isUnlock;
					//群呼全部关闭时，允许返回菜单和树镜头选择
					if (VM.GroupCallDeviceOnlineCount == 0)
					{
						this.btnBackToMenu.IsEnabled = isUnlock;
						this.GroupCallView.IsEnabled = isUnlock;
						//当群呼结束时，取消实况预览句柄线程池的锁控
						EventMgr.TriggerEvent(EventId.NotifyLockPreViewControl, isUnlock);
						return;
					}
				}
				else
				{
					this.btnBackToMenu.IsEnabled = isUnlock;
					this.GroupCallView.IsEnabled = isUnlock;
					this.btnCloseGourpCall.IsEnabled = isUnlock;
					this.selectItemCancelbtn.IsEnabled = isUnlock;
					this.selectOkbtn.IsEnabled = isUnlock;
					this.btnAllChoose.IsEnabled = isUnlock;
					this.btnMoreOpenGroupCall.IsEnabled = isUnlock;
					this.btnMoreCloseGroupCall.IsEnabled = isUnlock;
					//当群呼开始时，锁定实况预览句柄线程池
					EventMgr.TriggerEvent(EventId.NotifyLockPreViewControl, isUnlock);
				}
			}));
		}
	}
}
