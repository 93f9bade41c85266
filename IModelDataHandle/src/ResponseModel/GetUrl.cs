/*
 * Wraps one UploadUrlBo, holding the upload request details, in uploadUrlBo.
 */
namespace IModelDataHandle.ResponseModel
{
	public class GetUrl
	{
		public UploadUrlBo uploadUrlBo;
	}
}
