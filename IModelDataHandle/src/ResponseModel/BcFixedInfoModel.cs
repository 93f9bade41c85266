/*
 * Row of GetBcFixedList.bcList. It holds a task id, phone, name and status, a nullable duration
 * and device count, string times, and long startDate, endDate and currentTime.
 */
namespace IModelDataHandle.ResponseModel
{
    public class BcFixedInfoModel
    {
        public long taskId;

        public string phone;

        public string createTime;

        public string bcTime;

        public double? playDuration;

        public int status;

        public string bcName;

        public int? deviceNum;

        public long startDate;

        public long endDate;

        public long currentTime;
    }
}
