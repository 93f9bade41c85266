/*
 * Its only member is the static TTSDic, which maps six lowercase names to 1 or 2.
 */
using System.Collections.Generic;

namespace IModelDataHandle.ResponseModel
{
    public class NewMediaFileModel
    {
        /// <summary>
        /// Lookups are case-sensitive, and readonly fixes the reference but not the entries.
        /// </summary>
        public static readonly Dictionary<string, int> TTSDic = new Dictionary<string, int>()
        {
            {"bingjie" , 1},
            {"chongchong",1},
            {"nannan",2},
            {"yifeng",2},
            {"xiaofeng",2},
            {"laoma",2},

        };
    }
}
