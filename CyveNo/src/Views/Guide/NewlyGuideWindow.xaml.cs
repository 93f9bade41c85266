/*
 * Shows a tabbed first-run guide whose buttons move between tabs, and lets the user pick which
 * home tab to start on. The choice is left in DefaultIndex for whoever opened the window to read
 * after it closes.
 */
using CALVOTEC.Views.Guide.Controls;
using System.Windows;
using System.Windows.Controls;

namespace CyveNo.Views.Guide
{
    /// <summary>
    /// NewlyGuideWindow.xaml 的交互逻辑
    /// </summary>
    public partial class NewlyGuideWindow : Window
    {
        /// <summary>
        /// The home page's tab (CommonBase.SelectedTab): WorkStation is 0 and LivePlay is 1.
        /// </summary>
        public enum SelectIndex
        {
            WorkStation,
            LivePlay
        }
        /// <summary>
        /// Stays LivePlay unless the confirm button is used, so closing through the close button
        /// keeps this default.
        /// </summary>
        public SelectIndex DefaultIndex = SelectIndex.LivePlay;
        public NewlyGuideWindow()
        {
            InitializeComponent();
            this.DataContext = new ViewModels.NewlyGuideViewModal();
        }

        private void BtnCloseClicked(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void ButtonNextClicked(object sender, RoutedEventArgs e)
        {
            this.TabGuide.SelectedIndex += 1;
        }

        private void ButtonPrevClicked(object sender, RoutedEventArgs e)
        {
            this.TabGuide.SelectedIndex -= 1;
        }

        private void BtnConfirmClicked(object sender, RoutedEventArgs e)
        {
            // The WorkStation radio button decides the value; when it is unchecked, the choice is
            // LivePlay.
            this.DefaultIndex = RadioBtnWorkStation.IsChecked.Value?SelectIndex.WorkStation:SelectIndex.LivePlay;
            this.Close();
        }
    }
}
