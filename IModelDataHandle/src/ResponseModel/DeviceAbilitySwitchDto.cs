/*
 * Holds one nullable ability value, OSDSetAbility, so an absent value stays distinct from zero.
 */
namespace IModelDataHandle.ResponseModel
{
    public class  DeviceAbilitySwitchDto
    {
        /// <summary>
        /// 是否支持遮挡
        /// </summary>
        public int? OSDSetAbility;

    }
}
