/*
 * Detail window for the centralized monitoring channel counts. It is bound to the shared
 * LiveGatherInfoVM instance, so it shows whatever that instance already holds and keeps no state
 * of its own.
 */
using System.Windows;
using System.Windows.Input;
using CyveNo.Views.SettingPage.VM;

namespace CyveNo.Views.SettingPage
{
    /// <summary>
    /// GatherDetailWindow.xaml 的交互逻辑: 视频集中监控的路数统计与套餐明细
    /// </summary>
    public partial class GatherDetailWindow : Window
    {
        public GatherDetailWindow()
        {
            InitializeComponent();
            this.DataContext = LiveGatherInfoVM.Instance;
        }

        private void Title_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.DragMove();
        }

        private void Close_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
