/*
 * Parsed reply with an integer code, a message and an identify string.
 */
namespace CyveNo
{
    class AccessTokenResult
    {
        public int code { get; set; }
        public string msg { get; set; }
        public string identify { get; set; }


    }
}
