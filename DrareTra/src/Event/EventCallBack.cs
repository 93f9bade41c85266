namespace DrareTra.Event
{
    /// <summary>
    /// 事件回调
    /// </summary>
    public delegate void EventCallBack(object pArgs);
}
