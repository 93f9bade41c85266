/*
 * Reply listing AI abilities from the getAiAbilityListByPC path, as AiAbilityDto entries from the
 * ResponseModel.AI namespace.
 */
using System.Collections.Generic;
using IModelDataHandle.ResponseModel.AI;

namespace IModelDataHandle.NetData.CloudEyes
{
    public class S_GetAiAbilityListByPC : NetDataBase
    {
        public static string _ID = "getAiAbilityListByPC";
        public static string _URL = _proURLs + "/ai/ability/getAiAbilityListByPC";
        public List<AiAbilityDto> data;
    }
}
