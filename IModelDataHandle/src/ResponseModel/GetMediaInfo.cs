/*
 * Wraps one MediaFileDetailModel in its only field, broadcastMedia.
 */
namespace IModelDataHandle.ResponseModel
{
	public class GetMediaInfo
	{
		public MediaFileDetailModel broadcastMedia;
	}
}
