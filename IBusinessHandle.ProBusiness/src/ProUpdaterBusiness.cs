/*
 * Declares ProUpdaterBusiness for IUpdaterMethod, with only an empty constructor.
 */
using IBusiness;

namespace IBusinessHandle.ProBusiness
{
    public class ProUpdaterBusiness : IUpdaterMethod
    {
        public ProUpdaterBusiness()
        {
        }
    }
}
