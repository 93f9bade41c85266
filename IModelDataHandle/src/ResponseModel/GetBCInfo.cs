/*
 * Wraps one BcInfoModel record in its only field, bcInfo.
 */
namespace IModelDataHandle.ResponseModel
{
	public class GetBCInfo
	{
		public BcInfoModel bcInfo;
	}
}
