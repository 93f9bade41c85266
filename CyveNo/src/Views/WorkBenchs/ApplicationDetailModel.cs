/*
 * Holds one workbench application's details for binding. Only AppBigType and Icon raise change
 * notifications through the base view model; the other text and number fields describing,
 * launching and installing the application are plain properties.
 */
using System.Windows.Media;
using CyveNo.ViewModels;

namespace CyveNo.Views.WorkBenchs
{
    /// <summary>
    /// 工作台应用详情
    /// </summary>
    public class ApplicationDetailModel : ViewModelBase
    {
        private ImageSource icon;
        /// <summary>
        /// Defaults to 1 until a caller assigns another value.
        /// </summary>
        private int appBigType = 1;

        public int AppBigType
        {
            get { return appBigType; }
            set
            {
                appBigType = value;
                this.OnPropertyChanged(() => AppBigType);
            }
        }

        /// <summary>
        /// The auto-properties from here on raise no change notification, so a bound view does not
        /// refresh if they change after binding.
        /// </summary>
        public int sortNum { get; set; }

        public string appId { get; set; }

        public string appName { get; set; }

        public string menuName { get; set; }

        public string appType { get; set; }

        public string appDesc { get; set; }

        public ImageSource Icon
        {
            get { return icon; }
            set
            {
                icon = value;
                this.OnPropertyChanged(() => Icon);
            }
        }

        public string appEnterUrl { get; set; }

        public string thirdAppId { get; set; }

        public int accessMethod { get; set; }

        public int openType { get; set; }

        public string installUrl { get; set; }

        public string installationPath { get; set; }

        public string installregeditPath { get; set; }

        public string urlSchema { get; set; }

        public string privacyPolicy { get; set; }

        public string serviceAgreement { get; set; }
    }
}
