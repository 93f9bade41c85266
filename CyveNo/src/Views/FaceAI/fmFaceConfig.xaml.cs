/*
 * Draggable configuration dialog whose FaceConfigVM is built from the object passed to the
 * constructor. Its buttons close the dialog, reload the view model's data list, or switch to the
 * face database tab by broadcasting NotifySwitchFaceDBMsg and then closing.
 */
using System.Windows;
using System.Windows.Input;
using CyveNo.Event;
using CyveNo.Models.DataModel.FaceAI;
using CyveNo.VM;
using CyveNo.Views.FaceAI.VM;

namespace CyveNo.Views.FaceAI
{
    /// <summary>
    /// fmFaceConfig.xaml 的交互逻辑
    /// </summary>
    public partial class fmFaceConfig : Window
    {
        public FaceConfigVM VM
        {
            get => this.DataContext as FaceConfigVM;
            set => this.DataContext = value;
        }
        public fmFaceConfig(object obj)
        {
            InitializeComponent();
            this.VM = new FaceConfigVM(obj);
        }

        private void Close_Click(object sender, RoutedEventArgs e)
        {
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

        private void Refresh_Click(object sender, RoutedEventArgs e)
        {
            this.VM.RefreshDataList();
        }

        private void FaceDBBtn_Click(object sender, RoutedEventArgs e)
        {
            // The argument 0 is the tab index that listeners such as FaceAIVM unbox and select. It
            // is sent before Close so the switch happens while the dialog still exists.
            DrareTra.Event.EventMgr.TriggerEvent(EventId.NotifySwitchFaceDBMsg, 0);
            this.Close();
        }
    }
}
