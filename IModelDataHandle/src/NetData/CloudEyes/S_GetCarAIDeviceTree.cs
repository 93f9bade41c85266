/*
 * Region tree reply for car AI devices. It reuses the getRegions address of S_GetAIRegions but
 * reads its entries as CusRegionDto.
 */
using System.Collections.Generic;
using IModelDataHandle.ResponseModel;

namespace IModelDataHandle.NetData.CloudEyes
{
    public class S_GetCarAIDeviceTree : NetDataBase
    {
        public static string _ID = "getCarAIReginWithGroupList";
        public static string _URL = _aiproURLs + "/tree/AIRegion/getRegions";
        public List<CusRegionDto> data;
    }
}
