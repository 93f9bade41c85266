/*
 * Page of BcFixedInfoModel rows with page size, number, total pages and count.
 */
using System.Collections.Generic;

namespace IModelDataHandle.ResponseModel
{
	public class GetBcFixedList
	{
		public int pageSize;
		public int pageNo;
		public int totalPage;
		public int totalCount;
		public List<BcFixedInfoModel> bcList;
	}
}
