/*
 * Declares no members, so implementing it requires nothing.
 */
namespace IBusiness
{
    public interface IMyGroupMethod
    {
    }
}
