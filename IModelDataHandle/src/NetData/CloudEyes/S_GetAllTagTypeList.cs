using System.Collections.Generic;

namespace IModelDataHandle.NetData.CloudEyes
{
    /// <summary>
    /// 获取全部标签类型应答（设备筛选的分类菜单）
    /// </summary>
    public class S_GetAllTagTypeList : NetDataBase
    {
        public List<TagTypeDto> data;

        //cmd id
        public static string _ID = "getAllTagTypeList";
        public static string _URL = _proURLs + "/deviceTag/getAllTagTypeList";
    }

    /// <summary>
    /// 标签类型
    /// </summary>
    public class TagTypeDto
    {
        public string tagTypeCode;
        /// <summary>
        /// 标签类型名称
        /// </summary>
        public string tagType;
        /// <summary>
        /// 标签层级
        /// </summary>
        public int tagLevel;
    }
}
