/*
 * Shows a data transfer notice window. Confirming it marks the notice as read in the shared
 * settings, saves that setting, then closes the window.
 */
using System.Windows;
using System.Windows.Controls;

namespace CyveNo.Views.TipWindow
{
    /// <summary>
    /// DataTransferNoticeTip.xaml 的交互逻辑
    /// </summary>
    public partial class DataTransferNoticeTip : Window
    {
        public DataTransferNoticeTip()
        {
            InitializeComponent();
        }

        private void DoneBtn_Click(object sender, RoutedEventArgs e)
        {
            CyveNo.SaveData.SaveSettingData.IsDataTransferNoticeRead = true;

            // The flag is set before saving, so the saved setting records the notice as read.
            CyveNo.SaveData.SaveSettingData.SaveDataTransferNoticeSetting();

            this.Close();
        }
    }
}
