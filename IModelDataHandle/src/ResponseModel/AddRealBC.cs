/*
 * Server IP and port, nullable task id, policy id and a list of AddRealBcDeviceInfoModel devices.
 */
using System.Collections.Generic;

namespace IModelDataHandle.ResponseModel
{
	public class AddRealBC
	{
		public string serverIp;
		public int serverPort;
		public int? taskId;
		public string policyId;
		public List<AddRealBcDeviceInfoModel> deviceList;
	}
}
