/*
 * Code-behind for the face AI page: it creates its own view model as the data context and, when
 * the back button is clicked, raises a global event asking to return to the main menu.
 */
using AddinViews;
using System.Windows;
using System.Windows.Controls;
using DrareTra.Event;
using CyveNo.Event;
using CyveNo.Styles.Controls;
using CyveNo.ViewModels;
using CyveNo.Views.FaceAI.VM;

namespace CyveNo.Views.FaceAI
{
    /// <summary>
    /// FaceAICtrl.xaml 的交互逻辑
    /// </summary>
    public partial class FaceAICtrl : UserControl
    {
        public VM.FaceAIVM VM
        {
            get
            {
                return DataContext as VM.FaceAIVM;
            }

            set
            {
                DataContext = value;
            }

        }
        public FaceAICtrl()
        {
            InitializeComponent();
            // Assigned after InitializeComponent so the XAML bindings resolve against a fresh view
            // model.
            VM = new VM.FaceAIVM();
        }

        //返回菜单
        private void btnBackToMenu_Click(object sender, RoutedEventArgs e) {
            EventMgr.TriggerEvent(EventId.NotifyBackToMenu, "主菜单");
        }
    }
}
