/*
 * Maps "api/{controller}/{id}" Web API requests; the HTTP method picks the action and id may be
 * omitted.
 */
using System.Web.Http;

namespace MireTec
{
    public static class WebApiConfig
    {
        public static void Register(HttpConfiguration config)
        {
            config.Routes.MapHttpRoute(
                name: "DefaultApi",
                routeTemplate: "api/{controller}/{id}",
                defaults: new { id = RouteParameter.Optional }
            );
        }
    }
}
