/*
 * Wraps one media URL string in its only field, mediaUrl.
 */
namespace IModelDataHandle.ResponseModel
{
	public class GetMediaUrl
	{
		public string mediaUrl;
	}
}
