/*
 * Reply model for every alert type, grouped by tab and not filtered by the user's settings. Its
 * data holds one AlertTabInfo per entry, and the command id and endpoint are static.
 */
using IModelDataHandle.ResponseModel.AlertInfo;
using System.Collections.Generic;

namespace IModelDataHandle.NetData.CloudEyes.AlertInfo
{
    /// <summary>
    /// 所有告警类型列表（不按用户配置过滤）, 按Tab分组
    /// </summary>
    public class S_GetTabAlertTypeListForAllType : NetDataBase
    {
        public List<AlertTabInfo> data;
        public S_GetTabAlertTypeListForAllType()
        {

        }
        //cmd id
        public static string _ID = "getTabAlertTypeListForAllType";
        public static string _URL = _proURLs + "/alert/conf/getTabAlertTypeListForAllType";
    }
}
