/*
 * Serves the admin site-settings pages: a settings form backed by key/value config rows, plus
 * inline edits for image-size configs. The POST form handler replaces the logo and banner images
 * when files are uploaded. It then copies each form field into the config row with the matching Id
 * and saves all rows at once before re-rendering the form. The image-config actions load one
 * ImageConfig by key, change a single field or toggle IsRatio, save, and answer with JSON. All
 * reads and writes go through the one UnitOfWork held by the controller.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using System.Web.UI;
using MireTec.DAL;
using MireTec.Models;
using MireTec.Common;


namespace MireTec.Areas.Admin.Controllers
{
    public class ConfigController : BaseController
    {
        /// <summary>
        /// Chains to the other constructor with a fresh UnitOfWork for this instance.
        /// </summary>
        public ConfigController()
            : this(new UnitOfWork())
        {
        }

        /// <summary>
        /// Assigned by the constructor; every action's repository calls and Save go through it.
        /// </summary>
        private UnitOfWork unitOfWork = null;

        public ConfigController(UnitOfWork uow)
        {
            unitOfWork = uow;
        }

        public ActionResult Index()
        {
            // ConfigModel is built from the whole set of config rows that the form edits.
            var configs = unitOfWork.ConfigRepository.GetConfigs();
            var model = new ConfigModel(configs);
            return View(model);
        }

        [HttpPost]
        public ActionResult Index(ConfigModel config, IEnumerable<HttpPostedFileBase> files)
        {
            // The config rows are loaded once and changed in memory; nothing is written until
            // UpdateConfig and Save at the end.
            var configs = unitOfWork.ConfigRepository.GetConfigs();

            if (files != null)
            {
                try
                {
                    // The files parameter is only checked for null. The uploads are then read by
                    // position from Request.Files, the first as the logo and the second as the
                    // banner, and an empty file name means that slot was left blank.
                    var fileBase = Request.Files[0];
                    if (!string.IsNullOrEmpty(fileBase.FileName))
                    {
                        string fileName = fileBase.FileName;
                        string path = Server.MapPath("~/Images/Logo/");
                        // The old image named in the Logo row is deleted first; then the new file
                        // gets a generated name, is saved, and that name is written back to the
                        // row.
                        Command.DeleteImage(path, configs.Where(c => c.Id == "Logo").Single().Value);
                        fileName = Command.GetNameImage(fileBase);
                        Command.SaveImage(path, fileName, fileBase, "logo");
                        configs.Where(c => c.Id == "Logo").Single().Value = fileName;
                    }
                    fileBase = Request.Files[1];
                    if (!string.IsNullOrEmpty(fileBase.FileName))
                    {
                        string fileName = fileBase.FileName;
                        string path = Server.MapPath("~/Images/Banner/");
                        // Same sequence as the logo, using the Banner row and the Banner folder.
                        Command.DeleteImage(path, configs.Where(c => c.Id == "Banner").Single().Value);
                        fileName = Command.GetNameImage(fileBase);
                        Command.SaveImage(path, fileName, fileBase, "banner");
                        configs.Where(c => c.Id == "Banner").Single().Value = fileName;
                    }
                }
                catch (Exception e)
                {
                    throw e;
                }
            }

            // A blank password field keeps the stored PasswordEmail value, so saving the form
            // without retyping the password does not erase it.
            if (string.IsNullOrEmpty(config.Password))
            {
                config.Password = configs.Any(c => c.Id == "PasswordEmail") ? configs.Where(c => c.Id == "PasswordEmail").Single().Value : null;
            }
            // Each Single call needs exactly one row with that Id and throws if the row is missing
            // or repeated.
            configs.Where(c => c.Id == "EmailSite").Single().Value = config.EmailSite;
            configs.Where(c => c.Id == "PhoneSite").Single().Value = config.PhoneSite;
            configs.Where(c => c.Id == "SeoDescription").Single().Value = config.SeoDescription;
            configs.Where(c => c.Id == "Message").Single().Value = config.Message;
            configs.Where(c => c.Id == "EmailSend").Single().Value = config.EmailSend;
            configs.Where(c => c.Id == "PasswordEmail").Single().Value = config.Password;
            configs.Where(c => c.Id == "Port").Single().Value = config.Port;
            configs.Where(c => c.Id == "Protocol").Single().Value = config.Protocol;
            configs.Where(c => c.Id == "Server").Single().Value = config.Server;
            configs.Where(m => m.Id == "Title").Single().Value = config.Title;
            unitOfWork.ConfigRepository.UpdateConfig(configs);
            unitOfWork.ConfigRepository.Save();
            // The view is rebuilt from the updated rows, not from the posted model.
            var model = new ConfigModel(configs);
            return View(model);
        }


        [ChildActionOnly]
        public PartialViewResult ImageConfig()
        {
            // Renders only inside another view and lists rows with the highest Id first.
            var data = unitOfWork.ImageConfigRepository.GetImageConfigs().OrderByDescending(i => i.Id);
            return PartialView(data);
        }

        [HttpPost]
        public JsonResult UpdateWidth(FormCollection form)
        {
            var name = form["name"].Trim();
            string value = form["value"].Trim();
            int pk = Int32.Parse(form["pk"]);
            var entity = unitOfWork.ImageConfigRepository.GetImageConfigByID(pk);
            // Int32.Parse throws on an empty or non-numeric value, so the width is left unchanged
            // in that case.
            entity.Width = Int32.Parse(value);
            unitOfWork.ImageConfigRepository.UpdateImageConfig(entity);
            unitOfWork.ImageConfigRepository.Save();
            var alert = new AlertModel();
            alert.result = true;
            alert.alert = "Cập nhật thành công!";
            return Json(alert, JsonRequestBehavior.AllowGet);
        }

        [HttpPost]
        public JsonResult UpdateHeight(FormCollection form)
        {
            var name = form["name"].Trim();
            string value = form["value"].Trim();
            int pk = Int32.Parse(form["pk"]);
            var entity = unitOfWork.ImageConfigRepository.GetImageConfigByID(pk);
            // Works like UpdateWidth but sets Height.
            entity.Height = Int32.Parse(value);
            unitOfWork.ImageConfigRepository.UpdateImageConfig(entity);
            unitOfWork.ImageConfigRepository.Save();
            var alert = new AlertModel();
            alert.result = true;
            alert.alert = "Cập nhật thành công!";
            return Json(alert, JsonRequestBehavior.AllowGet);
        }

        [HttpPost]
        public ActionResult Active(int id)
        {
            ImageConfig entity = unitOfWork.ImageConfigRepository.GetImageConfigByID(id);
            // A null IsRatio becomes true; otherwise the flag is flipped. The returned string is
            // the status button's CSS class.
            if (entity.IsRatio == null)
            {
                entity.IsRatio = true;
            }
            else
            {
                entity.IsRatio = !entity.IsRatio;
            }
            unitOfWork.ImageConfigRepository.UpdateImageConfig(entity);
            unitOfWork.ImageConfigRepository.Save();
            if (entity.IsRatio == true)
            {
                return Json("status btn btn-circle btn-success");
            }
            return Json("status btn btn-circle btn-default");
        }


        [HttpPost]
        public ActionResult Delete(string module)
        {
            var alert = new AlertModel();
            // Removes every image config of the given module and saves after each deletion. The
            // success alert is returned even when no row matched.
            var imageConfigs = unitOfWork.ImageConfigRepository.GetImageConfigs().Where(i => i.Module == module);
            foreach (var item in imageConfigs)
            {
                unitOfWork.ImageConfigRepository.DeleteImageConfig(item.Id);
                unitOfWork.ImageConfigRepository.Save();
            }
            alert.result = true;
            alert.alert = "Thành công";
            return Json(alert, JsonRequestBehavior.AllowGet);
        }
    }
}
