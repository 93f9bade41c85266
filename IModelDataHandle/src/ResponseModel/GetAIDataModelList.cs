/*
 * One page of GetAIdeviceListModel devices with page number, size, total pages and total count.
 */
using System.Collections.Generic;

namespace IModelDataHandle.ResponseModel
{
    public class GetAIDataModelList
    {
        public List<GetAIdeviceListModel> devices;
        public int pageNo;
        public int pageSize;
        public int totalPage;
        public int totalCount;
    }
}
