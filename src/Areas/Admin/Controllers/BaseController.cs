/*
 * Base for admin controllers: it applies the session user's culture, validates the anti-forgery
 * token on every POST and guards each action. Before an action it needs both the "User" and
 * "MenuList" session values. It then reloads the account and, for an active one, saves it as
 * online before testing the request path against the menu URLs. A failed check redirects to
 * Login's Logout, except for a deleted account, which abandons the session and goes to Login's
 * Index.
 */
using System.Globalization;
using System.Threading;
using System.Web.Mvc;
using MireTec.Common;
using MireTec.DAL;
using MireTec.Models;

namespace MireTec.Areas.Admin.Controllers
{
    public class BaseController : Controller
    {
        /// <summary>
        /// Shared by the user lookup and the online-state write in OnActionExecuting.
        /// </summary>
        private UnitOfWork unitOfWork;
        public BaseController() : this(new UnitOfWork())
        {
        }

        public BaseController(UnitOfWork uow)
        {
            unitOfWork = uow;
        }
        protected override void ExecuteCore()
        {
            if (Session["User"] != null)
            {
                var user = (UserModel)Session["User"];
                // Throws if the stored abbreviation is not a culture name .NET knows; "lang" is
                // VIETNAM only for "vi-VN" and ENGLISH for every other culture.
                Thread.CurrentThread.CurrentCulture = new CultureInfo(user.LanguageAbbreviation);
                Thread.CurrentThread.CurrentUICulture = Thread.CurrentThread.CurrentCulture;
                Session["lang"] = (user.LanguageAbbreviation == "vi-VN" ? LanguageConstants.VIETNAM : LanguageConstants.ENGLISH);
            }
            // The culture is set before the base call so the action and its view both run under
            // it.
            base.ExecuteCore();
        }

        protected override void OnAuthorization(AuthorizationContext filterContext)
        {
            // Every admin post carries the anti-forgery token of the page it comes from: the
            // layout renders it and admin.js adds it to the forms and the background posts.
            if (Request.HttpMethod == "POST")
            {
                System.Web.Helpers.AntiForgery.Validate();
            }
            base.OnAuthorization(filterContext);
        }

        protected override void OnActionExecuting(ActionExecutingContext filterContext)
        {
            if (Session["User"] == null || Session["MenuList"] == null)
            {
                filterContext.Result = RedirectToAction("Logout", "Login");
                return;
            }
            var menuList = (System.Collections.Generic.IEnumerable<Menu>)Session["MenuList"];
            var currUser = (UserModel)Session["User"];


            var isAccess = false;
            User user = unitOfWork.UserRepository.GetUserByID(currUser.Id);
            // A session user whose account is gone is logged out without Logout's online-state
            // write, which needs the account.
            if (user == null)
            {
                Session.Abandon();
                filterContext.Result = RedirectToAction("Index", "Login");
                return;
            }
            // This account skips the IsActive and menu checks and gets no online-state write.
            if (user.Id == 0 && user.Username == "miretecadmin")
            {
                isAccess = true;
            }
            else
            {
                // A null IsActive counts as inactive, which leaves isAccess false and ends in the
                // Logout redirect.
                if (user.IsActive ?? false)
                {
                    user.LastOnlineAt = System.DateTime.Now;
                    user.UserState = (int)MireTec.Common.UserStateConstants.online;
                    unitOfWork.UserRepository.UpdateUser(user);
                    unitOfWork.UserRepository.Save();
                    //Check quyen cua user
                    foreach (var menu in menuList)
                    {
                        // The Home check sits inside the loop, so with an empty menu list even the
                        // Home path is refused.
                        if (Request.Path.StartsWith("/tenmien/quan-tri/Home"))
                        {
                            isAccess = true;
                            break;
                        }
                        else if (menu.Url != null)
                        {
                            // This is a case-sensitive prefix match: a menu Url
                            // "/tenmien/quan-tri/Product" also admits
                            // "/tenmien/quan-tri/ProductType/Index".
                            if (Request.Path.StartsWith(menu.Url))
                            {
                                isAccess = true;
                                break;
                            }
                        }
                    }
                }
            }

            if (!isAccess)
            {
                filterContext.Result = RedirectToAction("Logout", "Login");
            }
        }
        /// <summary>
        /// Keeps the synchronous pipeline, which is the one that runs the ExecuteCore override
        /// above.
        /// </summary>
        protected override bool DisableAsyncSupport
        {
            get { return true; }
        }
    }
}
