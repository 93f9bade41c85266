/*
 * Cascade code with its region name, nullable used and total device counts, package name, open
 * time and nullable package type.
 */
namespace IModelDataHandle.ResponseModel
{
    public class CascadeCodeInfo
    {
        /// <summary>
        /// 级联编码
        /// </summary>
        public string cascadeCode;

        public string regionName;

        public int? useDeviceCount;

        public int? deviceCount;

        public string packageName;

        public string openTime;

        public int? packageType;
    }
}
