using System.Collections.Generic;
using IModelDataHandle.ResponseModel.AI;

namespace IModelDataHandle.NetData.CloudEyes.AIPackageSearch
{
    /// <summary>
    /// AI packages bound to devices: the request carries deviceCodes (comma-joined), the reply maps
    /// each device code to its packages.
    /// </summary>
    public class S_GetPackageByDeviceCode : NetDataBase
    {
        public static string _ID = "getPackageByDeviceCode";
        public static string _URL = _aiproURLs + "/package/getPackageByDeviceCode";

        public Dictionary<string, List<PackageInfo>> data;
    }
}
