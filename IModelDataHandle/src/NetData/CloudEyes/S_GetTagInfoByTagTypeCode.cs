using System.Collections.Generic;

namespace IModelDataHandle.NetData.CloudEyes
{
    /// <summary>
    /// 按标签类型（及上级标签 tagCodeLv1/tagCodeLv2）获取标签值应答
    /// </summary>
    public class S_GetTagInfoByTagTypeCode : NetDataBase
    {
        public List<TagInfoDto> data;

        //cmd id
        public static string _ID = "getTagInfoByTagTypeCode";
        public static string _URL = _proURLs + "/deviceTag/getTagInfoByTagTypeCode";
    }

    /// <summary>
    /// 标签值
    /// </summary>
    public class TagInfoDto
    {
        public string tagValueCode;
        /// <summary>
        /// 标签中文名
        /// </summary>
        public string tagNameCn;
    }
}
