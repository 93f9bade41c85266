/*
 * Page of GetFaceListByAccountModel entries in FaceGroups, with page number, size, total pages and
 * count.
 */
using System.Collections.Generic;

namespace IModelDataHandle.ResponseModel
{
    public class GetFaceListByAccountList

    {
        public List<GetFaceListByAccountModel> FaceGroups;
        public int pageNo;
        public int pageSize;
        public int totalPage;
        public int totalCount;
    }
}
