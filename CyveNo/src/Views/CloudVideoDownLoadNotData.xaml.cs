using System.Windows.Controls;

namespace CyveNo.Views
{
    /// <summary>
    /// 云录像下载列表无数据
    /// </summary>
    public partial class CloudVideoDownLoadNotData : UserControl
    {
        /// <summary>
        /// Shown in place of the cloud video download grid when no cloud recordings are found.
        /// </summary>
        public CloudVideoDownLoadNotData()
        {
            InitializeComponent();
        }
    }
}
