/*
 * Describes one shared-device row: device code, host phone id and its hidden form, nickname, icon,
 * share phone id and status. Setting ActivateStatus drives the rest of the row. It writes its name
 * into Status and, for the two activation states it knows, picks the operator button caption and
 * shows the button. DeviceCode, HostPhoneId and HostPhoneIdHide store their value without calling
 * OnPropertyChanged.
 */
using System;
using System.Windows;
using System.Windows.Media.Imaging;
using CyveNo.ViewModels;

namespace CyveNo.Models.DataModel.DeviceShare
{
    public class ShareManageModel: ViewModelBase
    {
        private string _deviceCode;

        public string DeviceCode
        {
            get { return _deviceCode; }
            set { _deviceCode = value; }
        }
        private string _hostPhoneId;

        public string HostPhoneId
        {
            get { return _hostPhoneId; }
            set {
                _hostPhoneId = value;
            }
        }

        private string _hostPhoneIdHide;

        public string HostPhoneIdHide
        {
            get { return _hostPhoneIdHide; }
            set { _hostPhoneIdHide = value;}
        }

        private string _nickname;

        public string Nickname
        {
            get { return _nickname; }
            set {
                _nickname = value;
                OnPropertyChanged(() => this.Nickname);
            }
        }
        /// <summary>
        /// Public field backing IconImage. Each new instance builds its own BitmapImage from the
        /// skin directory prefix plus the offline tree icon path, and RelativeOrAbsolute accepts
        /// either form of URI. Assigning the field directly skips OnPropertyChanged.
        /// </summary>
        public System.Windows.Media.ImageSource _IconImage = new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + "/Tree/iCON_Divers_offline_normal-nocloud.png", UriKind.RelativeOrAbsolute));
        public System.Windows.Media.ImageSource IconImage
        {
            get { return _IconImage; }
            set
            {
                _IconImage = value;
                OnPropertyChanged(() => this.IconImage);
            }
        }
        
        private string _sharePhoneId;

        public string SharePhoneId
        {
            get { return _sharePhoneId; }
            set
            {
                _sharePhoneId = value;
                OnPropertyChanged(() => this.SharePhoneId);
            }
        }

        private string _status;

        public string Status
        {
            get { return _status; }
            set { 
                _status = value;
                OnPropertyChanged(() => this.Status);
            }
        }

        private string _operatorBtnText;

        public string OperatorBtnText
        {
            get { return _operatorBtnText; }
            set
            {
                _operatorBtnText = value;
                OnPropertyChanged(() => this.OperatorBtnText);
            }
        }

        /// <summary>
        /// Starts Collapsed, so the button stays hidden until ActivateStatus picks a state that
        /// shows it.
        /// </summary>
        private Visibility _isOperatorVisiable = Visibility.Collapsed;
        public Visibility IsOperatorVisiable
        {
            get { return _isOperatorVisiable; }
            set
            {
                _isOperatorVisiable = value;

                OnPropertyChanged(() => this.IsOperatorVisiable);
            }
        }



        private ActivateStatus _activateStatus;

        public ActivateStatus ActivateStatus
        {
            get => _activateStatus;
            set
            {
                _activateStatus = value;
                // Reads the property back after the field was assigned above. The field must be
                // written first, or Status would show the previous state's name.
                Status = ActivateStatus.ToString();
                // Only 已激活 and 待激活 change the button. Any other state leaves the earlier caption
                // and visibility in place, because no branch collapses the button again.
                if (value == ActivateStatus.已激活)
                {
                    OperatorBtnText = "删除";
                    IsOperatorVisiable = Visibility.Visible;
                }
                else if (value == ActivateStatus.待激活)
                {
                    OperatorBtnText = "激活";
                    IsOperatorVisiable = Visibility.Visible;
                }
            }
        }
    }
}
