/*
 * Holds one node of an organization tree as public fields: identity, parent link, path, region,
 * paging and selection state. Child nodes are held in a string-keyed dictionary and devices in a
 * list, so a whole subtree can be built from these objects. It has no behavior of its own.
 */
using System.Collections.Generic;

namespace CyveNo.Device
{
    public class OrganizationDeviceItem
    {
        public string id;
        /// <summary>
        /// The id of the parent node; it links this node to the node that holds it in
        /// organizationDeviceModelListDict.
        /// </summary>
        public string parentId;
        public string name;
        public string treeType;
        public int treeNodeType;
        public int treeNodeLevel;
        public bool hasChildren;
        public int haveDevice;
        /// <summary>
        /// Tracks whether the node has been expanded; it is separate from hasChildren, which only
        /// says whether children exist.
        /// </summary>
        public bool hasExpand;
        // 节点下直接绑定的设备数
        public object onlineDeviceCount;
        // 节点下直接绑定以及子节点绑定的设备总数
        public object deviceCount;
        public string TopIdPath;
        public string TopIdPathName;
        /// <summary>
        /// 区域code
        /// </summary>
        public string regionCode;
        public string realRegionCode;
        //目录方案;原始";级联:SuperiorPlatform";IPC一键接入:IpcBackgroundAddSites
        public string regionType;
        public bool IsChecked;
        /// <summary>
        /// 此字段对应后端接口参数pageNo
        /// </summary>
        public int PageIndex;
        /// <summary>
        /// A flag for the caller to mark the node's contents for reloading; nothing here reads it.
        /// </summary>
        public bool NeedRefresh;
        /// <summary>
        /// 标识一次分享的请求标识
        /// </summary>
        public string reqId;
        //顶级父节点
        public string tagName;
        public string rootName;
        //ai识别的分类ID
        public string categoryId;

        public bool isSearchNode;

        /// <summary>
        /// ai能力类型，功能类型 1移动侦测；2入侵侦测；4越界侦测；8离岗侦测；16聚集侦测；32遗留侦测；64分类统计；128语音识别；256告警语音；512佩戴口罩；1024智能陪护；2048危险区域。组合值为10
        /// </summary>
        public int aiAbilityType;

        /// <summary>
        /// 多人共享，搜索节点，加载更多
        /// </summary>
        public bool IsShowLoadMore;
        /// <summary>
        /// 多人共享，搜索节点，加载更多所在记录的页码
        /// </summary>
        public int LastPageIndex = 1;

        /// <summary>
        /// 层级
        /// </summary>
        public int level = -1;
        /// <summary>
        /// Child nodes keyed by string; the dictionary holds at most one child per key, and it
        /// starts empty rather than null.
        /// </summary>
        public Dictionary<string, OrganizationDeviceItem> organizationDeviceModelListDict = new Dictionary<string, OrganizationDeviceItem>();
        /// <summary>
        /// Devices attached to this node; it starts as an empty list, so callers can add to it
        /// without a null check.
        /// </summary>
        public List<DeviceItem> deviceModelList = new List<DeviceItem>();
    }
}
