/*
 * Admin actions that edit site settings. These cover the logo, banner and menu colour held in
 * config rows, the width and height of image size settings, and footer and video content stored as
 * Module rows with Ids 2 and 3. Each action loads entities through a UnitOfWork repository,
 * changes them in place and saves through the same repository. The video module, Id 3, also
 * reaches the footer view, and the GET Video action creates it when it does not exist.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using MireTec.DAL;
using MireTec.Models;
using MireTec.Common;

namespace MireTec.Areas.Admin.Controllers
{
    public class ModuleController : BaseController
    {
        private UnitOfWork unitOfWork = null;
        public ModuleController() : this(new UnitOfWork()) { }
        public ModuleController(UnitOfWork uow)
        {
            unitOfWork = uow;
        }

        public ActionResult LogoBanner()
        {
            var entities = unitOfWork.ConfigRepository.GetConfigs();
            var model = new ConfigModel(entities);
            // Only the "large" key is kept for logo and banner, so the view gets one size setting
            // per module.
            var imageConfigs = unitOfWork.ImageConfigRepository.GetImageConfigs().Where(p => (p.Module == "logo" && p.Key == "large") || (p.Module == "banner" && p.Key == "large"));
            ViewBag.ImageConfigs = imageConfigs;
            return View(model);
        }

        [HttpPost]
        public ActionResult LogoBanner(FormCollection form, IEnumerable<HttpPostedFileBase> files)
        {
            // Logo and Banner carry the current file names, which name the old files to delete
            // when replacements arrive. Trim throws if a field is absent.
            string logo = form["Logo"].Trim();
            string banner = form["Banner"].Trim();
            string ColorMenu = form["ColorMenu"].Trim();

            // The colour, logo and banner changes are made on these same entities and written by
            // one UpdateConfig and Save.
            var entities = unitOfWork.ConfigRepository.GetConfigs();
            //Update Color Menu
            entities.Where(c => c.Id == "ColorMenu").Single().Value = ColorMenu;
            //Update Logo Picture
            if (files != null)
            {
                try
                {
                    // Files are read by position: index 0 must be the logo input and index 1 the
                    // banner input. The files parameter only decides whether this block runs.
                    HttpPostedFileBase file = Request.Files[0];
                    // An empty FileName means that input was left blank, so the existing image and
                    // config value stay.
                    if (!String.IsNullOrEmpty(file.FileName))
                    {
                        string nameFile = file.FileName;
                        var pathSave = Server.MapPath("~/Images/Logo/");
                        // The old file is deleted first. GetNameImage then supplies the stored
                        // name, which also becomes the config value.
                        Command.DeleteImage(pathSave, logo);
                        nameFile = Command.GetNameImage(file);
                        Command.SaveImage(pathSave, nameFile, file, "logo");
                        entities.Where(c => c.Id == "Logo").Single().Value = nameFile;
                    }

                    HttpPostedFileBase file1 = Request.Files[1];
                    if (!String.IsNullOrEmpty(file1.FileName))
                    {
                        string nameFile = file1.FileName;
                        var pathSave = Server.MapPath("~/Images/Banner/");
                        Command.DeleteImage(pathSave, banner);
                        nameFile = Command.GetNameImage(file1);
                        Command.SaveImage(pathSave, nameFile, file1, "banner");
                        entities.Where(c => c.Id == "Banner").Single().Value = nameFile;
                    }
                }
                catch (Exception ex)
                {

                    // Rethrowing means nothing is saved when an upload fails, because Save runs
                    // only after this block.
                    throw ex;
                }
            }
            unitOfWork.ConfigRepository.UpdateConfig(entities);
            unitOfWork.ConfigRepository.Save();
            // The page is rendered again from the updated entities rather than redirected.
            var model = new ConfigModel(entities);
            var imageConfigs = unitOfWork.ImageConfigRepository.GetImageConfigs().Where(p => (p.Module == "logo" && p.Key == "large") || (p.Module == "banner" && p.Key == "large"));
            ViewBag.ImageConfigs = imageConfigs;
            return View(model);
        }

        [HttpPost]
        public JsonResult UpdateWidth(FormCollection form)
        {
            string name = form["name"].Trim();
            string value = form["value"].Trim();
            // pk selects the ImageConfig row. A pk or value that does not parse as an integer
            // throws before anything is saved.
            int pk = int.Parse(form["pk"]);
            var entity = unitOfWork.ImageConfigRepository.GetImageConfigByID(pk);
            entity.Width = int.Parse(value);
            unitOfWork.ImageConfigRepository.UpdateImageConfig(entity);
            unitOfWork.ImageConfigRepository.Save();

            // The reply reports success whenever it is reached, since any failure above throws
            // instead.
            var alert = new AlertModel();
            alert.result = true;
            alert.alert = "Cập nhật thành công!";
            return Json(alert, JsonRequestBehavior.AllowGet);

        }

        /// <summary>
        /// Same flow as UpdateWidth, writing Height instead.
        /// </summary>
        [HttpPost]
        public JsonResult UpdateHeight(FormCollection form)
        {
            string name = form["name"].Trim();
            string value = form["value"].Trim();
            int pk = int.Parse(form["pk"]);
            var entity = unitOfWork.ImageConfigRepository.GetImageConfigByID(pk);
            entity.Height = int.Parse(value);
            unitOfWork.ImageConfigRepository.UpdateImageConfig(entity);
            unitOfWork.ImageConfigRepository.Save();
            var alert = new AlertModel();
            alert.result = true;
            alert.alert = "Cập nhật thành công!";
            return Json(alert, JsonRequestBehavior.AllowGet);

        }

        public ActionResult Footer()
        {
            // Module 2 is the footer model. Module 3, the video module, goes to the view as
            // ViewBag.result2.
            var module = unitOfWork.ModuleRepository.GetModuleByID(2);
            var secondModule = unitOfWork.ModuleRepository.GetModuleByID(3);
            ViewBag.result2 = secondModule;
            return View(module);
        }

        /// <summary>
        /// ValidateInput(false) lets the posted names and values contain HTML, which is stored as
        /// sent.
        /// </summary>
        [HttpPost]
        [ValidateInput(false)]
        public ActionResult Footer(FormCollection collection)
        {
            var module = unitOfWork.ModuleRepository.GetModuleByID(2);
            module.Name = collection["Name1"];
            module.Value = collection["Value1"];
            var secondModule = unitOfWork.ModuleRepository.GetModuleByID(3);
            secondModule.Name = collection["Name2"];
            secondModule.Value = collection["Value2"];
            // Both modules are updated before a single Save, so they are written together.
            unitOfWork.ModuleRepository.UpdateModule(module);
            unitOfWork.ModuleRepository.UpdateModule(secondModule);
            unitOfWork.ModuleRepository.Save();
            return RedirectToAction("Index", "Home");

        }
        public ActionResult Video()
        {
            var module = unitOfWork.ModuleRepository.GetModuleByID(3);
            // When module 3 is missing, it is created with the localized Video name, so later GET
            // and POST calls find it.
            if (module == null)
            {
                var entity = new Module();
                entity.Id = 3;
                entity.Name = Resources.Resource.Video;
                entity.DateCreate = DateTime.Now;
                entity.DateUpdate = DateTime.Now;

                unitOfWork.ModuleRepository.InsertModule(entity);
                unitOfWork.ModuleRepository.Save();
                return View(entity);
            }
            else
                return View(module);

        }


        [HttpPost]
        [ValidateInput(false)]
        public ActionResult Video(Module module)
        {
            // Id is set to 3 so the bound model always updates the video module, whatever id was
            // posted.
            module.Id = 3;
            module.DateUpdate = DateTime.Now;
            unitOfWork.ModuleRepository.UpdateModule(module);
            unitOfWork.ModuleRepository.Save();
            return View(module);
        }


    }
}
