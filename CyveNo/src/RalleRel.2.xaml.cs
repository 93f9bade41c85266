/*
 * Main application window, created once through a lazily built singleton that registers itself as
 * Application.Current.MainWindow and takes its title from the assembly's AssemblyTitleAttribute.
 * Its handlers open the role-switch dialog, restart the application after a relogin, forward a
 * text click to the MainWindowVM data context and log which of the five tabs was chosen. ReLogin
 * is the callback the role dialog receives, so a confirmed role change ends in a restart.
 */
using System;

   
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Threading;

using DrareTra;
using DrareTra.Helpers;
using DrareTra.Net;
using TELNERIO.Jpush;

using TELNERIO.VLCPlayerForm;
using CyveNo.ViewModels;
using CyveNo.Views;
using CyveNo.Views.MultiRole;
using static CyveNo.Sdk.KjPCSdk.KJSDK_WRAPPER;
using MessageBox = CyveNo.ViewModels.MessageBox_Ext;

namespace CyveNo
{
    public partial class RalleRel : Window
    {
        /// <summary>
        /// Lazy&lt;T&gt; in its default mode runs the factory only once even under concurrent
        /// access; the window is built on whichever thread first reads Instance, and a WPF window
        /// needs that to be an STA UI thread.
        /// </summary>
        private static readonly Lazy<RalleRel> LazyInstance = new Lazy<RalleRel>(() => new RalleRel());


        /// <summary>
        /// 不要乱改里面的初始化逻辑
        /// </summary>
        internal static RalleRel Instance
        {
            get { return LazyInstance.Value; }
        }

 
        private RalleRel()
        {
            InitializeComponent();

            System.Windows.Application.Current.MainWindow = this;


            Object[] attributes = Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(AssemblyTitleAttribute), false);

            if (attributes.Length > 0)
            {

                AssemblyTitleAttribute titleAttribute = (AssemblyTitleAttribute)attributes[0];

                // An empty title in the attribute leaves the Title set in XAML in place.
                if (titleAttribute.Title != "")//**判断使用了特性，但是特性有没有内容
                {
                    this.Title = titleAttribute.Title;

                }


            }
        }

        /**
        * 当窗体信息已被映射到非托管环境中时由SourceInitialized 引发WPF窗体。
        * 重写此方法以添加其他源初始化进程。
        * 
        * MainWindow.SourceInitialized，在生成窗口的句柄（Window对象的源）时发生。 指定要执行的方法
        * 事件SourceInitialized是Window(WPF)中最贴近消息循环的事件。
        * 可以设置窗体启动时最大化、监视Windows Message(应用程序一般情况下无法拿到很底层的消息，这时只能通过HwndSource的处理)等
        *  
        * 由于HwndSource的构造要求用户界面必须已创建，而且OnSourceInitialized方法提供了窗口预先设置好了句柄的钩子。
        * 如果没有重写OnSourceInitialized方法，可以自行订阅SourceInitialized事件，效果是一样的。
        * 
            1、 Loaded 当组件的所有子组件以及自身组件都已加载完成时引发。
            2、 SourceInitialized 在生成窗口的源时发生。 
            3、 ContentRendered 在内容呈现后发生。
        */
        void Window_SourceInitialized(object sender, EventArgs ea)
        {
        }

        public void Button_Click(object sender, RoutedEventArgs e)
        {
            // Only the value 1 allows switching; any other value shows the notice and stops here.
            if (LoginUserModel.havMultiRoles != 1)
            {
                MessageBox.Show("当前账号暂无更多用户角色权限");
                return;
            }
            MultiRoleWindow multiRole = new MultiRoleWindow(new LoginCallBack(this.ReLogin), true);
            multiRole.IsShowTip = true;
            multiRole.ShowInTaskbar = true;
            multiRole.ShowDialog();
        }
        public void ReLogin()
        {
            //避免登录后, 原来程序没有关闭, 也没有重启
            new IniHelper(AppDomain.CurrentDomain.BaseDirectory + "LoginInfo.ini").IniWriteValue("ReLogic", "IsReLogic", "1");
            // The ini flag is written before Restart, so it is already on disk when the new
            // instance starts; Close then shuts this window.
            System.Windows.Forms.Application.Restart();
            this.Close();
        }

        private void TextBlock_MouseDown(object sender, MouseButtonEventArgs e)
        {
            (this.DataContext as CyveNo.VM.MainWindowVM).CasCodeCopy(null);

        }

        private void TabHeaderPreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            // Indices 0 to 4 each map to one log key; any other index logs nothing.
            int selectedIndex = this.MyTabControl.SelectedIndex;
            if (0 == selectedIndex)
            {
                //工作台
                TalleViaLogHelper.AddTalleViaLog(null, "140000", "", "newpc_workbench");
            }
            else if (1 == selectedIndex)
            {
                //预览
                TalleViaLogHelper.AddTalleViaLog(null, "140000", "", "newpc_live");
            }
            else if (2 == selectedIndex)
            {
                //云控室
                TalleViaLogHelper.AddTalleViaLog(null, "140000", "", "newpc_cloud");
            }
            else if (3 == selectedIndex)
            {
                //数字地图
                TalleViaLogHelper.AddTalleViaLog(null, "140000", "", "newpc_digitalMap");
            }
            else if (4 == selectedIndex)
            {
                //新闻中心
                TalleViaLogHelper.AddTalleViaLog(null, "140000", "", "newpc_newsCenter");
            }
        }
    }
}
