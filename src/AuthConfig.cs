/*
 * Registers Facebook and Google as external login providers with OAuthWebSecurity.
 */
using System.Collections.Generic;

namespace MireTec
{
    using Microsoft.Web.WebPages.OAuth;

    public static class AuthConfig
    {
        public static void RegisterAuth()
        {
            // Kept with the Facebook client's registration as extra data under the keys "scope"
            // and "icon".
            Dictionary<string, object> share = new Dictionary<string, object>();
            share.Add("scope", "email,publish_actions");
            share.Add("icon", "~/Images/orderedList1.png");
            OAuthWebSecurity.RegisterFacebookClient(
               appId: "YOUR_FACEBOOK_APP_ID",
               appSecret: "YOUR_FACEBOOK_APP_SECRET", displayName: "FaceBook",
                  extraData: share);

            // Google needs no app id or secret here.
            OAuthWebSecurity.RegisterGoogleClient();
        }
    }
}
