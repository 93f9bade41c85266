/*
 * A tip window that only loads its XAML layout when constructed and closes itself when its close
 * button's click handler runs.
 */
using System.Windows;
using System.Windows.Controls;
using CyveNo.ViewModels;

namespace CyveNo.Views.TipWindow
{
    /// <summary>
    /// CheckDeviceCountTip.xaml 的交互逻辑
    /// </summary>
    public partial class CheckDeviceCountTip : Window
    {
        public CheckDeviceCountTip(int convergeNum)
        {
            InitializeComponent();
        }

        private void Close_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
