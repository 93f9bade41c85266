/*
 * Declares PubLoginBusiness, a class with only an empty constructor.
 */
namespace IBusinessHandle.PubBusiness
{
    public class PubLoginBusiness
    {
        public PubLoginBusiness()
        {
        }
    }
}
