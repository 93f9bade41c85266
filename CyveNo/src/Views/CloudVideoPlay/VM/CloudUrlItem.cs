/*
 * Holds one cloud video URL with its file id, key fields and secret flag.
 */
namespace CyveNo.Views.CloudVideoPlay.VM
{
   public class CloudUrlItem
    {
        public string cloudUrl;

        public string fileId;
        public  string encodeKey;
        public string encodeV;
        public int isSecret;
    }
}
