/*
 * Six kinds numbered by position: Success is 0, Fatal 4, Ask 5.
 */
namespace CyveNo.Data
{
    public enum InfoType
    {
        Success,
        Info,
        Warning,
        Error,
        Fatal,
        Ask,
    }
}
