/*
 * Device entry of AddRealBC: device code, nullable status and occupy values, and version string.
 */
namespace IModelDataHandle.ResponseModel
{
    public class AddRealBcDeviceInfoModel
    {
        public string deviceCode;
        public int? status;
        public int? occupyStatus;
        public string deviceVersion;
    }
}
