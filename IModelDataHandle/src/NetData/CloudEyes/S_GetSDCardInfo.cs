/*
 * SD card info reply keyed by its full type name, with the card details in SDCardInfoResp.
 */
namespace IModelDataHandle.NetData.CloudEyes
{
    public class S_GetSDCardInfo : NetDataBase
    {
        public static string _ID = typeof(S_GetSDCardInfo).ToString();
        public static string _URL = _proURLs + "/equipment/sdk/getSdCardInfo";
        public SDCardInfoResp data;
    }

    /// <summary>
    /// Sizes are strings while storageAbility and cardStatus are ints, so free-space arithmetic
    /// needs parsing first.
    /// </summary>
    public class SDCardInfoResp
    {
        public int storageAbility;
        public string totalSize;
        public string freeSize;
        public int cardStatus;
    }
}
