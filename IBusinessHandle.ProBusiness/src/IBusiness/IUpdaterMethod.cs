/*
 * An interface with no members, so implementers owe no methods.
 */
namespace IBusiness
{
    public interface IUpdaterMethod
    {
    }
}
