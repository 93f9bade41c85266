/*
 * An interface without members, so any class can implement it as is.
 */
namespace IBusiness
{
    public interface ICarSearchMethod
    {
    }
}
