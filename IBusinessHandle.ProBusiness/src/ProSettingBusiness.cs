/*
 * Declares ProSettingBusiness for ISettingMethod, with only an empty constructor.
 */
using IBusiness;

namespace IBusinessHandle.ProBusiness
{
    public class ProSettingBusiness : ISettingMethod
    {
        public ProSettingBusiness()
        {
        }
    }
}
