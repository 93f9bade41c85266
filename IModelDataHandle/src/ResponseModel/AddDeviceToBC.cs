/*
 * Wraps a list of InsertRealBcDeviceInfoModel entries in its only field, deviceList.
 */
using System.Collections.Generic;

namespace IModelDataHandle.ResponseModel
{
    public class AddDeviceToBC
    {
        public List<InsertRealBcDeviceInfoModel> deviceList;
    }
}
