/*
 * Generic reply envelope with a string code, a message and typed data.
 */
namespace CyveNo
{
    public class DecoderReult<T>
    {
        public string code { get; set; }
        public string msg { get; set; }
        public T data { get; set; }
    }
}
