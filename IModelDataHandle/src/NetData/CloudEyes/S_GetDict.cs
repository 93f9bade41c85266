/*
 * Reply of the dictionary lookup: a list of DictItem entries. Each entry echoes its dictField and
 * dictKey beside the configured dictValue, so the wanted value can be picked from the list.
 */
using System.Collections.Generic;

namespace IModelDataHandle.NetData.CloudEyes
{
    /// <summary>
    /// 字典查询应答：按 dictField、dictKey 查询配置值
    /// </summary>
    public class S_GetDict : NetDataBase
    {
        public List<DictItem> data;

        public static string _ID = "getDict";
        public static string _URL = _proURLs + "/dict/getDict";
    }

    public class DictItem
    {
        public string dictField;
        public string dictKey;
        public string dictValue;
    }
}
