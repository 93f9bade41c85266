/*
 * Thin wrappers over Json.NET for serializing, deserializing and converting JSON into plain lists
 * and dictionaries. IsJson accepts only objects and arrays, and it parses the text to confirm that
 * it is valid.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace DrareTra.Helpers
{
    public class JsonHelper
    {
        /// <summary>
        /// 对象转json
        /// </summary>
        /// <param name="pObj"></param>
        /// <param name="pIsIndented">是否格式化(缩进)</param>
        public static string JsonSerializerByObj(object pObj, bool pIsIndented = false)
        {
            return JsonConvert.SerializeObject(pObj, pIsIndented ? Formatting.Indented : Formatting.None);
        }

        public static T JsonDeserializeByObj<T>(string pJson)
        {
            return JsonConvert.DeserializeObject<T>(pJson);
        }

        public static string ToJson(object pObj)
        {
            return JsonConvert.SerializeObject(pObj);
        }

        /// <summary>
        /// 是否是json对象或数组
        /// </summary>
        public static bool IsJson(string pStr)
        {
            if (string.IsNullOrWhiteSpace(pStr))
            {
                return false;
            }
            pStr = pStr.Trim();
            // The bracket check runs before parsing because JToken.Parse also accepts scalars such
            // as 123 or "a". For example, " [1,2] " passes after trimming, while "{a" fails here
            // without being parsed.
            if (!(pStr.StartsWith("{") && pStr.EndsWith("}")) && !(pStr.StartsWith("[") && pStr.EndsWith("]")))
            {
                return false;
            }
            try
            {
                JToken.Parse(pStr);
                return true;
            }
            catch (JsonReaderException)
            {
                return false;
            }
        }

        public static List<object> JArray2List(object pObj)
        {
            // A JArray is used as it is, a string is parsed as JSON array text, and any other
            // object is converted with JArray.FromObject.
            JArray _array = pObj as JArray ?? (pObj is string _str ? JArray.Parse(_str) : JArray.FromObject(pObj));
            return _array.ToObject<List<object>>();
        }

        public static Dictionary<string, object> JObject2Dictionary(JToken pToken)
        {
            return pToken.ToObject<Dictionary<string, object>>();
        }
    }
}
