/*
 * Runs a tabbed first-use guide. The next and previous buttons step through the tabs, and the
 * confirm button records whether the workstation or live-play option was chosen before closing.
 * Callers read DefaultIndex after the window closes; it stays LivePlay if the window is closed any
 * other way.
 */
using System.Windows;
using System.Windows.Controls;

namespace CyveNo.Views.Guide
{
    /// <summary>
    /// NewlyGuideWindow.xaml 的交互逻辑
    /// </summary>
    public partial class NewlyGuideWindow : Window
    {
        public NewlyGuideWindow()
        {
            InitializeComponent();
            DataContext = new CyveNo.ViewModels.NewlyGuideViewModal();
        }
        public SelectIndex DefaultIndex = SelectIndex.LivePlay;
        public enum SelectIndex
        {
            WorkStation,
            LivePlay
        }

        private void BtnCloseClicked(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void ButtonNextClicked(object sender, RoutedEventArgs e)
        {
            // Steps to the following tab, for example from index 0 to 1.
            TabGuide.SelectedIndex = ++TabGuide.SelectedIndex;
        }

        private void ButtonPrevClicked(object sender, RoutedEventArgs e)
        {
            // Steps back one tab, for example from index 2 to 1.
            TabGuide.SelectedIndex = --TabGuide.SelectedIndex;
        }

        private void BtnConfirmClicked(object sender, RoutedEventArgs e)
        {
            // Picks WorkStation when its radio button is checked and LivePlay otherwise.
            DefaultIndex = RadioBtnWorkStation.IsChecked.Value ? SelectIndex.WorkStation : SelectIndex.LivePlay;
            this.Close();
        }
    }
}
