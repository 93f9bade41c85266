/*
 * Page of GetFaceControlListModel entries in FacesControls, plus page size, number, total pages
 * and count.
 */
using System.Collections.Generic;

namespace IModelDataHandle.ResponseModel
{
    public class GetFaceControlList
    {
        public List<GetFaceControlListModel> FacesControls;
        public int pageSize;
        public int pageNo;
        public int totalPage;
        public int totalCount;
    }
}
