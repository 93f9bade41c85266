/*
 * Region entry: long Id and pid, level, name, region type and havDevice.
 */
namespace IModelDataHandle.ResponseModel
{
    public class CusRegionDto
    {
        public long Id;
        public int level;
        public string name;
        public long pid;
        public int regionType;
        public int havDevice;
    }
}
