namespace IBusiness
{
    public interface ILoginMethod
    {
        /// <summary>
        /// 检查能否自动登录
        /// </summary>
        bool checkAutoLoginIn();

        /// <summary>
        /// 登录
        /// </summary>
        void loginIn(string paras);

        /// <summary>
        /// 检查登录用户是否已注册
        /// </summary>
        bool checkLoginUserRegister();

        /// <summary>
        /// 获取登录Url
        /// </summary>
        void getLoginUrl();
    }
}
