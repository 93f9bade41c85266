/*
 * Car switch query reply whose single integer status selects between the modes described on the
 * field.
 */
namespace IModelDataHandle.NetData.CloudEyes
{
    public class S_GetCarSwitch : NetDataBase
    {
        public static string _ID = "getCarSwitch";
        public static string _URL = _aiproURLs + "/car/getCarSwitch";
        /// <summary>
        /// 0:电子围栏；1：人脸识别
        /// </summary>
        public int status;
    }
}
