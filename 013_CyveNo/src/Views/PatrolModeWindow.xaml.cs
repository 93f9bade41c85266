using IModelDataHandle.NetData.CloudEyes;
using System.Windows;
using System.Windows.Input;
using DrareTra.Event;
using DrareTra.Helpers;
using CyveNo.Utils;
using CyveNo.ViewModels;

namespace CyveNo.Views
{
    /// <summary>
    /// PatrolModeWindow.xaml 的交互逻辑
    /// </summary>
    public partial class PatrolModeWindow : Window
    {
        public PatrolModeWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Only a left press starts DragMove, which needs the button held when called.
        /// </summary>
        private void Grid0_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                this.DragMove();
            }
        }

        private void Close_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
