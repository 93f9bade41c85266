/*
 * Log entry with action, app, user, phone, version and time, all as strings.
 */
namespace IModelDataHandle.ResponseModel
{
	public class GetInfoLog
	{
		public string action;
		public string appId;
		public string createTime;
		public string id;
		public string phone;
		public string userId;
		public string version;
	}
}
