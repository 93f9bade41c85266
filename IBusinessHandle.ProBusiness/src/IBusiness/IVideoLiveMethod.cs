/*
 * An interface without members, so implementing it adds no obligations.
 */
namespace IBusiness
{
    public interface IVideoLiveMethod
    {
    }
}
