/*
 * Holds one integer per ability, such as face, car number, fence and the three alarm abilities
 * documented below. NetDataDeviceAbility embeds an instance of it in its aiAblity field.
 */
namespace IModelDataHandle.ResponseModel
{
    public class AiAblityDTO
    {
        public int face;

        public int aiFaceDiscern;

        public int carNum;

        public int fence;

        public int cloudBroadcast;

        public int humanCount;

        public int timePhoto;

        public int flowStatistic;

        /// <summary>
        /// 高空抛物
        /// </summary>
        public int aiHighParabolicAlarmAbility;

        /// <summary>
        /// 电动车
        /// </summary>
        public int aiBatteryBikeAlarmAbility;

        /// <summary>
        /// 火焰识别
        /// </summary>
        public int fireAlarmAbility;

    }
}
