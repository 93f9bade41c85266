/*
 * Result codes, each labelled with a Desc attribute; four reuse HTTP status numbers, while timeout
 * and network failure take negative values outside that range.
 */
namespace DrareTra.Utilities
{
    public enum ResultCodeEnum : int
    {
        [Desc("超时")]
        TimeOut = -1,
        [Desc("成功")]
        Success = 200,
        [Desc("失败")]
        Fail = 400,
        [Desc("发生错误")]
        Error = 500,
        [Desc("认证错误")]
        AuthError = 401,
        [Desc("网络异常")]
        NetError = -9998
    }
}
