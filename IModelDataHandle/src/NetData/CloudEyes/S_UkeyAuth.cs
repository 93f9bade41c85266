namespace IModelDataHandle.NetData.CloudEyes
{
    /// <summary>
    /// GB35114 UKey 认证结果
    /// </summary>
    public class S_UkeyAuth : NetDataBase
    {
        public UkeyAuthData data;
    }

    public class UkeyAuthData
    {
        /// <summary>
        /// 安全等级
        /// </summary>
        public string securityLevel;
    }
}
