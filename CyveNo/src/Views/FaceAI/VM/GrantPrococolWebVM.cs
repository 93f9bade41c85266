/*
 * Drives an agreement dialog where ticking the box enables the confirm button. Confirming posts an
 * authorize request (action "1") with the app id. A successful reply sets the logged-in user's
 * authorized flag to 0 and closes the window with DialogResult true. The reply listener exists
 * only between the window's loaded and closing commands.
 */
using IModelDataHandle;
using IModelDataHandle.NetData.CloudEyes;
using System.Collections.Generic;
using System.Windows;
using DrareTra.Event;
using DrareTra.Net;
using CyveNo.Device;
using CyveNo.Models.DataModel.Setting;
using CyveNo.ViewModels;

namespace CyveNo.Views.FaceAI.VM
{
    /// <summary>
    /// 授权云电台协议逻辑
    /// </summary>
    public class GrantPrococolWebVM : ViewModelBase
    {
        /// <summary>
        /// Kept so that a successful reply can set DialogResult and close this window.
        /// </summary>
        private GrantPrococolWebWindow m_grantPrococolWebWindow;
        private bool _isCheck;
        private bool _isBtnEnable;

        /// <summary>
        /// 选中状态
        /// </summary>
        public bool IsCheck
        {
            get => _isCheck; set
            {
                // The setter also writes IsBtnEnable, so the confirm button's enabled state always
                // follows the checkbox.
                _isCheck = value;
                this.IsBtnEnable = value;
                OnPropertyChanged(() => IsCheck);
            }
        }

        public bool IsBtnEnable
        {
            get => _isBtnEnable; set
            {
                _isBtnEnable = value;
                OnPropertyChanged(() => IsBtnEnable);
            }
        }

        /// <summary>
        /// 窗体加载时事件
        /// </summary>
        public CommandBase Window_LoadedCommand { get; set; }

        public CommandBase Window_ClosingCommand { get; set; }

        /// <summary>
        /// 提交
        /// </summary>
        public CommandBase ConfirmCmd { get; set; }

        public GrantPrococolWebVM(GrantPrococolWebWindow window)
        {
            m_grantPrococolWebWindow = window;

            Window_LoadedCommand = new CommandBase(LoadCommand_Excute, null);
            Window_ClosingCommand = new CommandBase(ClosingCommand_Excute, null);
            ConfirmCmd = new CommandBase(Confirm_Excute, null);
        }

        private void LoadCommand_Excute(object obj)
        {
            // Attached on load and removed on close, so authorization replies reach this instance
            // only while the window is open.
            EventMgr.AddListener(S_CloudRadioAuthorized._ID, CallBackGetRoot);
        }

        private void ClosingCommand_Excute(object obj)
        {
            EventMgr.RemoveListener(S_CloudRadioAuthorized._ID, CallBackGetRoot);
        }

        /// <summary>
        /// 提交
        /// </summary>
        /// <param name="obj"></param>
        private void Confirm_Excute(object obj)
        {
            // Each call posts a new authorize request; the reply is handled in CallBackGetRoot.
            Dictionary<string, string> paras = new Dictionary<string, string>();
            paras.Add("action", "1");//1授权2删除授权
            paras.Add("appId", NetConfig.appId);
            HttpMgr.SendPost(S_CloudRadioAuthorized._ID, S_CloudRadioAuthorized._URL, paras);
        }

        #region 网络请求块

        /// <summary>
        /// Ignores a null payload. Code -1 shows the server's own message in a message box, any
        /// other non-zero code goes to the shared network-message display, and the window stays
        /// open in both cases.
        /// </summary>
        private void CallBackGetRoot(object pArg)
        {
            if (pArg == null)
            {
                return;
            }
            S_CloudRadioAuthorized dataModel = pArg as S_CloudRadioAuthorized;
            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("添加设备弹窗-加载我的设备数据", () =>
            {
                if (dataModel.code != 0)
                {
                    if (dataModel.code == -1)
                    {
                        MessageBox_Ext.Show(dataModel.msg);
                    }
                    else
                    {
                        NetDataCommon.ShowNetMsg(pArg);
                    }

                    return;
                }
                else
                {
                    // The shared login model is updated before the dialog closes, so code that
                    // runs after ShowDialog returns reads the new value.
                    DrareTra.LoginUserModel.authorized = 0;
                    this.m_grantPrococolWebWindow.DialogResult = true;
                    this.m_grantPrococolWebWindow.Close();
                }
            });
        }
        #endregion
    }
}
