/*
 * Models one row of the face setting list: check box, user name, face picture, remark and delivery
 * status. Assigning SettingStatus is the entry point. It chooses the status text, the refresh
 * control's visibility, the check box state and an OpeartorStatus, and that setter in turn picks
 * the operator button caption. SwitchCheckedCmd, created in the constructor, flips IsCheck. Id and
 * Remark store their value without calling OnPropertyChanged.
 */
using System.ComponentModel;
using System.Windows;
using CyveNo.ViewModels;

namespace CyveNo.Models.DataModel.FaceAI
{
    [Description("人脸配置")]
    public class FaceConfigModel : ViewModelBase
    {
        private string _id;
        public string Id
        {
            get { return _id; }
            set { _id = value; }
        }

        /// <summary>
        /// Created in the constructor over SwitchChecked, so it is non-null unless replaced through
        /// the public setter.
        /// </summary>
        public CommandBase SwitchCheckedCmd { get; set; }

        private bool _isCheck;
        public bool IsCheck
        {
            get => _isCheck;
            set
            {
                _isCheck = value;
                OnPropertyChanged(() => this.IsCheck);
            }
        }

        /// <summary>
        /// Starts true so the box can be toggled; only the Success branch of SettingStatus turns it
        /// off.
        /// </summary>
        private bool _isCheckEnable = true;
        public bool IsCheckEnable
        {
            get => _isCheckEnable;
            set
            {
                _isCheckEnable = value;
                OnPropertyChanged(() => this.IsCheckEnable);
            }
        }

        private string _userName;
        public string UserName
        {
            get => _userName;
            set
            {
                _userName = value;
                OnPropertyChanged(() => this.UserName);
            }
        }

        private System.Windows.Media.ImageSource _facePic;

        public System.Windows.Media.ImageSource FacePic
        {
            get { return _facePic; }
            set { _facePic = value;
                OnPropertyChanged(() => this.FacePic);
            }
        }

        private string _remark;
        public string Remark
        {
            get => _remark;
            set => _remark = value;
        }

        private FaceSettingStatus _settingStatus;
        public FaceSettingStatus SettingStatus
        {
            get => _settingStatus;
            set
            {
                _settingStatus = value;
                // Default text is the enum name. Each of the four known states overwrites it
                // below, so only an unmatched value keeps the name.
                SettingStatusText = value.ToString();
                if (value == FaceSettingStatus.None)
                {
                    // An enum cast maps by underlying number, so this yields the OpeartorStatus
                    // member with the same numeric value as None. The Failed and Success casts
                    // below work the same way.
                    OpeartorStatus = (OpeartorStatus)SettingStatus;
                    IsRetreshEnable = Visibility.Collapsed;
                    SettingStatusText = "未下发";
                }
                else if (value == FaceSettingStatus.Sending)
                {
                    IsRetreshEnable = Visibility.Visible;
                    // Sending is the only branch that names its operator state outright; it gives
                    // the caption "重试" and shows the refresh control.
                    OpeartorStatus = OpeartorStatus.Retry;
                    SettingStatusText = "下发中";
                }
                else if (value == FaceSettingStatus.Failed)
                {
                    OpeartorStatus = (OpeartorStatus)SettingStatus;
                    IsRetreshEnable = Visibility.Collapsed;
                    SettingStatusText = "下发失败";
                }
                else if (value == FaceSettingStatus.Success)
                {
                    // Success forces the box checked and disables it. SwitchChecked does not read
                    // IsCheckEnable, so the command can still flip the value.
                    IsCheck = true;
                    IsCheckEnable = false;
                    OpeartorStatus = (OpeartorStatus)SettingStatus;
                    IsRetreshEnable = Visibility.Collapsed;
                    SettingStatusText = "下发成功";
                }
                // Raised after every dependent property has been updated, so a listener reacting
                // to SettingStatus sees the new text, visibility and caption.
                OnPropertyChanged(() => this.SettingStatus);
            }
        }

        private string _settingStatusText;
        public string SettingStatusText
        {
            get => _settingStatusText;
            set
            {
                _settingStatusText = value;
                OnPropertyChanged(() => this.SettingStatusText);
            }
        }

        private OpeartorStatus _opeartorStatus;
        public OpeartorStatus OpeartorStatus
        {
            get => _opeartorStatus;
            set
            {
                _opeartorStatus = value;
                // Only OperatorBtnText is notified here; OpeartorStatus itself never calls
                // OnPropertyChanged. None returns early and any unlisted value falls through, and
                // both keep the previous caption.
                switch (_opeartorStatus)
                {
                    case OpeartorStatus.None:
                        return;
                    case OpeartorStatus.Sent:
                        OperatorBtnText = "下发";
                        break;
                    case OpeartorStatus.Retry:
                        OperatorBtnText = "重试";
                        break;
                    case OpeartorStatus.Cancel:
                        OperatorBtnText = "取消";
                        break;
                }
            }
        }

        private string _operatorBtnText;
        public string OperatorBtnText
        {
            get => _operatorBtnText;
            set
            {
                _operatorBtnText = value;
                OnPropertyChanged(() => this.OperatorBtnText);
            }
        }

        private Visibility _isRetreshEnable = Visibility.Collapsed;
        public Visibility IsRetreshEnable
        {
            get => _isRetreshEnable;
            set
            {
                _isRetreshEnable = value;
                OnPropertyChanged(() => this.IsRetreshEnable);
            }
        }

        public FaceConfigModel()
        {

            SwitchCheckedCmd = new CommandBase(SwitchChecked);
        }

        /// <summary>
        /// Ignores its argument and inverts IsCheck, whose setter then calls OnPropertyChanged.
        /// </summary>
        private void SwitchChecked(object obj)
        {
            IsCheck = !IsCheck; 
        }
    }
}
