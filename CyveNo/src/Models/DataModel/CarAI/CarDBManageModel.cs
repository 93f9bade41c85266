/*
 * Row model for the licence-plate management list. Only CarNumber and SourceType raise change
 * notifications, so changes to Id, Type, UserName or Remark after binding do not refresh the view.
 */
using System.ComponentModel;
using CyveNo.ViewModels;

namespace CyveNo.Models.DataModel.CarAI
{
    [Description("车牌号管理")]
    public class CarDBManageModel : ViewModelBase
    {
        /// <summary>
        /// Id and Type start as empty strings; the other fields start as null.
        /// </summary>
        string _id = "";
        string _type = "";
        string _userName;
        string _remark;
        string _carNumber;

        string _sourceType;

        public string Id { get => _id; set => _id = value; }
        public string Type { get => _type; set => _type = value; }
        public string UserName { get => _userName; set => _userName = value; }
        public string Remark { get => _remark; set => _remark = value; }
        public string CarNumber { get => _carNumber; set { _carNumber = value; OnPropertyChanged(() => CarNumber); } }
        public string SourceType { get => _sourceType; set { _sourceType = value; OnPropertyChanged(() => SourceType); } }
    }
}
