/*
 * Wraps one integer group id in its only field.
 */
namespace IModelDataHandle.ResponseModel
{
    public class GroupId
    {
        public int groupId;
    }
}
