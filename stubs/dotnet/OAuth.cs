// Stand-in for the social sign-in libraries (Microsoft.AspNet.WebPages.OAuth, DotNetOpenAuth),
// which no registry serves here and whose providers this machine cannot reach. It keeps the
// members that AuthConfig and DomainController name, and no sign-in takes place through them.
using System.Collections.Generic;

namespace Microsoft.Web.WebPages.OAuth
{
    public static class OAuthWebSecurity
    {
        public static void RegisterFacebookClient(string appId, string appSecret, string displayName, IDictionary<string, object> extraData)
        {
        }

        public static void RegisterGoogleClient()
        {
        }
    }
}

namespace DotNetOpenAuth.AspNet
{
    public class AuthenticationResult
    {
    }
}
