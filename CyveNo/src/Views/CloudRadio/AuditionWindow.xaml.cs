/*
 * Preview-playback window. The constructor passes the source kind, media id, duration and optional
 * file name straight to a new AuditionVM, which becomes the DataContext, so playback is handled by
 * the view model. The window only closes with a false DialogResult and moves when its label is
 * dragged.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using CyveNo.Models.DataModel.CloudRadio.MediaFile;
using CyveNo.Views.CloudRadio.VM;

namespace CyveNo.Views.CloudRadio
{
    /// <summary>
    /// AuditionWindow.xaml 的交互逻辑
    /// </summary>
    public partial class AuditionWindow : Window
    {
        public AuditionVM VM
        {
            get { return this.DataContext as AuditionVM; }
            set { this.DataContext = value; }
        }

        /// <summary>
        /// 播放本地媒体 getFileType= Template
        /// 播放voice getFileType= SourceList
        /// 播放目录文件 getFileType= Directory
        /// </summary>
        /// <param name="getFileType"></param>
        /// <param name="mediaId"></param>
        /// <param name="fileName"></param>
        public AuditionWindow(GetFileType getFileType, long mediaId, double duration, string fileName = "")
        {
            InitializeComponent();
            // Every argument goes to the view model unchanged, and an omitted fileName arrives as
            // an empty string.
            this.VM = new AuditionVM(getFileType,mediaId, duration, fileName);
        }

        private void Close_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
            Close();
        }

        private void Label_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // This is the same guard as in the device window, because DragMove requires the left
            // button to be pressed.
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                DragMove();
            }
        }
    }
}
