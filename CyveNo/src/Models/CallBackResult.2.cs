/*
 * Carries the outcome of a callback as an integer result, a message and an extra argument object;
 * assigning a non-blank message also writes it to the info log.
 */
using System.Windows;
using DrareTra.Helpers;

namespace CyveNo.Models
{
    public class CallBackResult
    {
        private string _msg;

        public int result;

        public string msg
        {
            get
            {
                return _msg;
            }
            set
            {
                _msg = value;
                if (!string.IsNullOrWhiteSpace(_msg))
                {
                    LogHelper.WriteLog(_msg, LogType.Info);
                }
            }
        }

        public object pArg;
    }
}
