using System;
using System.Windows.Threading;
using CyveNo.Sdk;
using CyveNo.Views;
using CyveNo.Views.CloudRadio.VM;

namespace CyveNo.Net
{
    /// <summary>
    /// Fields appear in layout order; reordering or retyping any of them changes the layout seen by
    /// native code.
    /// </summary>
    public struct tagDevItem
    {
        //设备类型 1 摄像机 2 广播
        int type;
        //鱼眼/普通摄像机
        int subtype;
        //设备状态      1 开始 0 停止 -1 失败 2正在启动
        public int status;
        /// <summary>
        /// Meaning depends on subtype: only when subtype is 1 is this a fisheye kind.
        /// </summary>
        int refOut; //当  subtype=1时，是鱼眼类型   0安全帽\1软件定制\2是费鱼眼
        int getimg;	//获取图片
        int haveptz;//是否有云台
        int pos;//位置
        int stream_count;//码流个数
        int stream_id;//码流ID

        int camera_id;//摄像头ID
        //设备组  id
        IntPtr groupid;
        //设备id  (流id + camera id)
        IntPtr deviceid;

        //许可证
        public IntPtr license;
        //设备名称
        IntPtr devicename;
        //设备图标路径
        IntPtr deviceimgpath;

    }

}
