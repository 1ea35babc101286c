/*
 * Supplies the admin layout's header and left navigation as child-action partials, plus a POST
 * endpoint that raises stored product counters. The navigation actions read the signed-in user
 * from Session["User"]. Every action reaches data only through the UnitOfWork's repositories.
 * NavLeft counts unviewed products of each type for the menu. UpdateNotification raises the
 * DomainCount, WebsiteCount or InterfaceCount config value when the current count of
 * customer-owned products of that type is higher.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using MireTec.DAL;
using MireTec.Models;
using System.Globalization;

namespace MireTec.Areas.Admin.Controllers
{
    public class ControlController : BaseController
    {
        /// <summary>
        /// Chains to the UnitOfWork constructor, so the framework's parameterless activation and a
        /// caller-supplied unit of work both end up in the same field.
        /// </summary>
        public ControlController()
            : this(new UnitOfWork())
        {
        }

        /// <summary>
        /// Set once by the constructor and shared by every action of this controller instance.
        /// </summary>
        private UnitOfWork unitOfWork = null;

        public ControlController(UnitOfWork uow) 
        {
            unitOfWork = uow; 
        }

        [ChildActionOnly]
        public PartialViewResult NavHeader()
        {
            // With no user in session the displayed name is empty rather than an error.
            var user = (UserModel)Session["User"];
            var name = user == null ? "" : user.Username;
            // A 35-character name, for example, is shown as its first 30 characters followed by
            // "...".
            const int maxLength = 30;
            if (name.Length > maxLength)
                name = name.Substring(0, maxLength) + "...";
            ViewBag.UserName = name;

            // Uses the Value of the config row whose Id is "Logo", or an empty string when there
            // is none; Single throws if more than one such row exists.
            var logo = unitOfWork.ConfigRepository.GetConfigs().Any(c => c.Id == "Logo") ? unitOfWork.ConfigRepository.GetConfigs().Where(c => c.Id == "Logo").Single().Value : "";
            ViewBag.Logo = logo;
            return PartialView();
        }

        [ChildActionOnly]
        public PartialViewResult NavLeft()
        {
            var user = (UserModel)Session["User"];
            // Expects a user in session; RoleId is turned into its string form and parsed back to
            // int.
            var roleID = int.Parse(user.RoleId.ToString());
            var listRoleMenu = unitOfWork.RoleMenuRepository.GetRoleMenus(roleID).Select(m => m.MenuId).ToArray();

            // Keeps only menus granted to the role that are top-level (no ParentId) and flagged
            // IsMenu, ordered by ShowOrder.
            var listMenu = unitOfWork.MenuRepository.GetMenus().Where(m => listRoleMenu.Contains(m.MenuId)).Where(m => !m.ParentId.HasValue && m.IsMenu == true).OrderBy(m => m.ShowOrder);
            
            // A product is counted when it has a customer or was not created by user 1, and IsView
            // is false or null; one with no customer, CreateBy 1 and IsView true is excluded.
            int domainCount = unitOfWork.ProductRepository.GetProducts().Count(p => p.Type == 1 && (p.IdCustomer != null || p.CreateBy != 1) && (p.IsView == false || p.IsView == null));
            int webCount = unitOfWork.ProductRepository.GetProducts().Count(p => p.Type == 3 && (p.IdCustomer != null || p.CreateBy != 1) && (p.IsView == false || p.IsView == null));
            int interfaceCount = unitOfWork.ProductRepository.GetProducts().Count(p => p.Type == 2 && (p.IdCustomer != null || p.CreateBy != 1) && (p.IsView == false || p.IsView == null));
            ViewBag.DomainCount = domainCount;
            ViewBag.WebsiteCount = webCount;
            ViewBag.InterfaceCount = interfaceCount;
            ViewBag.ListRoleMenu = listRoleMenu;
            
            return PartialView(listMenu);
        }

        [HttpPost]
        public JsonResult UpdateNotification(int id)
        {
            var configs = unitOfWork.ConfigRepository.GetConfigs();
            switch (id)
            {
                case 7:
                    // Single throws if the DomainCount row is missing or duplicated; a null Value
                    // skips the update; a non-numeric Value makes int.Parse throw.
                    var vDomainCount = configs.Where(c => c.Id == "DomainCount").Single().Value;
                    if (vDomainCount != null)
                    {
                        // Unlike NavLeft, this count only requires a customer and ignores IsView
                        // and CreateBy.
                        var domainCount = unitOfWork.ProductRepository.GetProducts().Count(p => p.Type == 1 && p.IdCustomer != null);
                        // The counter only rises: stored "5" with 7 products becomes "7", while
                        // stored "9" with 7 products is left as is.
                        if (domainCount > int.Parse(vDomainCount))
                        {
                            var config = configs.SingleOrDefault(c => c.Id == "DomainCount");
                            // Invariant culture keeps the stored digits readable by int.Parse on
                            // later calls.
                            config.Value = domainCount.ToString(CultureInfo.InvariantCulture);
                            unitOfWork.ConfigRepository.UpdateConfig(config);
                            unitOfWork.ConfigRepository.Save();
                        }
                    }
                    return Json(true);
                case 10:
                    // Same steps as the domain branch, for type 3 products and the WebsiteCount
                    // row.
                    var vWebCount = configs.Where(c => c.Id == "WebsiteCount").Single().Value;
                    if (vWebCount != null)
                    {
                        var webCount = unitOfWork.ProductRepository.GetProducts().Count(p => p.Type == 3 && p.IdCustomer != null);
                        if (webCount > int.Parse(vWebCount))
                        {
                            var config = configs.SingleOrDefault(c => c.Id == "WebsiteCount");
                            config.Value = webCount.ToString(CultureInfo.InvariantCulture);
                            unitOfWork.ConfigRepository.UpdateConfig(config);
                            unitOfWork.ConfigRepository.Save();
                        }
                    }
                    return Json(true);
                case 13:
                    // Same steps again, for type 2 products and the InterfaceCount row.
                    var vInterfaceCount = configs.Where(c => c.Id == "InterfaceCount").Single().Value;
                    if (vInterfaceCount != null)
                    {
                        var interfaceount = unitOfWork.ProductRepository.GetProducts().Count(p => p.Type == 2 && p.IdCustomer != null);
                        if (interfaceount > int.Parse(vInterfaceCount))
                        {
                            var config = configs.SingleOrDefault(c => c.Id == "InterfaceCount");
                            config.Value = interfaceount.ToString(CultureInfo.InvariantCulture);
                            unitOfWork.ConfigRepository.UpdateConfig(config);
                            unitOfWork.ConfigRepository.Save();
                        }
                    }
                    return Json(true);
                // Any other id changes nothing and still reports true.
                default:
                    return Json(true);
            }
        }
    }
}
