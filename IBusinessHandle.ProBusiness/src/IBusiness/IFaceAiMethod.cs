/*
 * An interface with no members, so implementing it adds no obligations.
 */
namespace IBusiness
{
    public interface IFaceAiMethod
    {
    }
}
