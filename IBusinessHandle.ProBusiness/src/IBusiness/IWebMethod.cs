/*
 * Declares no members, so implementers need to supply no methods.
 */
namespace IBusiness
{
    public interface IWebMethod
    {
    }
}
