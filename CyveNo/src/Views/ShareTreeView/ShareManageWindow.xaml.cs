/*
 * Dialog for managing shares: the constructor wraps its argument in a new ShareManageVM used as
 * DataContext, and the handlers close the dialog, let the title label drag the window, or hand the
 * dgMessages grid and the window to the view model's operation.
 */
using IModelDataHandle.NetData.CloudEyes;
using DrareTra.Net;
using DrareTra.Helpers;
using CyveNo.Views.ShareTreeView.Vms;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DrareTra.Event;
using CyveNo.Event;
using CyveNo.Models.DataModel.DeviceShare;

namespace CyveNo.Views.ShareTreeView
{
    /// <summary>
    /// ShareManageWindow.xaml 的交互逻辑
    /// </summary>
    public partial class ShareManageWindow : Window
    {
        public ShareManageVM VM
        {
            get
            {
                return this.DataContext as ShareManageVM;
            }
            set
            {
                this.DataContext = value;
            }
        }
        public ShareManageWindow(object obj)
        {
            InitializeComponent();
            VM = new ShareManageVM(obj);
        }

        private void Close_Click(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult requires the window to have been opened with ShowDialog; WPF
            // throws otherwise.
            this.DialogResult = false;
            this.Close();
        }

        private void Label_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                this.DragMove();
            }
        }


        private void Opeartor_Click(object sender, RoutedEventArgs e)
        {
            VM.ViewOpeartorExcute(dgMessages, this);
        }
    }
}
