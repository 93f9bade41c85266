/*
 * Carries one message-center record: numbering, time, type name, device, linked IoT device,
 * content, play address, detail flags and images. Ids, types and result text are public fields.
 * The flags and images are properties whose setters call OnPropertyChanged, while Index, DateTime,
 * MsgTypeName, DeviceName and DeviceCode store silently. MsgTypeLink pairs a big and a small type
 * number.
 */
using System;
using CyveNo.Event;
using CyveNo.ViewModels;
using DrareTra.Event;
using System.Windows;

namespace CyveNo.Models.DataModel.MsgCenter.MsgMove
{
    /// <summary>
    /// 消息数据
    /// </summary>
    public class MsgMoveModel : ViewModelBase
    {
        private bool _IsMsgBar; //是否显示消息bar
        private string _Index; //编号
        private string _DateTime; //告警时间
        private string _MsgTypeName; //消息类型
        private string _DeviceName; //设备名称
        private string _DeviceCode; //设备码
        private System.Windows.Media.ImageSource _msgImage; //消息图标
        private System.Windows.Media.ImageSource _bgImageUrl; //消息背景
        /// <summary>
        /// Both detail flags start true, so a new message counts as having details and being
        /// enabled until a caller clears them.
        /// </summary>
        private bool _hasDetial = true;
        private bool _isDetailEnable = true;
        private bool _isEmphasize = false; //强调

        /// <summary>
        /// Shared storage for MsgType, so writing either the field or the property changes the same
        /// value.
        /// </summary>
        public int msgType = -1; //默认为-1

        /// <summary>
        /// 消息类型(即 msgType)
        /// </summary>
        public int MsgType
        {
            get { return msgType; }
            set { msgType = value; }
        }

        /// <summary>
        /// 关联的物联设备编号
        /// </summary>
        public string IotDeviceCode;

        /// <summary>
        /// 关联的物联设备名称
        /// </summary>
        public string IotDeviceName;

        /// <summary>
        /// 物联设备图标
        /// </summary>
        public System.Windows.Media.ImageSource IconImageUrl;

        /// <summary>
        /// 告警内容
        /// </summary>
        public string Content;

        /// <summary>
        /// 告警视频地址
        /// </summary>
        public string PlayUrl;

        /// <summary>
        /// 是否以视频窗口打开
        /// </summary>
        public bool IsVideoWindow;

        /// <summary>
        /// 设备在目录树中的位置
        /// </summary>
        public string DeviceTreeLocation;

        /// <summary>
        /// 系统消息大类、小类
        /// </summary>
        public int? sysBigType;
        /// <summary>
        /// Nullable like sysBigType, so either can be absent on its own; null is distinct from 0.
        /// </summary>
        public int? sysSmallType;

        /// <summary>
        /// 以图搜图的图片ID
        /// </summary>
        public string searchImageId;

        /// <summary>
        /// 处理结果说明
        /// </summary>
        public string ResultMsg;

        /// <summary>
        /// 序号
        /// </summary>
        public string Index
        {
            get { return _Index; }
            set { _Index = value; }
        }

        /// <summary>
        /// 告警时间
        /// </summary>
        public string DateTime
        {
            // Inside this class the name DateTime resolves to this string property, so the
            // System.DateTime type must be written fully qualified here.
            get { return _DateTime; }
            set { _DateTime = value; }
        }
        /// <summary>
        /// 消息类型
        /// </summary>
        public string MsgTypeName
        {
            get { return _MsgTypeName; }
            set { _MsgTypeName = value; }
        }
        /// <summary>
        /// 设备名称
        /// </summary>
        public string DeviceName
        {
            get { return _DeviceName; }
            set { _DeviceName = value; }
        }
        /// <summary>
        /// 设备码
        /// </summary>
        public string DeviceCode
        {
            get { return _DeviceCode; }
            set { _DeviceCode = value; }
        }

        /// <summary>
        /// 是否能添加修改,一期 消息中心没有 给人脸库管理使用 
        /// </summary>
        public bool IsDetailEnable
        {
            get => _isDetailEnable;
            set
            {
                _isDetailEnable = value;
                OnPropertyChanged(() => this.IsDetailEnable);
            }
        }
        /// <summary>
        /// 是否有告警详情
        /// </summary>
        public bool HasDetial
        {
            get => _hasDetial;
            set
            {
                _hasDetial = value;
                OnPropertyChanged(() => this.HasDetial);
            }
        }

        /// <summary>
        /// Fields such as msgId and featureId are not properties, so WPF bindings cannot read them
        /// and assigning them raises no notification.
        /// </summary>
        public string msgId;

        public string featureId;
        /// <summary>
        /// 警情要求
        /// </summary>
        public string msgReqNo;
        /// <summary>
        /// 1、警情编号 2、设备UDI 3、文件编号
        /// </summary>
        public int? alertSource;

        /// <summary>
        /// createTime is separate from the DateTime property; nothing in this class copies one into
        /// the other.
        /// </summary>
        public string createTime;

        public bool IsMsgBar
        {
            get => _IsMsgBar;
            set
            {
                _IsMsgBar = value;
                OnPropertyChanged(() => this.IsMsgBar);
            }
        }

        public System.Windows.Media.ImageSource MsgImage
        {
            get => _msgImage;
            set
            {
                _msgImage = value;
                OnPropertyChanged(() => this.MsgImage);
            }
        }

        public System.Windows.Media.ImageSource BgImageUrl
        {
            get => _bgImageUrl;
            set
            {
                _bgImageUrl = value;
                OnPropertyChanged(() => this.BgImageUrl);
            }
        }

        /// <summary>
        /// 是否强调
        /// </summary>
        public bool IsEmphasize
        {
            get => _isEmphasize;
            set
            {
                _isEmphasize = value;
                OnPropertyChanged(() => this.IsEmphasize);
            }
        }
    }

    /// <summary>
    /// Plain pair of message type numbers with no base class and no change notification; both
    /// default to 0.
    /// </summary>
    public class MsgTypeLink
    {
        public int bigType;
        public int smallType;
    }
}
