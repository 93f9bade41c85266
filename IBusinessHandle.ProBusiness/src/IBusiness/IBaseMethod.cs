/*
 * Declares one method that registers reply models with their event ids.
 */
namespace IBusiness
{
    public interface IBaseMethod
    {
        /// <summary>
        /// 注册网络数据模型(事件id与返回类型)
        /// </summary>
        void initRegisterNetModel();
    }
}
