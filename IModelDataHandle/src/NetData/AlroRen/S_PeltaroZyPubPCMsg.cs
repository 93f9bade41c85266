/*
 * Message collection call addressed at a fixed absolute address instead of one built on a base
 * prefix.
 */
using IModelDataHandle.ResponseModel;

namespace IModelDataHandle.NetData.AlroRen
{
    public class S_PeltaroZyPubPCMsg : NetDataBase
    {
        public static string _ID = "peltaroZyProPCMsg";
        public static string _URL = "https://collector.example/collect/custom/v1.0/peltaroZyProPCMsg";
    }
}
