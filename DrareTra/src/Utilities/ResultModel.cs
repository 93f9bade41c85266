/*
 * Defines a JSON response envelope with code, message and data, a typed variant, and an attribute
 * carrying a description text. Both Create methods fill a null message from CodingHelper.GetDesc
 * for the code.
 */
using Newtonsoft.Json;
using System;
using System.Linq;
using DrareTra.Helpers;

namespace DrareTra.Utilities
{
    public class ResultModel
    {
        [JsonProperty("code")]
        public ResultCodeEnum Code { get; set; }

        [JsonProperty("message")]
        public string Message { get; set; }

        [JsonProperty("data")]
        public object Data { get; set; }

        public static ResultModel Create(ResultCodeEnum code, object data = null, string message = null)
        {
            // Only null triggers the lookup; an empty string is kept as given.
            if (message == null)
                message = CodingHelper.GetDesc(code);
            return new ResultModel() { Code = code, Data = data, Message = message };
        }
    }

    public class ResultModel<T> : ResultModel
    {
        /// <summary>
        /// Hides the base Data with a separate property, so reading through a ResultModel reference
        /// gives the base Data, which the generic Create leaves null.
        /// </summary>
        [JsonProperty("data")]
        public new T Data { get; set; }

        public static new ResultModel<T> Create(ResultCodeEnum code, T data = default, string message = null)
        {
            if (message == null)
                message = CodingHelper.GetDesc(code);
            return new ResultModel<T>() { Code = code, Data = data, Message = message };
        }
    }

    [AttributeUsage(AttributeTargets.All)]
    public class DescAttribute : Attribute
    {
        public string Desc { get; set; }

        public DescAttribute(string desc)
        {
            this.Desc = desc;
        }
    }
}
