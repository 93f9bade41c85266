/*
 * Logging shortcuts. One writes an exception's stack trace and message as an error. The other
 * packs an entry into JSON and sends it under code 60000.
 */
using System;
using DrareTra.Helpers;

namespace CyveNo.Views
{
    class LogHelperExtends
    {
        public static void Error(Exception e)
        {
            LogHelper.WriteLog(e.StackTrace + " " + e.Message, DrareTra.Helpers.LogType.ERROR);
        }


        public static void SendDecoderLog(string ctid, string etc)
        {
            // Newtonsoft serializes the tuple as Item1 to Item4: timestamp, new GUID, "1.7", then
            // etc.
            dynamic payload = new Tuple<string, string, string, string>(
                  DateTimeHelper.GetCurrentTimestamp(true),
                  Guid.NewGuid().ToString(),
                  "1.7",
                  etc
                );
            string msg = Newtonsoft.Json.JsonConvert.SerializeObject(payload);
            TalleViaLogHelper.SendDecoderLog("60000", ctid, msg);
        }

    }


}
