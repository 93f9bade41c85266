/*
 * Declares ProCarSearchBusiness for ICarSearchMethod, with only an empty constructor.
 */
using IBusiness;

namespace IBusinessHandle.ProBusiness
{
    public class ProCarSearchBusiness : ICarSearchMethod
    {
        public ProCarSearchBusiness()
        {
        }
    }
}
