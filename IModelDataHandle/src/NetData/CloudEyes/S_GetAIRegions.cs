using System.Collections.Generic;

namespace IModelDataHandle.NetData.CloudEyes
{
    /// <summary>
    /// Flat list of AI regions; the tree is rebuilt from pid and level.
    /// </summary>
    public class S_GetAIRegions : NetDataBase
    {
        public static string _ID = "getAIRegions";
        public static string _URL = _aiproURLs+"/tree/AIRegion/getRegions";
        public List<NetDataAIRegionModel> data;
    }
    public class NetDataAIRegionModel
    {
        /// <summary>
        /// 区域唯一ID
        /// </summary>
        public string id;
        /// <summary>
        /// 区域名称
        /// </summary>
        public string name;
        
        /// <summary>
        /// 区域层级
        /// </summary>
        public int level;

        /// <summary>
        /// 上级区域ID
        /// </summary>
        public string pid;
        /// <summary>
        /// 区域类型 1 账号 2 单设备 3 设备组 
        /// </summary>
        public int regionType;
        
        /// <summary>
        /// 是否有设备   0 没有 1 有 
        /// </summary>
        public int havDevice;
        
        /// <summary>
        /// 是否有子集   0 没有 1 有 
        /// </summary>
        public int hasChild;
    }
}
