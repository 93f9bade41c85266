/*
 * Collects an activation code for a device share and posts it as an S_ActivateShare request,
 * together with the share's device code, the host phone id and the logged-in user's phone. The
 * reply comes back through EventMgr to a listener that exists only between Loaded and Unloaded; it
 * is passed on as NotifyActivateDone and the window then closes.
 */
using DrareTra.Net;
using CyveNo.Models.DataModel.DeviceShare;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using DrareTra;
using CyveNo.ViewModels;
using DrareTra.Event;
using CyveNo.Event;
using DrareTra.Helpers;

namespace CyveNo.Views.ShareTreeView
{
    /// <summary>
    /// VerifyActivateShareWindow.xaml 的交互逻辑
    /// </summary>
    public partial class VerifyActivateShareWindow : Window
    {
        ShareManageModel m_shareManageModel;
        public VerifyActivateShareWindow(Object model)
        {
            InitializeComponent();
            // The click handler reads DeviceCode and HostPhoneId from this field, so the argument
            // must be a ShareManageModel.
            m_shareManageModel = model as ShareManageModel;
        }

        /// <summary>
        /// 更新按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UpdateBtn_Click(object sender, RoutedEventArgs e)
        {
            // Trimming first means a code made only of spaces counts as empty and is rejected.
            string activateCode = GroupNameTxtBox.Text.Trim();
            if (string.IsNullOrEmpty(activateCode))
            {
                MessageBox_Ext.Show("请输入激活码");
                return;
            }
            Dictionary<string, string> data = new Dictionary<string, string>();
            data.Add("deviceCode", m_shareManageModel.DeviceCode);
            data.Add("hostPhoneId", m_shareManageModel.HostPhoneId);
            data.Add("sharePhoneId", LoginUserModel.phone);
            data.Add("activateCode", activateCode);
            // The reply is not read here; it arrives through the listener added in Window_Loaded.
            HttpMgr.SendPost(IModelDataHandle.NetData.CloudEyes.S_ActivateShare._ID, IModelDataHandle.NetData.CloudEyes.S_ActivateShare._URL, data);
        }

        /// <summary>
        /// 关闭
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Close_Click(object sender, RoutedEventArgs e)   //关闭主界面
        {
            Close();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            EventMgr.AddListener(IModelDataHandle.NetData.CloudEyes.S_ActivateShare._ID, ActivateShareCallBack);
        }

        private void Window_Unloaded(object sender, RoutedEventArgs e)
        {
            // Removing the listener on unload stops a closed window from handling later replies.
            EventMgr.RemoveListener(IModelDataHandle.NetData.CloudEyes.S_ActivateShare._ID, ActivateShareCallBack);
        }


        public void Grid_MouseMove(object sender, MouseEventArgs e)   //拖动左侧widow
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                this.DragMove();
            }
        }

        #region NetEvent

        private void ActivateShareCallBack(object obj)
        {
            IModelDataHandle.NetData.CloudEyes.S_ActivateShare response = obj as IModelDataHandle.NetData.CloudEyes.S_ActivateShare;
            // The response is forwarded without checks, so NotifyActivateDone listeners get null
            // if the payload was not an S_ActivateShare.
            EventMgr.TriggerEvent(EventId.NotifyActivateDone, response);
            // The window closes after any reply, whatever its content; the dispatcher is used
            // because the callback may run off the UI thread.
            Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                Close();
            }));
        }

        #endregion
    }
}
