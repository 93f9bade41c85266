/*
 * An interface without members, so implementers supply no methods.
 */
namespace IBusiness
{
    public interface ISDKMethod
    {
    }
}
