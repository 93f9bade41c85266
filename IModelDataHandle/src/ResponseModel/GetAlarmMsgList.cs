/*
 * One page of NetDataFaceAIAlarmMessageDto alarms plus page size, number, total pages and total
 * count.
 */
using System.Collections.Generic;

namespace IModelDataHandle.ResponseModel
{
    public class GetAlarmMsgList
    {
        public List<NetDataFaceAIAlarmMessageDto> Alarms;
        public int pageSize;
        public int pageNo;
        public int totalPage;
        public int totalCount;
    }
}
