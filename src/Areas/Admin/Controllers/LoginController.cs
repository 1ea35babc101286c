/*
 * Handles sign-in, sign-out and password reset for the admin area, reading users, role menus,
 * menus and config rows through a UnitOfWork. A successful POST to Index runs Userlogin, which
 * finds the user by username and transformed password. It then stores the UserModel and the
 * permitted Menu list in session, marks the user online and writes the culture cookie that
 * ApplyCulture reads on later requests. Logout sets the user offline and abandons the session.
 * ForgotPass emails a random password and then saves its transformed form.
 */
using MireTec.DAL;
using MireTec.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using MireTec.Common;
using System.Configuration;
using System.Net.Mail;
using System.Text;
using System.Resources;
using System.Globalization;
using System.Threading;
using Resources;

namespace MireTec.Areas.Admin.Controllers
{
    public class LoginController : Controller
    {
        /// <summary>
        /// Set by the second constructor. The parameterless one creates its own UnitOfWork so MVC
        /// can build the controller.
        /// </summary>
        private UnitOfWork unitOfWork = null;
        public LoginController() : this(new UnitOfWork()) { }
        public LoginController (UnitOfWork uow)
        {
            unitOfWork = uow;
        }

        public ActionResult Index()
        {
      
            // Clears any session left from an earlier login so the login page starts signed out.
            Session.Clear();
            ApplyCulture();
            // With no "Logo" row the view gets an empty string. Single would throw if more than
            // one "Logo" row existed.
            var logo = unitOfWork.ConfigRepository.GetConfigs().Any(c => c.Id == "Logo") ? unitOfWork.ConfigRepository.GetConfigs().Where(c => c.Id == "Logo").Single().Value : "";
            ViewBag.Logo = logo;

            return View();
        }
        [HttpPost]
        public ActionResult Index(UserModel model)
        {
            try
            {
                // Culture is applied before the check so the error texts below come from the
                // resource set for the cookie's language.
                ApplyCulture();
                var result = Userlogin(model.Username, model.Password);
                if (result == true)
                {
                    return RedirectToAction("Index", "Home");
                }
                else
                {
                    TempData["fail"] = Resource.Error_Login_Fail;
                }

            }
            catch
            {
                // Any exception from Userlogin ends here and shows the generic error instead of
                // the login-failure text. A missing or non-numeric SessionTimeout setting is one
                // such exception.
                TempData["fail"] = Resource.Error_System;
            }
            // Returns the view without a model and without ViewBag.Logo, unlike the GET action.
            return View();
        }

      
        /// <summary>
        /// NonAction keeps MVC from routing requests to this public method.
        /// </summary>
        [NonAction]
        public bool Userlogin(string username, string password)
        {
            // The typed password goes through the same Command.EncryptString that ForgotPass uses
            // to store a new password, so the two values can be compared for equality.
            var pass = Command.EncryptString(password);
            // SingleOrDefault throws if two users share the same username and stored password,
            // which the POST action reports as a system error.
            var entity = unitOfWork.UserRepository.GetUsers().Where(p => p.Password == (pass) && p.Username == username).SingleOrDefault();
            if (entity != null)
            {
                
                var data = new UserModel(entity);
                if (data != null)
                {
                    // An inactive account with a correct password still returns false, so the
                    // caller shows the same failure message.
                    if (data.IsActive == true)
                    {
                        // The session is cleared again so values from an earlier user in this
                        // session don't mix with the new login.
                        Session.Clear();
                        //Save Info User in Session
                        Session["User"] = data;
                        var time = ConfigurationManager.AppSettings["SessionTimeout"];
                        // HttpSessionState.Timeout is in minutes, so the setting is read as
                        // minutes.
                        Session.Timeout = int.Parse(time);
                        // The cookie is written to the response, so the new language takes effect
                        // on the next request through ApplyCulture.
                        SetCulture(data.LanguageAbbreviation);
                        //Save Online Status
                        entity.OnlineAt = DateTime.Now;
                        entity.LastOnlineAt = DateTime.Now;
                        entity.UserState = (int)UserStateConstants.online;
                        unitOfWork.UserRepository.UpdateUser(entity);
                        unitOfWork.UserRepository.Save();
                        //Get all list Menu by roleid
                        int roleid =int.Parse(data.RoleId.ToString());
                        // MenuId is nullable, so the role's ids are gathered as int? to match
                        // m.MenuId in the Contains filter. For example, a role linked to menus 1
                        // and 4 gives {1, 4}, and listMenu then holds only those two Menu rows.
                        int?[] listRoleMenu = unitOfWork.RoleMenuRepository.GetRoleMenus(roleid).Select(m=>m.MenuId).ToArray();
                        //Get list menu for user
                        List<Menu> listMenu = unitOfWork.MenuRepository.GetMenus().Where(m => listRoleMenu.Contains(m.MenuId)).ToList();
                        Session["MenuList"] = listMenu;

                        return true;
                    }
                    return false;
                }
                return false;
            }
            return false;
        }
        public ActionResult Logout()
        {
            // Without a session user, only the session is abandoned and no database row changes.
            if (Session["User"] != null)
            {
                var user = (UserModel)Session["User"];
                var entity = unitOfWork.UserRepository.GetUserByID(user.Id);
                entity.LastOnlineAt = DateTime.Now;
                entity.UserState = (int)UserStateConstants.offline;
                unitOfWork.UserRepository.UpdateUser(entity);
                unitOfWork.UserRepository.Save();
            }

            // Abandon ends the session after this request, so the redirect starts a fresh one.
            Session.Abandon();

            return RedirectToAction("Index", "Login");
        }
        public ActionResult ForgotPass()
        {
            Session.Clear();
            ApplyCulture();
            return View();
        }

        [HttpPost]
        public ActionResult ForgotPass(string email)
        {
           
            // In both branches the user is redirected to the login page, and TempData carries any
            // fail message across that redirect.
            var entity = unitOfWork.UserRepository.GetUserByEmail(email);
            if (entity != null)
            {
                // The plain random password goes only into the email. The database gets its
                // transformed form below.
                var randomPass = Command.RandomCharecter();
                //Send Email

                var emailModel = new EmailModel();
                // Each GetConfigData call reloads the config rows.
                emailModel.EmailFrom = GetConfigData().EmailSend;
                emailModel.EmailTo = email;
                emailModel.EmailSubject = "Mật khẩu mới của bạn trên hệ thống " + HttpContext.Request.Url.Host;
                StringBuilder sb = new StringBuilder();
                var root = Command.GetSiteRoot();
                sb.Append("<img src='" + root + "/Images/Logo/" + GetConfigData().Logo + "'/>");
                sb.AppendFormat("<h2>Mật khẩu mới của bạn trên hệ thống "+ root + "  là: </h2>");
                sb.AppendFormat("<h3>Tài khoản: {0}</h3>", entity.Username);
                sb.AppendFormat("<h3>Mật khẩu mới: {0}</h3>", randomPass);
                emailModel.EmailBody = sb.ToString();
                emailModel.PasswordEmailFrom = GetConfigData().EmailPassword;
                emailModel.Host = GetConfigData().Server;
                // The email is sent before the new password is saved, so if SendEmail throws, the
                // old password stays in effect.
                Command.SendEmail(emailModel);

                entity.Password = Command.EncryptString(randomPass);
                unitOfWork.UserRepository.UpdateUser(entity);
                unitOfWork.UserRepository.Save();
            }
            else
            {
                TempData["fail"] = Resource.Error_Email_Not_Exist;
            }
            return RedirectToAction("Index", "Login");
        }
        /// <summary>
        /// Maps five config rows by Id into a ConfigData. If any of those Ids is missing,
        /// SingleOrDefault returns null and reading Value throws.
        /// </summary>
        public ConfigData GetConfigData()
        {
            ConfigData data = new ConfigData();
            var entities = unitOfWork.ConfigRepository.GetConfigs();
            data.EmailSite = entities.SingleOrDefault(p => p.Id.Equals("EmailSite")).Value;
            data.EmailSend = entities.SingleOrDefault(p => p.Id.Equals("EmailSend")).Value;
            data.EmailPassword = entities.SingleOrDefault(p => p.Id.Equals("PasswordEmail")).Value;
            data.Server = entities.SingleOrDefault(p => p.Id.Equals("Server")).Value;
            data.Logo = entities.SingleOrDefault(p => p.Id.Equals("Logo")).Value;
            return data;

        }


        /// <summary>
        /// Reuses the request cookie when one exists and changes only its value. A new cookie gets
        /// a one-year expiry and, with HttpOnly false, can be read by script.
        /// </summary>
        private void SetCulture(string culture)
        {
            HttpCookie cultureCookie = Request.Cookies["MireTec_culture"];
            if (cultureCookie != null)
            {
                cultureCookie.Value = culture;    // update cookie value
            }
            else
            {
                cultureCookie = new HttpCookie("MireTec_culture");
                cultureCookie.HttpOnly = false;
                cultureCookie.Value = culture;
                cultureCookie.Expires = DateTime.Now.AddYears(1);
            }
            Response.Cookies.Add(cultureCookie);
        }

        private void ApplyCulture()
        {
            // Falls back to vi-VN when no cookie is sent. A culture name that CultureInfo does not
            // recognise makes it throw.
            string language = "vi-VN";
            HttpCookie cultureCookie = Request.Cookies["MireTec_culture"];
            if (cultureCookie != null)
                language = cultureCookie.Value;
            Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo(language);
            // The UI culture follows the formatting culture so Resource lookups use the same
            // language.
            Thread.CurrentThread.CurrentUICulture = Thread.CurrentThread.CurrentCulture;
        }
    }
}
