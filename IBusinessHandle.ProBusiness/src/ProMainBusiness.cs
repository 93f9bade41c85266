/*
 * Implements the main-screen calls by forwarding getUserInformation and loginOut to one
 * ReqMainData instance created with this object.
 */
using IBusiness;
using IModelDataHandle.RequestHttps;

namespace IBusinessHandle.ProBusiness
{
    public class ProMainBusiness : IMainMethod
    {
        private ReqMainData m_reqMainData = new ReqMainData();
        public ProMainBusiness()
        {
        }

        public void getUserInformation()
        {
            m_reqMainData.GetUserInformation();
        }

        public void loginOut()
        {
            m_reqMainData.LoginOut();
        }
    }
}
