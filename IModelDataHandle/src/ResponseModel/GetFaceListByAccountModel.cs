/*
 * Face library entry for the current account: id, user name, remark, image link and integer source
 * type.
 */
using System.ComponentModel;

namespace IModelDataHandle.ResponseModel
{
    [Description("获取当前登录账号对应的人脸库列表 模型")]
    public class GetFaceListByAccountModel
    {
        public string id;
        public string userName;
        public string remark;
        public string imageUrl;
        public int sourceType;

    }
}
