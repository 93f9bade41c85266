/*
 * Lets the user pick one role from MultiRoleVM.RoleList and confirm it. Clicking a role button
 * restyles every role button, highlights the clicked one per skin, enables confirm and records the
 * matching role's id and name. Confirming, optionally after a confirmation box whose closing
 * handler writes the static DialogResult, copies the choice into LoginUserModel, NetConfig.roleId
 * and LoginInfo.ini, sends a roles GET, closes the window and then runs LoginCallBack. Closing
 * instead restores the recorded choice from LoginUserModel and, when IsShowTip is false, exits the
 * app.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DrareTra;
using DrareTra.Event;
using CyveNo.Function;
using CyveNo.ViewModels;

namespace CyveNo.Views.MultiRole
{
    /// <summary>
    /// MultiRoleWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MultiRoleWindow : Window
    {
        /// <summary>
        /// 记录选中角色的ID
        /// </summary>
        private long SelectedRoleId;

        /// <summary>
        /// 是否显示角色切换提示框
        /// </summary>
        public bool IsShowTip = true;

        /// <summary>
        /// 确认角色后的回调
        /// </summary>
        public LoginCallBack LoginCallBack;

        /// <summary>
        /// Static, so it is shared by every instance and written only by Frm_Closing. Inside this
        /// class the name refers to this field rather than the inherited Window.DialogResult; it
        /// starts true until a confirmation box has closed.
        /// </summary>
        public static bool DialogResult=true;
        /// <summary>
        /// 记录选中角色的名字
        /// </summary>
        string SelectedRoleName = string.Empty;



        /// <summary>
        /// When IsShowCurrentRole is true, MultiRoleVM.DisposeInstance runs before GetInstance. The
        /// VM setter makes the result the DataContext, and settings are loaded here so that AppName
        /// is ready by Window_Loaded.
        /// </summary>
        public MultiRoleWindow(LoginCallBack loginCall,bool IsShowCurrentRole = true)
        {
            this.InitializeComponent();
            if (IsShowCurrentRole)
            {
                MultiRoleVM.DisposeInstance();
            }
            VM = MultiRoleVM.GetInstance();
            VM.IsLoginEnabled = false;
            VM.isShowCurrentRole = IsShowCurrentRole;
            LoginCallBack = loginCall;
            SaveData.SaveSettingData.LoadSettingData();
        }
        /// <summary>
        /// ViewModel
        /// </summary>
        public MultiRoleVM VM
        {
            get { return DataContext as MultiRoleVM; }
            set { DataContext = value; }
        }

        private void Close_Click(object sender, RoutedEventArgs e)
        {
            // Any unconfirmed selection is overwritten with the role already stored in
            // LoginUserModel.
            SelectedRoleId = LoginUserModel.roleId;
            SelectedRoleName = LoginUserModel.roleName;
            if (!IsShowTip)
            {
                App.Exist();
            }
            this.Close();
        }

        private void Min_Click(object sender, RoutedEventArgs e)
        {
            this.WindowState = System.Windows.WindowState.Minimized;
        }

        private void Grid_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                this.DragMove();
            }
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            List<Button> lists = new List<Button>();
            Button clickedButton = sender as Button;
            // Every Button under itemControl is collected so that all of them can be reset before
            // one is highlighted.
            this.itemControl.GetVisualChildCollection<Button>(lists);//获取按钮总数
            foreach (Button item in lists)//恢复默认样式
            {
                item.Style = System.Windows.Application.Current.Resources["RoleButton"] as Style;
            }
            string skinStyle = SkinHelper.GetCurrentSkinStyle();
            // An empty skin gets the grey highlight; a non-empty skin that matches none of the
            // three styles leaves the clicked button at the plain RoleButton style.
            if (!string.IsNullOrWhiteSpace(skinStyle))//设置按下的按钮颜色
            {
                if (skinStyle == SkinThemeStyle.ChineseRedStyle.ToString())
                {
                    clickedButton.Style = System.Windows.Application.Current.Resources["CircularButtonPro_SubRed"] as Style;
                }
                else if (skinStyle == SkinThemeStyle.StarryGreyStyle.ToString())
                {
                    clickedButton.Style = System.Windows.Application.Current.Resources["CircularButtonPro_SubGray"] as Style;
                }
                else if (skinStyle == SkinThemeStyle.TelecomBlueStyle.ToString())
                {
                    clickedButton.Style = System.Windows.Application.Current.Resources["CircularButtonPro_SubBlue"] as Style;
                }
            }
            else
            {
                clickedButton.Style = System.Windows.Application.Current.Resources["CircularButtonPro_SubGray"] as Style;
            }
            // Confirm is enabled before the DataContext check. If the button's DataContext is not
            // a RoleModel, or no RoleList entry has its RoleId, the earlier selection stays
            // recorded.
            VM.IsLoginEnabled = true;//确认按钮可点击

            //记录下选择的RoleId,名字，在单击确认时保存到LoginUserModel中
            var data = clickedButton.DataContext as RoleModel;
            if (data != null)
            {
                foreach (var item in VM.RoleList)
                {
                    if (item.RoleId == data.RoleId)
                    {
                        SelectedRoleName = item.RoleName;
                        SelectedRoleId = item.RoleId;
                        break;
                    }
                }

            }
        }

        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            if (IsShowTip)
            {
                MessageBox_Ext.Show("确认角色切换后，将关闭当前客户端，重新以切换后的用户角色登录，请慎重操作", "切换用户角色", MessageBox_ExtButton.OKCancel, Frm_Closing);
                // This reads the static field right after Show returns, so it holds whatever
                // Frm_Closing last wrote, or the initial true if no box has closed yet.
                if (DialogResult)
                {
                    SetLoginUserModelAndClose();
                }
            }
            else
            {
                SetLoginUserModelAndClose();
            }
        }
        /// <summary>
        /// 设置LoginUserModel静态类的成员并且关闭
        /// </summary>
        private void SetLoginUserModelAndClose()
        {
            // LoginUserModel is updated before the GET is sent, and NetConfig.roleId only after
            // it.
            LoginUserModel.roleName = SelectedRoleName;
            LoginUserModel.roleId = SelectedRoleId;
            DrareTra.Net.HttpMgr.SendGet(IModelDataHandle.NetData.CloudEyes.S_GetUserRoles._ID, IModelDataHandle.NetData.CloudEyes.S_GetUserRoles._URL);
            DrareTra.Net.NetConfig.roleId = SelectedRoleId.ToString();
            // The file sits in the application base directory; the role id and name go to separate
            // sections, RoleId/roleId and RoleName/roleName.
            DrareTra.Helpers.IniHelper ini = new DrareTra.Helpers.IniHelper(AppDomain.CurrentDomain.BaseDirectory + "LoginInfo.ini");
            ini.IniWriteValue("RoleId", "roleId", DrareTra.Net.NetConfig.roleId);
            ini.IniWriteValue("RoleName", "roleName", LoginUserModel.roleName);
            this.Close();
            // The callback runs after Close, so it never sees this window open.
            this.LoginCallBack?.Invoke();
        }

        /// <summary>
        /// The sender is cast to Window, and its own DialogResult (true versus false or null) is
        /// copied into the static field read by Button_Click_1.
        /// </summary>
        private static void Frm_Closing(object sender, CancelEventArgs e)
        {
            Window window = sender as Window;
            if (window.DialogResult == true)
            {
                DialogResult = true;
            }
            else
            {
                DialogResult = false;
            }
        }

        private void itemControl_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            // The wheel event is rebuilt with the same device, timestamp and delta and raised as a
            // bubbling MouseWheel on itemControl, so it routes up from itemControl to its
            // ancestors; the original preview event is not marked handled.
            MouseWheelEventArgs eventArg = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta);
            eventArg.RoutedEvent = UIElement.MouseWheelEvent;
            eventArg.Source = sender;
            this.itemControl.RaiseEvent(eventArg);
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            this.txtTitle.Text = SaveData.SaveSettingData.AppName;
        }
    }
}
