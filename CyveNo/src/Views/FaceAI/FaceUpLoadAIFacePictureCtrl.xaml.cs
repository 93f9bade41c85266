/*
 * Draggable dialog window for uploading a face picture, with a FaceUpLoadAIFacePictureVM as its
 * DataContext. The view model receives the window itself, an optional FaceDBManageModel and an
 * image URL. The parameterless constructor passes null for both.
 */
using System.Windows;
using System.Windows.Input;
using CyveNo.Models.DataModel.FaceAI;
using CyveNo.Views.FaceAI.VM;

namespace CyveNo.Views.FaceAI
{
    /// <summary>
    /// FaceUpLoadAIFacePictureCtrl.xaml 的交互逻辑
    /// </summary>
    public partial class FaceUpLoadAIFacePictureCtrl : Window
    {
        private FaceUpLoadAIFacePictureVM VM
        {
            get => this.DataContext as FaceUpLoadAIFacePictureVM;
            set => this.DataContext = value;
        }
        public FaceUpLoadAIFacePictureCtrl()
        {
            InitializeComponent();

            this.VM = new FaceUpLoadAIFacePictureVM(this, null, null);
        }
        public FaceUpLoadAIFacePictureCtrl(FaceDBManageModel faceDBManageModel, string imageUrl)
        {
            InitializeComponent();
            this.VM = new FaceUpLoadAIFacePictureVM(this, faceDBManageModel, imageUrl);
        }

        private void Close_Click(object sender, RoutedEventArgs e)
        {
            // In WPF, setting DialogResult throws InvalidOperationException unless the window was
            // opened with ShowDialog.
            this.DialogResult = false;
            this.Close();
        }

        private void Label_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove must only be called while the left button is down, otherwise WPF throws.
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                this.DragMove();
            }
        }
    }
}
