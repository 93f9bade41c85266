/*
 * Declares no members, so a class implements it without adding anything.
 */
namespace IBusiness
{
    public interface IVideoCloudMethod
    {
    }
}
