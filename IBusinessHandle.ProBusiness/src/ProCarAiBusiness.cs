/*
 * Declares ProCarAiBusiness for ICarAiMethod, with only an empty constructor.
 */
using IBusiness;

namespace IBusinessHandle.ProBusiness
{
    public class ProCarAiBusiness : ICarAiMethod
    {
        public ProCarAiBusiness()
        {
        }
    }
}
