/*
 * Carries a result code, a message and a free-form argument back from a call. Setting a non-blank
 * msg also writes it to the log at INFO level; null or whitespace messages are stored without
 * logging.
 */
using IModelDataHandle;
using System.Windows;

namespace CyveNo.Models
{
    public class CallBackResult
    {
        public int result;

        string _msg;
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
                    DrareTra.Helpers.LogHelper.WriteLog(_msg, DrareTra.Helpers.LogType.INFO);
                }
            }
        }

        public object pArg;
    }
}
