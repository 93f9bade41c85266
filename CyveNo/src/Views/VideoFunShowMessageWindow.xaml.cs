/*
 * Code-behind for a window with no logic of its own; the constructor only loads its XAML content.
 */
using System.Windows;

namespace CyveNo.Views
{
    /// <summary>
    /// 截图/录像成功的提示窗口
    /// </summary>
    public partial class VideoFunShowMessageWindow : Window
    {
        public VideoFunShowMessageWindow()
        {
            InitializeComponent();
        }
    }
}
