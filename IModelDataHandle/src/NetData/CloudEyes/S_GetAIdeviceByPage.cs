/*
 * Paged AI device reply under the face path, wrapped in one GetAIDataModelList data object.
 */
using IModelDataHandle.ResponseModel;

namespace IModelDataHandle.NetData.CloudEyes
{
    public class S_GetAIdeviceByPage : NetDataBase
    {
        public static string _ID = "getAIdeviceByPage";
        public static string _URL = _aiproURLs + "/face/getAIdeviceByPage";
        public GetAIDataModelList data;
    }
}
