/*
 * Holds role names from getSubAccountRoles as a plain List of strings in data, under the /user
 * path.
 */
using System.Collections.Generic;

namespace IModelDataHandle.NetData.CloudEyes.WorkBench
{
    public class S_GetSubAccountRoles : NetDataBase
    {
        public List<string> data;

        public S_GetSubAccountRoles()
        {

        }
        //cmd id
        public static string _ID =  "getSubAccountRoles";
        public static string _URL = _proURLs + "/user/getSubAccountRoles";

    }
}
