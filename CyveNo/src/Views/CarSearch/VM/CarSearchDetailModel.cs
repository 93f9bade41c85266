/*
 * Holds one row of a car capture search result: plain auto-properties for text filled in once when
 * the row is built, and two image properties whose setters call OnPropertyChanged. CarSearchVM
 * adds each row to the bound list with a placeholder icon in both image slots. It replaces the
 * icons when the downloads finish, after the row is already shown, so only these two properties
 * need to notify.
 */
using System.Windows.Media;
using CyveNo.ViewModels;

namespace CyveNo.Views.CarSearch.VM
{
    public class CarSearchDetailModel : ViewModelBase 
    {
        /// <summary>
        /// 图片ID
        /// </summary>
        public string msgId { get; set; }

        /// <summary>
        /// 车牌号码
        /// </summary>
        public string CarNumber { get; set; }

        /// <summary>
        /// 设备名称
        /// </summary>
        public string DeviceName { get; set; }

        /// <summary>
        /// 车辆图片
        /// </summary>
        private ImageSource _carImageUrl;

        public ImageSource CarImageUrl
        {
            get { return _carImageUrl; }
            set
            {
                _carImageUrl = value;
                OnPropertyChanged(() => CarImageUrl);
            }
        }

        /// <summary>
        /// 车辆图片背景
        /// </summary>
        private ImageSource _bgImageUrl;
        /// <summary>
        /// Receives the whole capture picture, which is shared by every plate found in it, while
        /// CarImageUrl receives the crop for this one plate.
        /// </summary>
        public ImageSource BgImageUrl
        {
            get { return _bgImageUrl; }
            set
            {
                _bgImageUrl = value;
                OnPropertyChanged(() => BgImageUrl);
            }
        }

        /// <summary>
        /// 设备编码
        /// </summary>
        public string DeviceCode { get; set; }

        /// <summary>
        /// 搜索的日期时间
        /// </summary>
        public string SearchTime { get; set; }

        /// <summary>
        /// 用户名称
        /// </summary>
        public string UserName { get; set; }

        /// <summary>
        /// 其他信息
        /// </summary>
        public string Remark { get; set; }
    }
}
