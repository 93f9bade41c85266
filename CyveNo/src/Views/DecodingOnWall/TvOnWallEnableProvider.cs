using System.Threading.Tasks;

namespace CyveNo.Views.DecodingOnWall
{
    /// <summary>
    /// Whether the TV-wall (上墙) service is open for the account: it is once the account has
    /// ordered wall channels.
    /// </summary>
    public static class TvOnWallEnableProvider
    {
        public static async Task<bool> IsEnableAsync()
        {
            var orderNum = await TvManagerRemoteService.Instance.GetOrderNum();
            return orderNum != null && orderNum.orderTotalCount > 0;
        }
    }
}
