/*
 * Admin pages for slider and partner entries: a list filtered by position, plus create, edit,
 * active toggle and delete. Each action reads and writes through the SliderPartnerRepository of
 * the controller's unitOfWork and saves right after its change. Uploaded images are stored under
 * ~/Images/sliderpartner/ by the Command helpers, and the entry keeps only the generated file
 * name. Delete uses that name to remove the image from the folder and from its thumb and medium
 * subfolders.
 */
using System;
using System.Web;
using System.Web.Mvc;
using MireTec.DAL;
using System.Web.UI;
using System.Drawing;
using System.Data;
using MireTec.Common;
using MireTec.Models;
using System.Linq;

namespace MireTec.Areas.Admin.Controllers
{
    public class SliderPartnerController : BaseController
    {
        private UnitOfWork unitOfWork;

        public SliderPartnerController()
            : this(new UnitOfWork())
        {
        }

        public SliderPartnerController(UnitOfWork uow)
        {
            unitOfWork = uow;
        }

        /// <summary>
        /// A cateId of -1, the default, lists every entry; any other value keeps only entries whose
        /// Position equals it, so cateId 2 shows Position 2. The filter goes back to the view as
        /// ViewBag.CateId, and any exception redirects to Home Index.
        /// </summary>
        public ActionResult Index(int cateId = -1)
        {
            try
            {
                var sp = cateId != -1 ? unitOfWork.SliderPartnerRepository.GetSliderPartners().Where(s => s.Position == cateId) : unitOfWork.SliderPartnerRepository.GetSliderPartners();
                ViewBag.CateId = cateId;
                return View(sp);
            }
            catch (Exception)
            {
                return RedirectToAction("Index", "Home");
            }
        }

        public ActionResult Create()
        {
            return View();
        }

        /// <summary>
        /// int.Parse and DateTime.Parse throw on a missing or malformed Category, DatePost or
        /// DateExpire, and nothing here catches that. A new entry starts active, with the session
        /// user as both creator and updater at the same time.
        /// </summary>
        [HttpPost]
        [ValidateAntiForgeryToken]
        public ActionResult Create(FormCollection form, HttpPostedFileBase files)
        {
            SliderPartner slider = new SliderPartner();
            slider.Title = form["Title"];
            slider.Link = form["Link"];
            slider.Caption = form["Caption"];
            slider.Position = int.Parse(form["Category"]);
            slider.DatePost = DateTime.Parse(form["DatePost"]);
            slider.DateExpire = DateTime.Parse(form["DateExpire"]);
            slider.Active = true;
            slider.DateCreate = DateTime.Now;
            slider.CreateBy = ((UserModel)Session["User"]).Id;
            slider.DateUpdate = DateTime.Now;
            slider.UpdateBy = ((UserModel)Session["User"]).Id;
            if (files != null)
            {
                try
                {
                    // The file saved is the first one in Request.Files; the files parameter only
                    // decides whether to look.
                    HttpPostedFileBase file = Request.Files[0];

                    if (!String.IsNullOrEmpty(file.FileName))
                    {
                        string path = Server.MapPath("~/Images/sliderpartner/");
                        // Only the name from GetNameImage is kept on the entry, and Delete later
                        // joins it to the folder paths.
                        string filename = Command.GetNameImage(file);
                        Command.SaveImage(path, filename, file, "slider");
                        slider.Image = filename;
                    }
                }
                catch (Exception ex)
                {
                    throw (ex);
                }
            }
            unitOfWork.SliderPartnerRepository.InsertSliderPartner(slider);
            unitOfWork.SliderPartnerRepository.Save();
            return RedirectToAction("Index", "SliderPartner");
        }

        public ActionResult Edit(int id)
        {
            SliderPartner sp = unitOfWork.SliderPartnerRepository.GetSliderPartnerByID(id);
            if (sp == null)
            {
                return HttpNotFound();
            }
            return View(sp);
        }

        /// <summary>
        /// Finds the entry by the Id form field and overwrites its title, link, caption, position
        /// and dates. Active and the creation fields keep their values, and the old image stays
        /// unless a named file is uploaded.
        /// </summary>
        [HttpPost]
        [ValidateAntiForgeryToken]
        public ActionResult Edit(FormCollection form, HttpPostedFileBase files)
        {
            int id = int.Parse(form["Id"]);
            SliderPartner slider = unitOfWork.SliderPartnerRepository.GetSliderPartnerByID(id);
            if (slider == null)
            {
                return HttpNotFound();
            }
            slider.Title = form["Title"];
            slider.Link = form["Link"];
            slider.Caption = form["Caption"];
            slider.Position = int.Parse(form["Category"]);
            slider.DatePost = DateTime.Parse(form["DatePost"]);
            slider.DateExpire = DateTime.Parse(form["DateExpire"]);
            if (files != null)
            {
                try
                {
                    HttpPostedFileBase file = Request.Files[0];

                    if (!String.IsNullOrEmpty(file.FileName))
                    {
                        string path = Server.MapPath("~/Images/sliderpartner/");
                        // The old image is deleted once the new one is saved.
                        string filename = Command.GetNameImage(file);
                        Command.SaveImage(path, filename, file, "slider");
                        Command.DeleteImage(path, slider.Image);
                        slider.Image = filename;
                    }
                }
                catch (Exception ex)
                {
                    throw (ex);
                }
            }
            slider.DateUpdate = DateTime.Now;
            slider.UpdateBy = ((UserModel)Session["User"]).Id;
            unitOfWork.SliderPartnerRepository.UpdateSliderPartner(slider);
            unitOfWork.SliderPartnerRepository.Save();
            return RedirectToAction("Index", "SliderPartner");
        }

        /// <summary>
        /// Flips Active: true becomes false, and anything else becomes true. The reply is the CSS
        /// class string for the status button that matches the new state.
        /// </summary>
        [HttpPost]
        public ActionResult Active(int id)
        {
            SliderPartner sp = unitOfWork.SliderPartnerRepository.GetSliderPartnerByID(id);
            if (sp == null)
            {
                return HttpNotFound();
            }
            sp.Active = sp.Active == true ? false : true;
            unitOfWork.SliderPartnerRepository.UpdateSliderPartner(sp);
            unitOfWork.SliderPartnerRepository.Save();
            return sp.Active == true ? Json("status btn btn-circle btn-success") : Json("status btn btn-circle btn-default");
        }

        /// <summary>
        /// id falls back to 0 when it is not posted, and an unknown id gives 404. The image is
        /// removed from the main folder and its thumb and medium subfolders before the record is
        /// deleted and saved; the reply is JSON true.
        /// </summary>
        [HttpPost]
        public ActionResult Delete(int id = 0)
        {
            SliderPartner sp = unitOfWork.SliderPartnerRepository.GetSliderPartnerByID(id);
            if (sp == null)
            {
                return HttpNotFound();
            }
            string path = Server.MapPath("~/Images/sliderpartner/" + sp.Image);
            Command.DeleteFile(path);
            path = Server.MapPath("~/Images/sliderpartner/thumb/" + sp.Image);
            Command.DeleteFile(path);
            path = Server.MapPath("~/Images/sliderpartner/medium/" + sp.Image);
            Command.DeleteFile(path);
            unitOfWork.SliderPartnerRepository.DeleteSliderPartner(id);
            unitOfWork.SliderPartnerRepository.Save();
            return Json(true);
        }
    }
}
