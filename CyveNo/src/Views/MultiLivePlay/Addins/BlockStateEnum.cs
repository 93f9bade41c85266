/*
 * Five tile states, Initial 0 to Error 4; default is Initial.
 */
namespace CyveNo.Views.MultiLivePlay.Addins
{
    /// <summary>
    /// 模块状态枚举
    /// </summary>
    public enum BlockStateEnum
    {
        Initial = 0,
        Loading = 1,
        Offline = 2,
        Playing = 3,
        Error = 4
    }
}
