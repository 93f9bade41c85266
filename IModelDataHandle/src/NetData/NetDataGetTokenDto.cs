/*
 * Holds the access token fields and reset-password flag from a token reply.
 */
namespace IModelDataHandle.NetData
{
    /// <summary>
    /// 获取登录token模型
    /// </summary>
    public class NetDataGetTokenDto
    {
        public string accessToken;
        public string accesstoken;
        public string isNeedResetPW;
    }
}
