/*
 * Declares GetBcFixedDetailModel, an empty class with no fields or methods.
 */
namespace IModelDataHandle.ResponseModel
{
    public class GetBcFixedDetailModel
    {
    }
}
