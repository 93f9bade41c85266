/*
 * Carries one device row for face settings: name, UID, online text, recognition text, and the
 * caption and enabled state of the face configuration button. Every setter stores its value and
 * calls OnPropertyChanged, so each field can be refreshed independently.
 */
using CyveNo.ViewModels;

namespace CyveNo.Models.DataModel.FaceAI
{
    public class FaceSettingModel : ViewModelBase
    {
        /// <summary>
        /// 设备名
        /// </summary>
        private string _deviceName;
        public string DeviceName
        {
            get { return _deviceName; }
            set
            {
                _deviceName = value;
                OnPropertyChanged(() => this.DeviceName);
            }
        }
        /// <summary>
        /// 设备UID
        /// </summary>
        private string _uid;
        public string UID
        {
            get { return _uid; }
            set
            {
                _uid = value;
                OnPropertyChanged(() => this.UID);
            }
        }

        /// <summary>
        /// Online and recognition states are kept only as text here, with no boolean twin as in the
        /// patrol and statistics device models.
        /// </summary>
        private string _onLineStatusText;
        public string OnLineStatusText
        {
            get => _onLineStatusText;
            set
            {
                _onLineStatusText = value;
                OnPropertyChanged(() => this.OnLineStatusText);
            }
        }
        private string _recognitionText;
        public string RecognitionText
        {
            get => _recognitionText;
            set
            {
                _recognitionText = value;
                OnPropertyChanged(() => this.RecognitionText);
            }
        }

        private string _faceConfigBtnText;
        public string FaceConfigBtnText
        {
            get => _faceConfigBtnText;
            set
            {
                _faceConfigBtnText = value;
                OnPropertyChanged(() => this.FaceConfigBtnText);
            }
        }
        /// <summary>
        /// "人脸配置"按钮是否可用
        /// </summary>
        private bool _configBtnEnable = true;
        /// <summary>
        /// Defaults to true, so a new row's configuration button is enabled until a caller clears
        /// it.
        /// </summary>
        public bool ConfigBtnEnable
        {
            get => _configBtnEnable;
            set
            {
                _configBtnEnable = value;
                OnPropertyChanged(() => this.ConfigBtnEnable);
            }
        }
    }
}
