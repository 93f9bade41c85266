/*
 * Describes the reply to the face-list-by-account call: an identifier, an address built on the
 * inherited _proURLs prefix, and a list of GetFaceListByAccountModel entries.
 */
using System.Collections.Generic;
using IModelDataHandle.ResponseModel;

namespace IModelDataHandle.NetData.AlroRen
{
    public class S_GetFaceListByAccount_Pro : NetDataBase
    {
        public static string _ID = "getFaceListByAccount";
        public static string _URL = _proURLs + "/ai/getFaceListByAccount";
        public List<GetFaceListByAccountModel> data;
    }
}
