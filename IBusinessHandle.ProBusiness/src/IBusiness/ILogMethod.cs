/*
 * Declares no members, so a class implements it without adding any methods.
 */
namespace IBusiness
{
    public interface ILogMethod
    {
    }
}
