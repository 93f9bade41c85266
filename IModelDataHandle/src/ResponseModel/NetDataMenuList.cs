namespace IModelDataHandle.ResponseModel
{
    /// <summary>
    /// menuType is 1 for PC, 2 for Android and 3 for iOS.
    /// </summary>
    public class NetDataMenuList
    {
        /// <summary>
        /// 菜单ID
        /// </summary>
        public string menuId;

        /// <summary>
        /// 菜单名
        /// </summary>
        public string menuName;

        /// <summary>
        /// 菜单类型 1-PC端 2-Android 3-IOS
        /// </summary>
        public int menuType;

        /// <summary>
        /// 菜单图标URL
        /// </summary>
        public string menuIcon;

        /// <summary>
        /// 打开方式 0 homePage 1 hardware H5小程序...
        /// </summary>
        public int openType;
    }
}
