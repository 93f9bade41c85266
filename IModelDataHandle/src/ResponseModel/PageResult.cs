namespace IModelDataHandle.ResponseModel
{
    /// <summary>
    /// One page of app services; unlike the other page DTOs, it has no totalPage.
    /// </summary>
    public class PageResult
    {
        /// <summary>
        /// 页码
        /// </summary>
        public int pageNo;

        /// <summary>
        /// 页大小
        /// </summary>
        public int pageSize;

        /// <summary>
        /// 总 数量
        /// </summary>
        public int totalCount;

        /// <summary>
        /// Services on this page.
        /// </summary>
        public AppService[] list;
    }
}
