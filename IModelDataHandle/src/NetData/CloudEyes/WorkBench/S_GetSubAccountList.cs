/*
 * Holds the sub-accounts from getSubAccountList: data is a List of SubAccountInfo, each with an
 * account, a display name and a role name, all as strings.
 */
using System.Collections.Generic;

namespace IModelDataHandle.NetData.CloudEyes.WorkBench
{
    public class S_GetSubAccountList : NetDataBase
    {
        public List<SubAccountInfo> data;

        public S_GetSubAccountList()
        {

        }
        //cmd id
        public static string _ID =  "getSubAccountList";
        public static string _URL = _proURLs + "/user/getSubAccountList";

    }

    public class SubAccountInfo
    {
        public string subAccount;
        public string name;
        public string roleName;
    }

}
