/*
 * Wraps a list of GroupInfoListModel entries, each a group name and id.
 */
using System.Collections.Generic;

namespace IModelDataHandle.ResponseModel
{
    public class CloudRadioQueryGroupInfoList 
    {
        public List<GroupInfoListModel> groupInfoList;
    }
}
