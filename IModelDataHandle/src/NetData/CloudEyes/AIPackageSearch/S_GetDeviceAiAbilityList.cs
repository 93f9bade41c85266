using System.Collections.Generic;

namespace IModelDataHandle.NetData.CloudEyes.AIPackageSearch
{
    /// <summary>
    /// 设备树按 AI 服务搜索时的 AI 能力（套餐）列表应答；请求 deviceCode 为空时取全部。
    /// </summary>
    public class S_GetDeviceAiAbilityList : NetDataBase
    {
        public static string _ID = "getDeviceAiAbilityList";
        public static string _URL = _proURLs + "/ai/ability/getDeviceAiAbilityList";

        public List<DeviceAiAbility> data;
    }

    /// <summary>
    /// 一项 AI 能力
    /// </summary>
    public class DeviceAiAbility
    {
        public string aiType;
        public string aiName;
    }
}
