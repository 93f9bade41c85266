namespace IBusiness
{
    public interface IMainMethod
    {
        /// <summary>
        /// 获取用户信息
        /// </summary>
        void getUserInformation();

        /// <summary>
        /// 退出登录
        /// </summary>
        void loginOut();
    }
}
