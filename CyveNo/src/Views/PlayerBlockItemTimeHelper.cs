/*
 * Process-wide static dictionaries keyed by string: two holding doubles and two holding DateTime
 * values, shared by every caller.
 */
using System;
using System.Collections.Generic;


namespace CyveNo.Views
{
    class PlayerBlockItemTimeHelper
    {
        public static Dictionary<string, double> dtTdi = new Dictionary<string, double>();
        public static Dictionary<string, double> dtTd = new Dictionary<string, double>();
        public static Dictionary<string, DateTime> dtBegin = new Dictionary<string, DateTime>();
        public static Dictionary<string, DateTime> dtEnd = new Dictionary<string, DateTime>();
       
    }
}
