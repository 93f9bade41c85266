using System.Collections.Generic;
using CyveNo.Views.MultiLivePlay;

namespace CyveNo.Models
{
    /// <summary>
    /// Plain field data for a preview layout. Nothing keeps viewCount in step with viewInfoList.
    /// </summary>
    public class PreViewModel
    {
        /// <summary>
        /// 预览个数
        /// </summary>
        public int viewCount;

        /// <summary>
        /// 预览信息列表
        /// </summary>
        public List<ViewModel> viewInfoList;
    }

    /// <summary>
    /// 视图模型
    /// </summary>
    public class ViewModel
    {
        /// <summary>
        /// 设备ID
        /// </summary>
        public string uid;

        /// <summary>
        /// 设备名称
        /// </summary>
        public string deviceName;

        /// <summary>
        /// 视图数ID
        /// </summary>
        public int viewId;

        /// <summary>
        /// 预览方式(新增标清，高清) <2020-05-29>
        /// </summary>
        public ResolutionTypeEnum resolution;

        /// <summary>
        /// 存储路径
        /// </summary>
        public string path;

        /// <summary>
        /// 是否具有控制权限
        /// </summary>
        public bool canDeviceCtrl;
    }

    public partial class CameraItemModel
    {
    }
}
