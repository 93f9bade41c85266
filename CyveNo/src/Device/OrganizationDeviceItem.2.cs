using System.Collections.Generic;

namespace CyveNo.Device
{
    /// <summary>
    /// 区域树节点
    /// </summary>
    public class OrganizationDeviceItem
    {
        /// <summary>
        /// 区域Id
        /// </summary>
        public string id;
        /// <summary>
        /// 父节点区域id
        /// </summary>
        public string parentId;
        /// <summary>
        /// 区域名称
        /// </summary>
        public string name;
        /// <summary>
        /// 节点种类
        /// </summary>
        public string treeType;
        /// <summary>
        /// 树节点类型
        /// 1-盒子节点
        /// 2-区域节点
        /// 3-设备节点
        /// </summary>
        public int treeNodeType;
        /// <summary>
        /// 区域节点等级
        /// </summary>
        public int treeNodeLevel;
        /// <summary>
        /// 是否有子节点
        /// </summary>
        public bool hasChildren;
        /// <summary>
        /// 是否有设备
        /// </summary>
        public int haveDevice;
        /// <summary>
        /// 区域是否展开，默认false
        /// </summary>
        public bool hasExpand;
        /// <summary>
        /// 在线设备数量
        /// </summary>
        public object onlineDeviceCount;
        /// <summary>
        /// 设备总数量
        /// </summary>
        public object deviceCount;
        /// <summary>
        /// 区域下级设备信息
        /// </summary>
        public List<DeviceItem> deviceModelList;
        /// <summary>
        /// 所有父节点
        /// </summary>
        public string TopIdPath;
        /// <summary>
        /// 带父节点的路径名称
        /// </summary>
        public string TopIdPathName;
        /// <summary>
        /// 树结构区域编码
        /// </summary>
        public string regionCode;
        /// <summary>
        /// 区域真实编码
        /// </summary>
        public string realRegionCode;
        /// <summary>
        /// 区域类型
        /// </summary>
        public string regionType;
        /// <summary>
        /// 是否有子节点选中
        /// </summary>
        public bool IsChecked;
        /// <summary>
        /// 是否搜索节点
        /// </summary>
        public bool isSearchNode;
        /// <summary>
        /// AI分析状态
        /// </summary>
        public int aiAbilityType;
        /// <summary>
        /// 区域子设备字典
        /// </summary>
        public Dictionary<string, OrganizationDeviceItem> organizationDeviceModelListDict = new Dictionary<string, OrganizationDeviceItem>();
        /// <summary>
        /// 是否显示加载更多
        /// </summary>
        public bool IsShowLoadMore;
        /// <summary>
        /// 页索引
        /// </summary>
        public int PageIndex;
        /// <summary>
        /// 上一次分页索引
        /// </summary>
        public int LastPageIndex = 1;
        /// <summary>
        /// 是否需要刷新
        /// </summary>
        public bool NeedRefresh;
    }
}
