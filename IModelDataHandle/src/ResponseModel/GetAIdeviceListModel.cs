/*
 * Device code, name and an integer status for one listed device.
 */
namespace IModelDataHandle.ResponseModel
{
    public class GetAIdeviceListModel
    {
        public string deviceCode;
        public string deviceName;
        public int status;
    }
}
