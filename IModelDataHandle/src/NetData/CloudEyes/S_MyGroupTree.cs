/*
 * Holds the groupList reply as NetDataMyGroupListModel items in data; data is a List, and any
 * nesting would live inside those items.
 */
using System;
using System.Collections.Generic;

namespace IModelDataHandle.NetData.CloudEyes
{
    public class S_MyGroupTree : NetDataBase
    {
        public S_MyGroupTree()
        {

        }
        //cmd id
        public static String _ID = "groupList";
        //电信云眼的任务处理请求url
        public static String _URL = _proURLs + "/group/groupList";
        public List<NetDataMyGroupListModel> data;
    }
}
