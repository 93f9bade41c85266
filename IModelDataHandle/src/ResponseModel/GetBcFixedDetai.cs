/*
 * Wraps one S_BCFixed record in its only field, bcFixed.
 */
namespace IModelDataHandle.ResponseModel
{
	public class GetBcFixedDetai
	{
		public S_BCFixed bcFixed;
	}
}
