/*
 * Group entry in CloudRadioQueryGroupInfoList: a group name and an integer id.
 */
namespace IModelDataHandle.ResponseModel
{
    public class GroupInfoListModel
    {
        public string groupName;

        public int id;
    }
}
