/*
 * Declares ProMapBusiness for IMapMethod, with only an empty constructor.
 */
using IBusiness;

namespace IBusinessHandle.ProBusiness
{
    public class ProMapBusiness : IMapMethod
    {
        public ProMapBusiness()
        {
        }
    }
}
