/*
 * Upload request parts: authorization, request URL and date, integer exprise, and container and
 * object ids.
 */
namespace IModelDataHandle.ResponseModel
{
	public class UploadUrlBo
	{
		public string authorization;
		public string requestURL;
		public int exprise;
		public string containerId;
		public string objectId;
		public string requestDate;
	}
}
