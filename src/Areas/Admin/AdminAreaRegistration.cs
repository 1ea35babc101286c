/*
 * Registers the admin area's routes under the "tenmien/quan-tri" prefix, each limited to the admin
 * controllers namespace.
 */
using System.Web.Mvc;

namespace MireTec.Areas.Admin
{
    public class AdminAreaRegistration : AreaRegistration 
    {
        public override string AreaName 
        {
            get 
            {
                return "Admin";
            }
        }

        public override void RegisterArea(AreaRegistrationContext context) 
        {
            // Mapped first, so admin paths with at most two segments after the prefix match here,
            // and a bare "tenmien/quan-tri" goes to Login's Index.
            context.MapRoute(
                "Admin_login",
                "tenmien/quan-tri/{controller}/{action}",
                new { controller = "Login", action = "Index" },
                new string[] { "MireTec.Areas.Admin.Controllers" }
            );

            // Takes three-segment paths, e.g. "tenmien/quan-tri/Product/Edit/5" with id "5".
            context.MapRoute(
                "Admin_default",
                "tenmien/quan-tri/{controller}/{action}/{id}",
                new { action = "Index", id = UrlParameter.Optional },
                new string[] { "MireTec.Areas.Admin.Controllers" }
            );
        }
    }
}
