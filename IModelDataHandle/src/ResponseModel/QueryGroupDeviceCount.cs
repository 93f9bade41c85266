/*
 * Wraps a list of GroupListModel entries, each a group id and device count.
 */
using System.Collections.Generic;

namespace IModelDataHandle.ResponseModel
{
    public class QueryGroupDeviceCount 
    {
        public List<GroupListModel> groupInfoList;
    }
}
