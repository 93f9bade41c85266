/*
 * Holds one face library entry: id, user name, remark, source type and picture, plus delete and
 * edit commands for the row. Only SourceType and FacePic call OnPropertyChanged when set.
 */
using System.ComponentModel;
using CyveNo.ViewModels;

namespace CyveNo.Models.DataModel.FaceAI
{
    [Description("人脸库管理")]
    public class FaceDBManageModel : ViewModelBase
    {
        /// <summary>
        /// Starts as an empty string rather than null, so Id reads as "" until assigned.
        /// </summary>
        private string _id = "";
        public string Id
        {
            get { return _id; }
            set { _id = value; }
        }

        private string _userName;
        public string UserName
        {
            get { return _userName; }
            set { _userName = value; }
        }

        private string _remark;
        public string Remark
        {
            get { return _remark; }
            set { _remark = value; }
        }
        private int _sourceType;
        public int SourceType
        {
            get => _sourceType;
            set
            {
                _sourceType = value;
                OnPropertyChanged(()=>this.SourceType);
            }
        }
        private System.Windows.Media.ImageSource _faceFic;
        public System.Windows.Media.ImageSource FacePic
        {
            get => _faceFic;
            set
            {
                _faceFic = value;
                OnPropertyChanged(() => this.FacePic);
            }
        }
        //编辑删除
        public CommandBase SelectItem_DelBtn_Cmd { get; set; }
        public CommandBase SelectItem_EditBtn_Cmd { get; set; }

        /// <summary>
        /// Leaves both commands null, so they stay unset until assigned through their public
        /// setters.
        /// </summary>
        public FaceDBManageModel() { }
    }
}
