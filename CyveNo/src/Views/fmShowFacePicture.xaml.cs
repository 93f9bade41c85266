/*
 * Dialog that shows one picture with a caption. The caller can force the image size, the window
 * can be dragged by its label, and the close button ends the dialog with a false result.
 */
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;

namespace CyveNo.Views
{
    /// <summary>
    /// fmShowFacePicture.xaml 的交互逻辑
    /// </summary>
    public partial class fmShowFacePicture : Window
    {
        /// <summary>
        /// A width or height of 0 leaves the picture at its own size.
        /// </summary>
        public fmShowFacePicture(ImageSource imageSource, string title, double w, double h)
        {
            InitializeComponent();
            txtTitle.Text = title;
            imgPicture.Source = imageSource;
            // Each dimension is set on its own, so passing only a width (height 0) fixes the width
            // and leaves the height to the image and layout.
            if (w > 0)
            {
                imgPicture.Width = w;
            }
            if (h > 0)
            {
                imgPicture.Height = h;
            }
        }

        private void Label_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove throws unless the left button is down, which is why it is only called when
            // the left button is pressed.
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                this.DragMove();
            }
        }

        private void Close_Click(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult also closes the window, and it throws unless the window was
            // opened with ShowDialog.
            this.DialogResult = false;
            this.Close();
        }
    }
}
