/*
 * Describes one tree node for message push switch settings. Name, UID and the configuration button
 * state are notifying properties. Tree level, parent id, tree type and region codes are public
 * fields that store without notification.
 */
using System.Windows;
using CyveNo.Event;
using CyveNo.ViewModels;

namespace CyveNo.Models.DataModel.Setting
{
    public class MsgPushSwitchSettingModel : ViewModelBase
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

        private string _recognitionText;
        /// <summary>
        /// Tree position values are plain public fields, so WPF bindings cannot read them; they
        /// default to 0 and null.
        /// </summary>
        public int TreeNodeLevel;
        public string parentId;
        /// <summary>
        /// 树类型
        /// </summary>
        public string treeType;
        /// <summary>
        /// 区域编码；天翼云播(treeType 6)节点用 realRegionCode
        /// </summary>
        public string regionCode;
        public string realRegionCode;
        /// <summary>
        /// 配置按钮是否可用
        /// </summary>
        private bool _configBtnEnable = true;
        /// <summary>
        /// Starts true, so the configuration button is enabled until a caller turns it off.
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
