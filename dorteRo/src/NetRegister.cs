/*
 * Sets up networking before the first upload: registers the base response type, maps the upload ID
 * to S_UploadFile, and fills NetConfig values, including the key getUserInfo uses for decryption.
 */
using IModelDataHandle;
using IModelDataHandle.NetData.CloudEyes;
using IModelDataHandle.NetData.Common;
using DrareTra.Event;
using DrareTra.Net;

namespace dorteRo
{
    /// <summary>
    /// 协议注册
    /// </summary>
    class NetRegister
    {
        public static void Init()
        {
            HttpMgr.SetBaseType(typeof(NetDataBase));

            HttpMgr.BindDataType(S_UploadFile._ID, typeof(S_UploadFile));

            NetConfig.productId = "YOUR_PRODUCT_ID";
            NetConfig.publicKey = "YOUR_PUBLIC_KEY";
            NetConfig.phone = "YOUR_PHONE_KEY";
        }
    }
}
