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
        /// Callers on the live, workbench and AI pages pass true; the TV wall page passes false,
        /// which makes the patrol a TV wall patrol.
        /// </summary>
        public PatrolModeWindow(bool isLivePatrol)
            : this()
        {
            this.DataContext = new PatrolModeWindowVM() { m_PatrolOrigin = isLivePatrol ? PatrolOriginType.Live : PatrolOriginType.TvWall };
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
