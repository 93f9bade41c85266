/*
 * Message kinds with explicit codes; member order does not follow value order, and codes 8, 9, 21
 * and 22 have no member.
 */
namespace CyveNo.Models.DataModel.MsgCenter.MsgMove
{
    public enum MsgType
    {
        deviceOffline = 1,
        /// <summary>
        /// Online is 10, not 2, beside offline 1.
        /// </summary>
        deviceOnline = 10,

        pictureMove = 2,

        manMove = 11,

        pictureError = 3,

        goodTime = 4,

        //报警设防
        invasion = 5,
        //统计
        statistics = 12,
        hat = 13,
        smoke = 14,
        mask = 15,
        phone = 16,
        fire = 17,
        face = 7,//人脸识别
        car = 6,//车牌识别
        eyeFace = 18,
        eyeCar = 19,
        eyeInvasion = 20,
        waterMonitorInvasion=23,
        stayAlert= 24,// 自动引导线-人员停留越线报警
        waterLevelAlarms=25,// 水位警戒报警
    }
}
