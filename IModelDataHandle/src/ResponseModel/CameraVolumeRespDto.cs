/*
 * Two integers: a volume size and a volume control value.
 */
namespace IModelDataHandle.ResponseModel
{
	public class CameraVolumeRespDto
	{
		public int volumeSize;
		public int volumeControl;
	}
}
