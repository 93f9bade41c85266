using IModelDataHandle.NetData;
using System.Collections.Generic;

namespace IModelDataHandle.ResponseModel.AI
{
    /// <summary>
    /// 设备详情
    /// </summary>
    public class DeviceDetailDto
    {
        /// <summary>
        /// 设备名称
        /// </summary>
        public string deviceName;

        /// <summary>
        /// 设备编码
        /// </summary>
        public string deviceCode;

        /// <summary>
        /// 在线状态：-1离线，1在线
        /// </summary>
        public int onlineStatus;

        /// <summary>
        /// 云录状态
        /// </summary>
        public bool cloudStatus;

        /// <summary>
        /// AI开关：0未开启，1已开启
        /// </summary>
        public int aiSwitchStatus;

        /// <summary>
        /// AI套餐绑定状态：0未绑定，1已绑定
        /// </summary>
        public int aiPackageBindStatus;

        /// <summary>
        /// 分组/区域path
        /// </summary>
        public List<NetDataGroupInfo> fullNameList;
    }

    /// <summary>
    /// 设备详情
    /// </summary>
    public class DeviceBaseDto
    {
        /// <summary>
        /// 设备名称
        /// </summary>
        public string deviceName;

        /// <summary>
        /// 设备编码
        /// </summary>
        public string deviceCode;
    }

    /// <summary>
    /// 分页查询数据
    /// </summary>
    public class PageDto
    {
        /// <summary>
        /// 列表数据
        /// </summary>
        public List<DeviceBaseDto> list;

        /// <summary>
        /// 分页
        /// </summary>
        public int pageNo;

        /// <summary>
        /// 每页数量
        /// </summary>
        public int pageSize;

        /// <summary>
        /// 数据总数
        /// </summary>
        public int totalCount;

        /// <summary>
        /// 页数
        /// </summary>
        public int totalPage;
    }
}
