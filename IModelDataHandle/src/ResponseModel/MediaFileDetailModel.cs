/*
 * Media detail held by GetMediaInfo. It holds id, name, type, content, sound and speed settings,
 * link, a nullable duration, account, audit fields, and long create and audit times.
 */
namespace IModelDataHandle.ResponseModel
{
    public class MediaFileDetailModel 
    {
        public long mediaId;

        public double? playDuration;

        public string mediaName;

        public int mediaType;

        public string content;

        public string soundType;

        public string word_speed;

        public string mediaUrl;
        
        public string account;
        public long createTime;
        public int auditStatus;
        public string auditAccount;
        public long auditTime;
    }
}
