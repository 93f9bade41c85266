/*
 * Base view model for the face-AI device tree. It keeps the selected camera node and the node
 * collection and raises change notifications for both. It resolves the shared CommonBase lazily
 * from the main window. Double-click and selection handlers look at the node type and the current
 * face-AI page name and raise EventMgr events for the matching page. The static timestamps and the
 * bring-into-view flag are shared by every subclass instance.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Collections.ObjectModel;
using System.Windows.Controls;
using System.Runtime.CompilerServices;
using Microsoft.Maps.MapControl.WPF;
using CyveNo;
using CyveNo.ViewModels;
using CyveNo.VM;
using DrareTra;
using DrareTra.Helpers;
using DrareTra.Event;
using CyveNo.Event;
using CyveNo.Device;
using System.Linq.Expressions;
using CyveNo.Views.SettingPage;
using IModelDataHandle;

namespace CyveNo.Views.LeftDevicesTreeViews.Vms
{
	public abstract class FaceAITreeVMAbstract : ViewModelBase
	{
		public static DateTime m_doubleClickTime;

        public static DateTime m_requestDataTime;

        public static DateTime m_responDataTime;

        public static DateTime m_endTime;

        public static bool IsRequestBringIntoView { get; set; }

        /// <summary>
        /// Resolves CommonBase on first read from the main window's MainWindowVM and caches it in
        /// base.MyBase. If that data context is not a MainWindowVM, the result is null and the
        /// lookup repeats on the next read.
        /// </summary>
        public CommonBase MyBase
        {
            get
            {
                if (base.MyBase == null)
                {
                    CommonBase commonBase = ((Application.Current.MainWindow as RalleRel).DataContext
                        as MainWindowVM)
                    ?.CommonBase;
                    base.MyBase = commonBase;
                }
                return base.MyBase;
            }
        }

        public CameraItemVM _selectItem;
		public CameraItemVM SelectItem
		{
			get => _selectItem;
			set
			{
				_selectItem = value;
				// Raises PropertyChanged even when the same node is assigned again.
				this.OnPropertyChanged(() => SelectItem);
            }
		}

        private ObservableCollection<CameraItemVM> _cameraItemCollection = new ObservableCollection<CameraItemVM>();
		public ObservableCollection<CameraItemVM> CameraItemCollection
		{
			get => _cameraItemCollection;
			set
			{
				_cameraItemCollection = value;
				this.OnPropertyChanged(() => CameraItemCollection);
			}
		}
		
		public List<Action<CameraItemVM>> ScrollToItemActions { get; set; } = new List<Action<CameraItemVM>>();

        #region func

        public abstract void Init();

		public void Destroy()
		{
		}

        public void ExpandOrPlayNode(CameraItemVM SelectedValue)
        {
            if (SelectedValue == null)
                return;
            // Records the request time in the static field shared by all instances.
            m_doubleClickTime = DateTime.Now;
            LogHelper.WriteLog(string.Format("请求展开节点：{0}", SelectedValue.DisplayName));
            // Nodes of any type other than 3 are expanded or collapsed through the node itself.
            // Type 3 nodes instead raise a page-specific event.
            if (SelectedValue.TreeNodeType != 3)
            {
                SelectedValue.TreeViemItemExpandedByFaceAI(SelectedValue.id, SelectedValue.TreeNodeLevel, SelectedValue.IsExpand, false, new List<string>() { "1" });
            }
            else
            {
                // When MyBase is null, no case matches and nothing happens. Only the alarm event
                // page reacts, by requesting an alarm search for the node id.
                switch (MyBase?.CurrentFaceAIPage)
                {
                    case nameof(FaceDBManagementCtrl):
                        break;

                    case nameof(FaceSettingCtrl):
                        break;

                    case nameof(FaceAlarmEventCtrl):
                        EventMgr.TriggerEvent(EventId.NotifySearchFaceAIAlarmMsg, SelectedValue.id);
                        break;
                }

            }
        }


		/// <summary>
		/// 选中树节点。
		/// </summary>
		/// <param name="SelectedValue"></param>
		public void SelectNode(CameraItemVM SelectedValue)
		{
			if (SelectedValue == null)
            {
                return;
            }
			// The selection is stored before the page check, so it is updated even when no page
			// reacts.
			SelectItem = SelectedValue;
            switch (MyBase?.CurrentFaceAIPage)
            {
                case nameof(FaceDBManagementCtrl):
                    break;

                case nameof(FaceSettingCtrl):
                    // On the settings page, only a type 2 node publishes its id as the control
                    // group id.
                    if (SelectedValue.TreeNodeType == 2)
                    {
                        EventMgr.TriggerEvent(EventId.NotifyFaceControlGroupIdMsg, SelectItem.id);
                    }
                    break;

                case nameof(FaceAlarmEventCtrl):
                    break;
            }
        }

		/// <summary>
		/// 设备详情点击事件。
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		public void DeviceDetail(object sender, RoutedEventArgs e)
		{
            // Does nothing without a selection; otherwise it opens a modal detail window and
            // blocks until the user closes it.
            if (SelectItem != null)
            {
                DeviceDetailWindow wnd = new DeviceDetailWindow(SelectItem.id, SelectItem.DisplayName);
                wnd.ShowDialog();
            }
        }
		#endregion
	}
}
