/*
 * Page of BcInfoModel rows with page size, number, total pages and count.
 */
using System.Collections.Generic;

namespace IModelDataHandle.ResponseModel
{
	public class GetBcList
	{
		public int pageSize;
		public int pageNo;
		public int totalPage;
		public int totalCount;
		public List<BcInfoModel> bcList;
	}
}
