/*
 * Notice interval entry for one big alert type, listed in AlertUserConfAttrDto.noticeIntervalList
 * with the type's name and description.
 */
namespace IModelDataHandle.ResponseModel
{
    public class NoticeIntervaDto
    {
        public int bigAlertType;

        public int noticeInterval;
        public string bigAlertTypeDesc;
        public string bigAlertTypeName;
    }
}
