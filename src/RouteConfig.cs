/*
 * Builds the public site's routes in the order they are tried, and the first match wins. That is
 * why the fixed slug paths come before the catch-all patterns and Default comes last. Active
 * categories, sorted by Sort and read once at registration, each get listing routes for web pages,
 * domains and interfaces. A category changed later gets no route until the routes are registered
 * again. Slugs of the form "{name}-{id}" split at the last hyphen, so "trang-web/ban-hang-12"
 * gives name "ban-hang" and Id "12", and since sufix is empty every URL but Default's is exactly
 * the text shown.
 */
using System.Web.Mvc;
using System.Web.Routing;
using System.Linq;
using MireTec.DAL;
namespace MireTec
{
    public class RouteConfig
    {
        public static void RegisterRoutes(RouteCollection routes)
        {
            UnitOfWork unitOfWork = new UnitOfWork();
            // Where and OrderBy are deferred, so each of the three loops below runs the filter and
            // sort again; a null Active counts as inactive.
            var CategoryList = unitOfWork.CategoryRepository.GetCategories().Where(c => (c.Active ?? false)).OrderBy(c => c.Sort);
            var sufix = "";
            // Keeps .axd handler requests out of MVC routing.
            routes.IgnoreRoute("{resource}.axd/{*pathInfo}");

            // Fixed slugs such as "dang-ky" reach their controllers only because they are mapped
            // before the "{name}" route below.
            routes.MapRoute(
                name: "web",
                url: "trang-web-vang" + sufix,
                defaults: new { controller = "Web", action = "Index", id = UrlParameter.Optional },
                namespaces: new[] { "MireTec.Controllers" }

            );
            routes.MapRoute(
                name: "Interface",
                url: "giao-dien-dep" + sufix,
                defaults: new { controller = "Interface", action = "Index", id = UrlParameter.Optional },
                namespaces: new[] { "MireTec.Controllers" }
            );
            routes.MapRoute(
                name: "domain",
                url: "ten-mien-dep" + sufix,
                defaults: new { controller = "Domain", action = "Index", id = UrlParameter.Optional },
                namespaces: new[] { "MireTec.Controllers" }
            );
            //Domain
            routes.MapRoute(
                name: "check_domain10",
                url: "kiem-tra-nhieu-ten-mien-hon" + sufix,
                defaults: new { controller = "CheckDomain", action = "CheckDomainMore", id = UrlParameter.Optional },
                namespaces: new[] { "MireTec.Controllers" }
            );

            routes.MapRoute(
              name: "register",
              url: "dang-ky" + sufix,
              defaults: new { controller = "Customer", action = "Register", id = UrlParameter.Optional },
              namespaces: new[] { "MireTec.Controllers" }
              );
            routes.MapRoute(
              name: "choose",
              url: "chon-loai-tin" + sufix,
              defaults: new { controller = "Customer", action = "CustomerPostChoose", id = UrlParameter.Optional },
              namespaces: new[] { "MireTec.Controllers" }
              );
            routes.MapRoute(
                name: "choose1",
                url: "them-ten-mien" + sufix,
                defaults: new { controller = "Customer", action = "CustomerPostAdd1", id = UrlParameter.Optional },
                namespaces: new[] { "MireTec.Controllers" }
                );
            routes.MapRoute(
               name: "choose2",
               url: "them-giao-dien" + sufix,
               defaults: new { controller = "Customer", action = "CustomerPostAdd2", id = UrlParameter.Optional },
               namespaces: new[] { "MireTec.Controllers" }
               );
            routes.MapRoute(
                name: "choose3",
                url: "them-web-vang" + sufix,
                defaults: new { controller = "Customer", action = "CustomerPostAdd3", id = UrlParameter.Optional },
                namespaces: new[] { "MireTec.Controllers" }
                );
            // The exact "them-web-vang" path already matched the route above, so "them-web-vang-3"
            // lands here with type "3".
            routes.MapRoute(
                name: "post",
                url: "them-web-vang-{type}" + sufix,
                defaults: new { controller = "Customer", action = "CustomerPost", id = UrlParameter.Optional },
                namespaces: new[] { "MireTec.Controllers" }
                );


            // A single-segment listing slug: "tin-rao-vat-xe-may-4" gives name "xe-may" and catId
            // "4".
            routes.MapRoute(
                name: "DirectoryAds",
                url: "tin-rao-vat-{name}-{catId}" + sufix,
                defaults: new { controller = "Ads", action = "Index", id = UrlParameter.Optional },
                namespaces: new[] { "MireTec.Controllers" }
            );

            //dự án web
            foreach (var item in CategoryList)
            {
                // Every route in this loop has the same pattern, so an incoming URL matches the
                // first category's route and catId comes from the URL rather than the default; the
                // names differ per category so links can be generated by route name.
                routes.MapRoute(
                         name: "Directweb" + item.Id,
                         url: "trang-web-vang-{name}-{catId}" + sufix,
                         defaults: new { controller = "Web", action = "DirectoryWeb", catId = item.Id },
                         namespaces: new[] { "MireTec.Controllers" }
                     );
            }

            foreach (var item in CategoryList)
            {
                // Same layout as the web loop, for domain listings; the plain "ten-mien-dep" path
                // was already taken by the "domain" route.
                routes.MapRoute(
                         name: "Directdomain" + item.Id,
                         url: "ten-mien-dep-{name}-{catId}" + sufix,
                         defaults: new { controller = "Domain", action = "DirectoryDomain", catId = item.Id },
                         namespaces: new[] { "MireTec.Controllers" }
                     );
            }

            foreach (var item in CategoryList)
            {
                // Names join a prefix and the category Id, so Id 5 yields "DirectoryInterface5";
                // route names must be unique, so a repeated Id would throw when mapped.
                routes.MapRoute(
                        name: "DirectoryInterface" + item.Id,
                        url: "giao-dien-dep-{name}-{catId}" + sufix,
                        defaults: new { controller = "Interface", action = "DirectoryInterface", catId = item.Id },
                        namespaces: new[] { "MireTec.Controllers" }
                    );
            }

            // Detail pages have a literal first segment, so "ten-mien/abc-def-42" reaches
            // Domain/Details with name "abc-def" and Id "42".
            routes.MapRoute(
                    name: "Detailsdomain",
                    url: "ten-mien/{name}-{Id}" + sufix,
                    defaults: new { controller = "Domain", action = "Details", id = UrlParameter.Optional },
                    namespaces: new[] { "MireTec.Controllers" }
                    );
            routes.MapRoute(
                    name: "DetailsAds",
                    url: "tin-rao-vat/{name}-{Id}" + sufix,
                    defaults: new { controller = "Ads", action = "Details", id = UrlParameter.Optional },
                    namespaces: new[] { "MireTec.Controllers" }
                    );
            routes.MapRoute(
                    name: "Detailtweb",
                    url: "trang-web/{name}-{Id}" + sufix,
                    defaults: new { controller = "Web", action = "Details", id = UrlParameter.Optional },
                    namespaces: new[] { "MireTec.Controllers" }
                    );
            routes.MapRoute(
                name: "InterfaceDetails",
                url: "giao-dien/{name}-{interfaceId}" + sufix,
                defaults: new { controller = "Interface", action = "InterfaceDetails", id = UrlParameter.Optional },
                namespaces: new[] { "MireTec.Controllers" }
                );
            // Stays above the "article" route, which takes every other single-segment URL.
            routes.MapRoute(
                name: "adddomain",
                url: "them-bai-dang" + sufix,
                defaults: new { controller = "Domain", action = "CustomerAddDomain", id = UrlParameter.Optional },
                namespaces: new[] { "MireTec.Controllers" }
                );
            // "/Home" lands here as Tip/Index with name "Home" rather than at Default; the empty
            // root path has no name value and passes on.
            routes.MapRoute(
                 name: "article",
                 url: "{name}" + sufix,
                 defaults: new { controller = "Tip", action = "Index" },
                 namespaces: new[] { "MireTec.Controllers" }
                 );
            // Takes any two-segment path whose second segment holds a hyphen:
            // "tin-tuc/gioi-thieu-7" gives namecat "tin-tuc", name "gioi-thieu" and id "7", while
            // "Customer/Login" passes on.
            routes.MapRoute(
              name: "articledetails",
              url: "{namecat}/{name}-{id}" + sufix,
              defaults: new { controller = "Tip", action = "Details", id = UrlParameter.Optional },
              namespaces: new[] { "MireTec.Controllers" }
              );

            #region CheckDomain
            // Only paths whose {type} segment is a number match here, so controller/action/id paths
            // go on to the default route.
            routes.MapRoute(
                name: "Domainwarehouse1",
                url: "{name}/{type}/{pageIndex}" + sufix,
                defaults: new { controller = "CheckDomain", action = "DomainWarehouse", pageIndex = UrlParameter.Optional },
                constraints: new { type = @"\d+" },
                namespaces: new[] { "MireTec.Controllers" }
                );

            #endregion

            // The last resort for paths no route above took, such as "/", which yields Home/Index,
            // and three-segment controller/action/id paths.
            routes.MapRoute(
                name: "Default",
                url: "{controller}/{action}/{id}",
                defaults: new { controller = "Home", action = "Index", id = UrlParameter.Optional }
                , namespaces: new[] { "MireTec.Controllers" }
            );


        }
    }
}
