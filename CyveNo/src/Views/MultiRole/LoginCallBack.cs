namespace CyveNo.Views.MultiRole
{
    /// <summary>
    /// 用户登录成功过后回调到登录页面。
    /// </summary>
    public delegate void LoginCallBack();
}
