/*
 * Dialog that shows one picture at its natural size with a title. It can be dragged by its label,
 * and closing it gives a false dialog result, so it must be opened with ShowDialog.
 */
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;

namespace CyveNo.Views
{
    /// <summary>
    /// fmShowPatrolPicture.xaml 的交互逻辑
    /// </summary>
    public partial class fmShowPatrolPicture : Window
    {
        public fmShowPatrolPicture(ImageSource imageSource, string title)
        {
            InitializeComponent();
            txtTitle.Text = title;
            imgPicture.Source = imageSource;
        }

        /// <summary>
        /// The left-button check keeps DragMove from throwing when another button starts the press.
        /// </summary>
        private void Label_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                this.DragMove();
            }
        }

        private void Close_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
            this.Close();
        }
    }
}
