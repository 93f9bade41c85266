/*
 * Declares ProFaceAiBusiness for IFaceAiMethod, with only an empty constructor.
 */
using IBusiness;

namespace IBusinessHandle.ProBusiness
{
    public class ProFaceAiBusiness : IFaceAiMethod
    {
        public ProFaceAiBusiness()
        {
        }
    }
}
