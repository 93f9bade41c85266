namespace IModelDataHandle
{
    /// <summary>
    /// 接口返回的 code
    /// </summary>
    public enum NetDataCode
    {
        Success = 0,
    }
}
