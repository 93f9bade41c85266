/*
 * Implements IBaseMethod, where initRegisterNetModel just forwards to NetModelRegister.Init and
 * the constructor does nothing.
 */
using IBusiness;
using IModelDataHandle;

namespace IBusinessHandle.ProBusiness
{
    public class ProBaseBusiness : IBaseMethod
    {
        public void initRegisterNetModel()
        {
            NetModelRegister.Init();
        }

        public ProBaseBusiness()
        {
        }
    }
}
