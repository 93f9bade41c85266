/*
 * Declares ProSDKBusiness for ISDKMethod, with only an empty constructor.
 */
using IBusiness;

namespace IBusinessHandle.ProBusiness
{
    public class ProSDKBusiness : ISDKMethod
    {
        public ProSDKBusiness()
        {
        }
    }
}
