namespace DrareTra
{
    public class ResponseModel
    {
        /// <summary>
        /// 调用方式
        /// 200 成功
        /// 0 成功
        /// 500 ： 系统内部错误
        /// 599 ： 参数校验错误
        /// 601：ri验证错误
        /// -3 -2 -7：ri验证错误
        /// 699 ： 校验错误
        /// 798：文件不存在
        /// 799 ： 本地服务器错误
        /// 800 ： 没有权限
        /// </summary>
        public int code;

        /// <summary>
        /// Codes 601 and -3, -2, -7 report ri validation errors, per the code table above.
        /// </summary>
        public string ri;

        public string msg;

        public long requestTime;
        /// <summary>
        /// 调用方式
        /// 200 成功
        /// 0 成功
        /// 500 ： 系统内部错误
        /// 599 ： 参数校验错误
        /// 601：ri验证错误
        /// -3 -2 -7：ri验证错误
        /// 699 ： 校验错误
        /// 798：文件不存在
        /// 799 ： 本地服务器错误
        /// 800 ： 没有权限
        /// </summary>
        public int statusCode;

        /// <summary>
        /// code and statusCode use the same value table.
        /// </summary>
        public long requestTimeOut;
    }
}
