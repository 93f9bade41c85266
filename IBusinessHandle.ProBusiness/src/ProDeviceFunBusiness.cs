/*
 * Declares ProDeviceFunBusiness for IDeviceFunMethod, with only an empty constructor.
 */
using IBusiness;

namespace IBusinessHandle.ProBusiness
{
    public class ProDeviceFunBusiness : IDeviceFunMethod
    {
        public ProDeviceFunBusiness()
        {
        }
    }
}
