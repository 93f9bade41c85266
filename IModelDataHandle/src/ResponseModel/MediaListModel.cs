/*
 * Row of GetMediaList.mediaList: id, name, type, audit status, nullable duration and file size,
 * account and long creation time.
 */
namespace IModelDataHandle.ResponseModel
{
    public class MediaListModel 
    {
        public long mediaId;

        public string mediaName;

        public int mediaType;

        public int auditStatus;

        public double? playDuration;

        public double? fileSize;

        public string account;

        public long createTime;
    }
}
