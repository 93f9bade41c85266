/*
 * Holds integer event IDs; network notifications use the range 10000 to 49999.
 */
namespace IModelDataHandle
{
    public class EventInt
    {
        #region 网络通知   [10000-50000)
        /// <summary>
        /// 网络返回值
        /// </summary>
        public const int NotifyGetUserInformation = 10000;

        #endregion
    }
}
