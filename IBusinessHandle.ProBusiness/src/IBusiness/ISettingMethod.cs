/*
 * Declares an interface with no members, so implementing it requires nothing.
 */
namespace IBusiness
{
    public interface ISettingMethod
    {
    }
}
