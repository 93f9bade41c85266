/*
 * Page of DeviceModel devices for one integer group id, with paging totals and the
 * radioDeviceCount and radioUseDeviceCount values.
 */
using System.Collections.Generic;

namespace IModelDataHandle.ResponseModel
{
	public class GetGroupDeviceInfo
	{
		public List<DeviceModel> deviceList;
		public int groupId;
		public int pageSize;
		public int pageNo;
		public int totalPage;
		public int totalCount;
		public int radioDeviceCount;
		public int radioUseDeviceCount;
	}
}
