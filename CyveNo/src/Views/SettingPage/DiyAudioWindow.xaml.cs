/*
 * Alarm tone picker bound to the shared AudioControlVM; the code-behind only drags and closes the
 * window.
 */
using System.Windows;
using System.Windows.Input;
using CyveNo.ViewModels;

namespace CyveNo.Views.SettingPage
{
    /// <summary>
    /// DiyAudioWindow.xaml 的交互逻辑: 选择告警提示音（默认与自定义提示音）
    /// </summary>
    public partial class DiyAudioWindow : Window
    {
        public DiyAudioWindow()
        {
            InitializeComponent();
            this.DataContext = AudioControlVM.Instance;
        }

        private void Title_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.DragMove();
        }

        private void Close_Click(object sender, RoutedEventArgs e)
        {
            // The view model is shared, so playback it started would otherwise go on after the
            // window closes.
            AudioControlVM.Instance.StopPlay();
            this.Close();
        }
    }
}
