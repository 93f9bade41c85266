/*
 * Implements IMyGroupMethod, which has no members, with a constructor that does nothing.
 */
using IBusiness;

namespace IBusinessHandle.ProBusiness
{
    public class ProMyGroupBusiness : IMyGroupMethod
    {
        public ProMyGroupBusiness()
        {
        }
    }
}
