/*
 * Device entry of AddDeviceToBC: code, nullable send and occupy status, and version.
 */
namespace IModelDataHandle.ResponseModel
{
    public class InsertRealBcDeviceInfoModel
    {
        public string deviceCode;
        public int? sendStatus;
        public int? occupyStatus;
        public string deviceVersion;
    }
}
