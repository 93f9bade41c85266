/*
 * Reply of the city list request: data splits into the full list and the hot-city list, both made
 * of CityInfo entries.
 */
using System.Collections.Generic;

namespace IModelDataHandle.NetData.CloudEyes
{
    /// <summary>
    /// 全部城市列表
    /// </summary>
    public class S_GetAllCityList : NetDataBase
    {
        public static string _ID = "getAllCityList";
        public static string _URL = _proURLs + "/region/getAllCityList";

        public AllCityList data;
    }

    public class AllCityList
    {
        /// <summary>
        /// The full list; hotCityList uses the same CityInfo shape.
        /// </summary>
        public List<CityInfo> cityList;
        /// <summary>
        /// 热门城市
        /// </summary>
        public List<CityInfo> hotCityList;
    }

    public class CityInfo
    {
        public string regionName;
        public string cityCode;
        public string groupCode;
    }
}
