/*
 * Paged car device reply whose path is getCarDeviceList, with the page held in one
 * aiDevicePageRespDto.
 */
using IModelDataHandle.ResponseModel;

namespace IModelDataHandle.NetData.CloudEyes
{
    public class S_GetAICardeviceByPage : NetDataBase
    {
        public static string _ID = "getAICardeviceByPage";
        public static string _URL = _aiproURLs + "/car/getCarDeviceList";
        public aiDevicePageRespDto data;
    }
}
