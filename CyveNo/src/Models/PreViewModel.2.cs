/*
 * Describes a multi-view preview layout: the number of views and, for each view, the device uid
 * and name, view id, resolution, path and device-control flag.
 */
using System.Collections.Generic;
using CyveNo.Views.MultiLivePlay;

namespace CyveNo.Models
{
    public class PreViewModel
    {
        public int viewCount;
        public List<ViewModel> viewInfoList;
    }
    public class ViewModel
    {
        public string uid;
        public string deviceName;
        public int viewId;
        public ResolutionTypeEnum resolution;
        public string path;
        public bool canDeviceCtrl;//表示是否可以进行设备控制，如果playbackList里面有NVR,则需要设置这个值为true.
    }
}
