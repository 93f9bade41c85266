/*
 * Declares ProWebBusiness for IWebMethod, with only an empty constructor.
 */
using IBusiness;

namespace IBusinessHandle.ProBusiness
{
    public class ProWebBusiness : IWebMethod
    {
        public ProWebBusiness()
        {
        }
    }
}
