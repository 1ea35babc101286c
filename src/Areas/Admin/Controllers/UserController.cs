/*
 * Runs the admin user pages: a role-filtered user list that also moves stale online users to
 * offline, create and edit forms that answer with JSON alerts, self-service profile and password
 * changes, and toggling whether a user is active or deleting them. Each action works through the
 * shared unitOfWork's UserRepository or RoleRepository and then calls Save to persist changes.
 * Session["User"] must hold a UserModel for the logged-in user; its Id is written as creator or
 * updater, blocks self-deletion and selects the record for Info and password changes. Passwords
 * are stored only as Common.Command.EncryptString output, and old passwords are checked by
 * encrypting the typed value and comparing the results.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using MireTec.DAL;
using MireTec.Models;

namespace MireTec.Areas.Admin.Controllers
{
    public class UserController : BaseController
    {
        /// <summary>
        /// The parameterless constructor makes its own UnitOfWork; the other overload lets a caller
        /// pass one in, and every action uses that same instance.
        /// </summary>
        public UserController()
            : this(new UnitOfWork())
        {
        }

        private UnitOfWork unitOfWork = null;
        public UserController(UnitOfWork uow)
        {
            this.unitOfWork = uow;
        }
        //GET: /User/
        public ActionResult Index(int roleId = -1)
        {
            try
            {
                // A roleId of -1 (the default) lists users of every role; any other value goes to
                // the role-filtered GetUsers overload. Both branches drop the record with Id 0 and
                // sort by UserState.
                var listUser = roleId == -1 ? unitOfWork.UserRepository.GetUsers().Where(u => u.Id != 0).OrderBy(u => u.UserState) : unitOfWork.UserRepository.GetUsers(roleId).Where(u => u.Id != 0).OrderBy(u => u.UserState);
                ViewBag.RoleId = roleId;
                // Each user is written back and saved, changed or not, before the view is
                // rendered.
                foreach (var user in listUser.ToList())
                {
                    if (user.UserState == (int)MireTec.Common.UserStateConstants.online)
                    {
                        // An online user whose LastOnlineAt is null makes .Value throw
                        // InvalidOperationException, which the catch below turns into a redirect.
                        var ts = DateTime.Now - user.LastOnlineAt.Value;
                        var minutes = ts.TotalMinutes;
                        // Presence timeout: if last online at 10:00 and now is 10:45, 45 minutes
                        // is at least 30, so the user is shown and stored as offline; at 10:20
                        // they stay online.
                        if (minutes >= 30)
                            user.UserState = (int)MireTec.Common.UserStateConstants.offline;
                    }
                    unitOfWork.UserRepository.UpdateUser(user);
                    unitOfWork.UserRepository.Save();
                }
                return View(listUser);
            }
            catch(Exception)
            {
                // Any failure while loading or updating sends the admin to Home/Index instead of
                // an error page.
                return RedirectToAction("Index", "Home");
            }
            
        }

        //GET: /User/Create
        [HttpGet]
        public ActionResult Create()
        {
            // The role dropdown leaves out RoleId 1, so that role cannot be picked in this form.
            var roleList = unitOfWork.RoleRepository.GetRoles().Where(r => r.RoleId != 1);
            ViewBag.RoleList = roleList;
            return View();
        }

        //POST: /User/Create
        [HttpPost]
        [ValidateAntiForgeryToken]
        public JsonResult Create(FormCollection form)
        {
            try
            {
                // A missing form field makes Trim throw NullReferenceException; the catch then
                // returns the generic failure alert.
                string userName = form["Username"].Trim();
                string userEmail = form["Email"].Trim();

                // Username is checked before email, so when both are taken only the username
                // message is returned.
                bool isExitsUserName = unitOfWork.UserRepository.GetUsers().Any(p => p.Username == userName);
                bool isExitEmail = unitOfWork.UserRepository.GetUsers().Any(p => p.Email == userEmail);
                if (isExitsUserName)
                {
                    AlertModel item = new AlertModel();
                    item.result = false;
                    item.alert = "Username đã tồn tại";
                    return Json(item, JsonRequestBehavior.AllowGet);
                }
                if (isExitEmail)
                {
                    AlertModel item = new AlertModel();
                    item.result = false;
                    item.alert = "Địa chỉ Email đã tồn tại";
                    return Json(item, JsonRequestBehavior.AllowGet);
                }
                var user = new User();

                user.Username = userName;
                // Only the EncryptString output is stored. UserChangePass compares against this
                // value, so EncryptString must give the same output for the same input.
                user.Password = Common.Command.EncryptString(form["Password"].Trim());
                user.FirstName = form["FirstName"].Trim();
                user.LastName = form["LastName"].Trim();
                user.Email = userEmail;
                user.Address = form["Address"].Trim();
                user.PhoneNo = form["PhoneNo"].Trim();
                user.Company = form["Company"].Trim();
                // A Role value that is not an integer makes int.Parse throw, which ends in the
                // generic failure alert.
                user.RoleId = int.Parse(form["Role"]);
                // New accounts start active, in the vi-VN language and offline, with creator and
                // updater both set to the session user's Id.
                user.IsActive = true;
                user.LanguageAbbreviation = "vi-VN";
                user.UserState = (int)MireTec.Common.UserStateConstants.offline;
                user.DateCreate = DateTime.Now;
                // If the session holds no UserModel, the cast or the Id access throws before
                // InsertUser, so nothing is saved.
                user.CreateBy = ((UserModel)Session["User"]).Id;
                user.DateUpdate = DateTime.Now;
                user.UpdateBy = ((UserModel)Session["User"]).Id;
                unitOfWork.UserRepository.InsertUser(user);
                unitOfWork.UserRepository.Save();
                AlertModel item1 = new AlertModel();
                item1.result = true;
                item1.alert = "Cập nhật thông tin thành công";
                return Json(item1, JsonRequestBehavior.AllowGet);
                
            }
            catch (Exception)
            {
                AlertModel item = new AlertModel();
                item.result = false;
                item.alert = "Lỗi cập nhật thông tin";
                return Json(item, JsonRequestBehavior.AllowGet);
 
            }
        }

        //GET: /User/Edit/5
        [HttpGet]
        public ActionResult Edit(int id)
        {
            // An unknown id gives 404 rather than an empty form.
            User user = unitOfWork.UserRepository.GetUserByID(id);
            if (user == null)
            {
                return HttpNotFound();
            }
            var roleList = unitOfWork.RoleRepository.GetRoles().Where(r => r.RoleId != 1);
            ViewBag.RoleList = roleList;
            return View(user);
        }
        
        //POST: /User/Edit
        [ValidateAntiForgeryToken]
        [HttpPost]
        public JsonResult Edit(FormCollection form)
        {
            try
            {
                // UserId comes from the posted form, not the route, so the form must include it as
                // a field.
                int userId = int.Parse(form["UserId"]);
                var user = unitOfWork.UserRepository.GetUserByID(userId);
                if (user == null)
                {
                    AlertModel item1 = new AlertModel();
                    item1.result = false;
                    item1.alert = "Lỗi cập nhật thông tin";
                    return Json(item1, JsonRequestBehavior.AllowGet);
                }
                string password = form["Password"].Trim();
                // A blank password field keeps the stored password; only a non-empty value is
                // encrypted and replaces it.
                if (!String.IsNullOrEmpty(password))
                {
                    user.Password = Common.Command.EncryptString(password);
                }
                string userEmail = form["Email"].Trim();
                // The user being edited is excluded from the email check, so keeping one's own
                // email is allowed.
                bool isExitEmail = unitOfWork.UserRepository.GetUsers().Any(p => p.Email == userEmail && p.Id != userId);
                if (isExitEmail)
                {
                    // This return comes before Save, so no change from this request is persisted,
                    // not even a new password set above.
                    AlertModel item = new AlertModel();
                    item.result = false;
                    item.alert = "Địa chỉ Email đã tồn tại";
                    return Json(item, JsonRequestBehavior.AllowGet);
                }
                user.FirstName = form["FirstName"].Trim();
                user.LastName = form["LastName"].Trim();
                user.Email = userEmail;
                // Edit can change the role but never the username.
                user.RoleId = int.Parse(form["Role"]);
                user.Address = form["Address"].Trim();
                user.PhoneNo = form["PhoneNo"].Trim();
                user.Company = form["Company"].Trim();
                user.DateUpdate = DateTime.Now;
                user.UpdateBy = ((UserModel)Session["User"]).Id;
                unitOfWork.UserRepository.UpdateUser(user);
                unitOfWork.UserRepository.Save();
                AlertModel item2 = new AlertModel();
                item2.result = true;
                item2.alert = "Cập nhật thông tin thành công";
                return Json(item2, JsonRequestBehavior.AllowGet);
            }
            catch (Exception)
            {
                AlertModel item = new AlertModel();
                item.result = false;
                item.alert = "Lỗi cập nhật thông tin";
                return Json(item, JsonRequestBehavior.AllowGet);
            }
        }

        public ActionResult ChangePassword()
        {
            return View();
        }

        [HttpPost]
        public ActionResult ChangePassword(FormCollection form)
        {
            try
            {
                // Missing fields become empty strings, so an absent old password is compared as
                // the encryption of "".
                string oldPass = form["oldPass"] == null ? "" : form["oldPass"].Trim();
                string newPass = form["newPass"] == null ? "" : form["newPass"].Trim();
                // A false result means the encrypted old password did not match; exceptions go to
                // the catch with a separate message.
                bool result = UserChangePass(oldPass, newPass);
                if (result == true)
                {
                    // The outcome is passed through TempData, and the same ChangePassword view is
                    // rendered again.
                    TempData["success"] = "Mật khẩu đã được thay đổi thành công!";
                    return View();
                }
                else
                {
                    TempData["error"] = "Mật khẩu hiện tại không đúng hoặc không chính xác vui lòng nhập chính xác!";
                    return View();
                }
            }
            catch
            {
                TempData["error"] = "Thay đổi mật khẩu thất bại";
                return View();
            }
        }
        //GET: /User/Info
        [HttpGet]
        public ActionResult Info()
        {
            var user = (UserModel)Session["User"];
            int roleId = int.Parse(user.RoleId.ToString());
            // The role name comes from the session's RoleId, which may differ from the stored role
            // if an admin changed it after login.
            ViewBag.RoleName = unitOfWork.RoleRepository.GetRoleByID(roleId).Name;
            User u = unitOfWork.UserRepository.GetUserByID(user.Id);
            return View(u);
        }

        //POST: /User/Info
        [HttpPost]
        [ValidateAntiForgeryToken]
        public JsonResult Info(FormCollection form)
        {
            try
            {
                // Profile edits always target the session user's own record; no id is read from
                // the form.
                var sessionUser = (UserModel)Session["User"];
                int userId = sessionUser.Id;
                var user = unitOfWork.UserRepository.GetUserByID(userId);
                if (user == null)
                {
                    AlertModel item1 = new AlertModel();
                    item1.result = false;
                    item1.alert = "Lỗi cập nhật thông tin";
                    return Json(item1, JsonRequestBehavior.AllowGet);
                }
                string userEmail = form["Email"].Trim();
                bool isExitEmail = unitOfWork.UserRepository.GetUsers().Any(p => p.Email == userEmail && p.Id != userId);
                if (isExitEmail)
                {
                    AlertModel item = new AlertModel();
                    item.result = false;
                    item.alert = "Địa chỉ Email đã tồn tại";
                    return Json(item, JsonRequestBehavior.AllowGet);
                }
                // Unlike Edit, this form leaves role and password unchanged.
                user.FirstName = form["FirstName"].Trim();
                user.LastName = form["LastName"].Trim();
                user.Email = userEmail;
                user.Address = form["Address"].Trim();
                user.Company = form["Company"].Trim();
                user.PhoneNo = form["PhoneNo"].Trim();
                user.DateUpdate = DateTime.Now;
                // The user is recorded as the updater of their own record.
                user.UpdateBy = user.Id;
                unitOfWork.UserRepository.UpdateUser(user);
                unitOfWork.UserRepository.Save();
                AlertModel item2 = new AlertModel();
                item2.result = true;
                item2.alert = "Cập nhật thông tin thành công";
                return Json(item2, JsonRequestBehavior.AllowGet);
            }
            catch (Exception)
            {
                AlertModel item = new AlertModel();
                item.result = false;
                item.alert = "Lỗi cập nhật thông tin";
                return Json(item, JsonRequestBehavior.AllowGet);
            }
        }

        private bool UserChangePass(string oldPass, string newPass)
        {
            // The typed old password is encrypted first, because only encrypted values are stored
            // and compared.
            string encodeOldPass = Common.Command.EncryptString(oldPass);
            var u = (UserModel)Session["User"];
            // The record is looked up by the session username, not by Id.
            var user = unitOfWork.UserRepository.GetUserByUsername(u.Username);
            if (user.Password == encodeOldPass)
            {
                newPass = Common.Command.EncryptString(newPass);
                user.Password = newPass;
                unitOfWork.UserRepository.UpdateUser(user);
                unitOfWork.UserRepository.Save();
                return true;
            }
            else
            {
                return false;
            }
        }
        //POST: /User/Active/5
        [HttpPost]
        public ActionResult Active(int id)
        {
            var user = unitOfWork.UserRepository.GetUserByID(id);
            if (user == null)
            {
                return HttpNotFound();
            }
            // Toggles the flag; a null IsActive fails the == true test and becomes true.
            user.IsActive = user.IsActive == true ? false : true;
            unitOfWork.UserRepository.UpdateUser(user);
            unitOfWork.UserRepository.Save();
            // The response is the CSS class string for the status button, green when active and
            // default when inactive, so the page can restyle it without reloading.
            if ((bool)user.IsActive)
                return Json("status btn btn-circle btn-success");
            else return Json("status btn btn-circle btn-default");
        }

        //POST: /User/Delete
        [HttpPost]
        public JsonResult Delete(int id)
        {
            AlertModel item = new AlertModel();
            var user = (UserModel)Session["User"];
            // An admin cannot delete the account they are logged in with; this compares the
            // requested id with the session user's Id.
            if (id == user.Id)
            {
                item.result = false;
                item.alert = "Không thể xóa tài khoản của chính bạn";
                return Json(item, JsonRequestBehavior.AllowGet);
            }
            unitOfWork.UserRepository.DeleteUser(id);
            unitOfWork.UserRepository.Save();
            item.result = true;
            item.alert = "Xóa thông tin thành công";
            return Json(item, JsonRequestBehavior.AllowGet);
        }
    }
}
