/*
 * Ability switch update call addressed under _BaseURLs, declaring only an identifier and an
 * address.
 */
namespace IModelDataHandle.NetData.AlroRen
{
    public class S_UpdateDeviceAbilitySwitch_Pro : NetDataBase
    {
        public static string _ID = "updateDeviceAbilitySwitch";
        public static string _URL = _BaseURLs + "/app/v2/common/updateDeviceAbilitySwitch";
    }
}
