/*
 * Fills the shared network configuration with the app credentials, the API version and the app
 * version from the config file, using an empty string when that setting is absent.
 */
using System.Configuration;
using DrareTra.Net;

namespace CyveNo.Net
{
    class NetRegister
    {
        public static void Init()
        {
            NetConfig.appId = "YOUR_APP_ID";
            NetConfig.appsecret = "YOUR_APP_SECRET";
            NetConfig.productId = "YOUR_PRODUCT_ID";
            NetConfig.publicKey = "YOUR_PUBLIC_KEY";
            NetConfig.phone = "YOUR_PHONE_KEY";

            NetConfig.appVersion = ConfigurationManager.AppSettings["windowAppVersion"]
                ?? "";
            NetConfig.apiVersion = "v2.0";

            // A BASEURL containing "beta" anywhere selects the beta push-decryption secret; any
            // other value selects the other one.
            if (ConfigurationManager.AppSettings["BASEURL"].Contains("beta"))
            {
                NetConfig.jpushDecryptAppsecret = "YOUR_JPUSH_BETA_SECRET";
            }
            else
            {
                NetConfig.jpushDecryptAppsecret = "YOUR_JPUSH_SECRET";
            }
        }
    }
}
