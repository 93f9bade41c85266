/*
 * Holds one package row for the bind-package list; VideoServicePackageBindVM builds a row for each
 * record the server returns. Each property setter stores its value and raises a change
 * notification, so views bound to the row update when a value is set. The public fields at the end
 * raise no notification and carry identifiers that are copied into the bind request when this row
 * is confirmed.
 */
using System.Runtime.CompilerServices;
using System.Windows.Media;
using CyveNo.ViewModels;

namespace CyveNo.Views.DevicePackage.Vms
{
    /// <summary>
    /// 视频服务套餐详情数据
    /// </summary>
    public class PackageListData : ViewModelBase
    {
        /// <summary>
        /// PackageDetailCheckExcute in the bind view model sets this to false on every other row
        /// when one row is checked, so at most one row stays selected, which ConfirmUseExcute
        /// relies on.
        /// </summary>
        private bool _IsSelected = false;

        private string _packageName;
        /// <summary>
        /// 是否选择
        /// </summary>
        public bool IsSelected
        {
            get { return _IsSelected; }
            set
            {
                _IsSelected = value;
                OnPropertyChanged(() => IsSelected);
            }
        }

        /// <summary>
        /// 套餐名称
        /// </summary>
        public string PackageName
        {
            get { return _packageName; }
            set
            {
                _packageName = value; OnPropertyChanged(() => PackageName);
            }
        }
        /// <summary>
        /// Holds the server's numeric package type as text; the bind view model chooses the name
        /// and icon from that number, not from this string.
        /// </summary>
        private string _packageType;
        /// <summary>
        /// 购买套餐类型
        /// </summary>
        public string PackageType
        {
            get { return _packageType; }
            set
            {
                _packageType = value; OnPropertyChanged(() => PackageType);
            }
        }

        private string _AccessNumber;
        /// <summary>
        /// 接入号
        /// </summary>
        public string AccessNumber
        {
            get { return _AccessNumber; }
            set
            {
                _AccessNumber = value; OnPropertyChanged(() => AccessNumber);
            }
        }

        private string _ProductAccessNumber;
        /// <summary>
        /// 产品接入号
        /// </summary>
        public string ProductAccessNumber
        {
            get { return _ProductAccessNumber; }
            set
            {
                _ProductAccessNumber = value; OnPropertyChanged(() => ProductAccessNumber);
            }
        }

        private string _OpeningDate;
        /// <summary>
        /// 购买时间
        /// </summary>
        public string OpeningDate
        {
            get { return _OpeningDate; }
            set
            {
                _OpeningDate = value; OnPropertyChanged(() => OpeningDate);
            }
        }

        private string _EndingDate;
        /// <summary>
        /// 结束日期
        /// </summary>
        public string EndingDate
        {
            get { return _EndingDate; }
            set
            {
                _EndingDate = value; OnPropertyChanged(() => EndingDate);
            }
        }

        private string _OpeningNumber;
        /// <summary>
        /// 开启点位数
        /// </summary>
        public string OpeningNumber
        {
            get { return _OpeningNumber; }
            set
            {
                _OpeningNumber = value; OnPropertyChanged(() => OpeningNumber);
            }
        }

        private string _AvailableNumber;
        /// <summary>
        /// 剩余点位数
        /// </summary>
        public string AvailableNumber
        {
            get { return _AvailableNumber; }
            set
            {
                _AvailableNumber = value; OnPropertyChanged(() => AvailableNumber);
            }
        }


        /// <summary>
        /// Despite its name this holds a loaded ImageSource, not a URL string; the bind view model
        /// creates it from a path built with SkinHelper's directory prefix.
        /// </summary>
        private ImageSource _iconImageUrl;
        public ImageSource IconImageUrl
        {

            get { return _iconImageUrl; }
            set
            {
                _iconImageUrl = value;
                OnPropertyChanged(() => IconImageUrl);
            }
        }

        /// <summary>
        /// These plain fields are filled from the server record and copied into orderInfoData when
        /// the row is confirmed; changing them raises no property notification.
        /// </summary>
        public string crmPackageId;

        public string orderId;
        public string source;
        public string id;
    }
}
