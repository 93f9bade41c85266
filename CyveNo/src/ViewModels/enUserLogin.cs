namespace CyveNo.ViewModels
{
    /// <summary>
    /// 登录用户的角色类型(LoginUserModel.roleType 的取值)
    /// </summary>
    public enum enUserLogin
    {
        /// <summary>
        /// 设备管理员：时空伴随、区域入侵搜索页的设备/资产切换只对该角色开放(serviceObject == 2)
        /// </summary>
        IntoDevice = 2,
    }
}
