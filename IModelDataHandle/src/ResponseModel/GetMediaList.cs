/*
 * Page of MediaListModel entries with page size, number, total pages and count.
 */
using System.Collections.Generic;

namespace IModelDataHandle.ResponseModel
{
	public class GetMediaList
	{
		public List<MediaListModel> mediaList;
		public int pageSize;
		public int pageNo;
		public int totalPage;
		public int totalCount;
	}
}
