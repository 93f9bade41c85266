/*
 * Holds the bindable display state of one device entry in a group call view. Each setter stores
 * its value and calls the base class's OnPropertyChanged, even when the value is unchanged.
 * DeviceStateType is the only setter with side effects: it also sets DeviceState to a matching
 * status text, so that text follows the numeric code. Assigning DeviceState directly bypasses this
 * mapping until DeviceStateType is set again.
 */
using System.Windows.Media;
using CyveNo.ViewModels;

namespace CyveNo.Views.GroupCallPage.VM
{
    public class GroupCallDeviceModel : ViewModelBase
    {
        // 接收广播
        public Add.AudioIntercomGroupCall m_AudioIntercomGroupCall;

        #region 命令
        /// <summary>
        /// 切换选中状态
        /// </summary>
        public CommandBase SwitchSingleCheckedCmd { set; get; }
        #endregion

        #region 属性
        // 选择状态
        private bool _isSingleChecked;
        public bool IsSingleChecked
        {
            get { return _isSingleChecked; }
            set
            {
                _isSingleChecked = value;
                OnPropertyChanged(() => this.IsSingleChecked);
            }
        }

        // 设备状态图片
        private ImageSource _deviceStateImg;
        /// <summary>
        /// The image is set on its own and is not derived from DeviceStateType or
        /// DeviceOnlineState, so callers must keep them in step.
        /// </summary>
        public ImageSource DeviceStateImg
        {
            get { return _deviceStateImg; }
            set
            {
                _deviceStateImg = value;
                OnPropertyChanged(() => this.DeviceStateImg);
            }
        }

        // 设备编码
        private string _deviceCode;
        public string DeviceCode
        {
            get { return _deviceCode; }
            set
            {
                _deviceCode = value;
                OnPropertyChanged(() => this.DeviceCode);
            }
        }

        // 设备名称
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

        // 设备状态
        private string _deviceState;
        public string DeviceState
        {
            get { return _deviceState; }
            set
            {
                _deviceState = value;
                OnPropertyChanged(() => this.DeviceState);
            }
        }

        // 设备类型 ( 0:正常终端 1:SIP终端 2:GB28181）
        private int _deviceType;
        /// <summary>
        /// Any int is accepted; nothing here checks it against the codes listed above.
        /// </summary>
        public int DeviceType
        {
            get { return _deviceType; }
            set
            {
                _deviceType = value;
                OnPropertyChanged(() => this.DeviceType);
            }
        }

        // 播放语音标志
        private string _voicePlayFlag;

        public string VoicePlayFlag
        {
            get { return _voicePlayFlag; }
            set
            {
                _voicePlayFlag = value;
                OnPropertyChanged(() => this.VoicePlayFlag);
            }
        }

        // 状态类型( -1.打开失败...，0.离线，1. 在线 2.对讲中...，3.对讲打开中...，4.设备不支持对讲 ）
        private int _deviceStateType;
        public int DeviceStateType
        {
            get { return _deviceStateType; }
            set
            {
                _deviceStateType = value;
                // This notification fires before DeviceState is updated, so a handler of this
                // change still reads the previous status text.
                OnPropertyChanged(() => this.DeviceStateType);

                // Reads back the value just stored. For example, setting 2 stores 2, notifies,
                // then assigns the in-call text, which raises a second notification for
                // DeviceState. Values outside -1 to 4, such as 5, fall to default and show the
                // same offline text as 0.
                switch (DeviceStateType)
                {
                    case -1: DeviceState = "打开失败，请重试"; break;
                    case 0: DeviceState = "离线"; break;
                    case 1: DeviceState = "在线"; break;
                    case 2: DeviceState = "对讲中..."; break;
                    case 3: DeviceState = "对讲打开中..."; break;
                    case 4: DeviceState = "设备不支持对讲"; break;
                    default: DeviceState = "离线"; break;
                }
            }
        }

        // 设备在线状态( 0:离线 1:在线 )
        private int _deviceOnlineState;
        /// <summary>
        /// Independent of DeviceStateType: setting either one leaves the other and the status text
        /// unchanged.
        /// </summary>
        public int DeviceOnlineState
        {
            get { return _deviceOnlineState; }
            set
            {
                _deviceOnlineState = value;
                OnPropertyChanged(() => this.DeviceOnlineState);
            }
        }
        #endregion
    }
}
