/*
 * Admin controller for news items: it lists them, optionally by category, creates and edits them
 * with an uploaded image and attachment, flips their active and hot flags, and deletes them along
 * with their files on disk. Every action works through one UnitOfWork held for the controller's
 * life, and each write calls the news repository and then its Save. Uploads are read from
 * Request.Files by position: index 0 is the image and index 1 is the attachment. Images live under
 * ~/Images/news/ and attachments under ~/Files/news/{news id}/.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity.Infrastructure;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using MireTec.Common;
using MireTec.DAL;

namespace MireTec.Areas.Admin.Controllers
{
    public class NewsController : BaseController
    {
        private readonly UnitOfWork unitOfWork;

        /// <summary>
        /// Builds its own UnitOfWork; the second constructor takes one supplied by the caller
        /// instead.
        /// </summary>
        public NewsController() : this(new UnitOfWork())
        {
        }

        public NewsController(UnitOfWork uow)
        {
            unitOfWork = uow;
        }

        public ActionResult Index(int newsCateId = -1)
        {
            // A newsCateId of -1, the default, lists all news; any other value lists only that
            // category's news.
            var model = newsCateId == -1 ? unitOfWork.NewsRepository.GetNews() : unitOfWork.NewsRepository.GetNews(newsCateId);
            ViewBag.NewsCateId = newsCateId;
            return View(model);
        }

        #region ADD

        public ActionResult Create()
        {
            // Only top-level categories, those with no IdParent, are offered for selection.
            var newsCates = unitOfWork.NewsCategoryRepository.GetNewsCategories().Where(c => !c.IdParent.HasValue);
            ViewBag.NewsCategories = newsCates;
            return View();
        }

        [ValidateInput(false)]
        [HttpPost]
        public ActionResult Create(News news, IEnumerable<HttpPostedFileBase> files)
        {
            // Only null is checked on files; the code then indexes Request.Files at 0 and 1, so
            // the form must post the image input first and the attachment input second.
            if (files != null)
            {
                try
                {
                    var file = Request.Files[0];
                    if (!string.IsNullOrEmpty(file.FileName))
                    {
                        var fileName = Command.GetNameImage(file);
                        var pathImage = Server.MapPath("~/Images/news/");
                        // Removes the file named by news.Image before the new image is saved and
                        // its generated name stored in news.Image.
                        Command.DeleteFile(string.Format("{0}\\{1}", pathImage, Path.GetFileName(news.Image)));
                        Command.SaveImage(pathImage, fileName, file, "news");
                        news.Image = fileName;
                    }
                    file = Request.Files[1];
                    if (!string.IsNullOrEmpty(file.FileName))
                    {
                        // Only the bare file name is recorded here; the bytes are written after
                        // the insert.
                        news.AttachedFile = Path.GetFileName(file.FileName);
                    }
                }
                catch (Exception e)
                {
                    throw e;
                }

            }
            // A new item always starts active, with creation and update times set to the same
            // moment.
            news.Active = true;
            news.DateCreate = DateTime.Now;
            news.DateUpdate = DateTime.Now;
            unitOfWork.NewsRepository.InsertNews(news);
            unitOfWork.NewsRepository.Save();
            // The attachment goes in the folder of the news' own id, known only after the insert.
            if (news.AttachedFile != null)
            {
                // Reuses the second uploaded file, the same one whose name was recorded above.
                Command.SaveFile(Server.MapPath("~/Files/news/" + news.Id), news.AttachedFile, Request.Files[1]);
            }

            return RedirectToAction("Index");
        }

        #endregion

        #region EDIT

        public ActionResult Edit(int id)
        {
            var model = unitOfWork.NewsRepository.GetNewsByID(id);
            if (model == null)
            {
                return HttpNotFound();
            }
            var newsCates = unitOfWork.NewsCategoryRepository.GetNewsCategories().Where(c => !c.IdParent.HasValue);
            ViewBag.NewsCategories = newsCates;
            return View(model);
        }

        [ValidateInput(false)]
        [HttpPost]
        public ActionResult Edit(News news, IEnumerable<HttpPostedFileBase> files)
        {
            if (files != null)
            {
                try
                {
                    // Same fixed positions as in Create: index 0 is the image, index 1 the
                    // attachment.
                    var file = Request.Files[0];
                    if (!string.IsNullOrEmpty(file.FileName))
                    {
                        var fileName = Command.GetNameImage(file);
                        var pathImage = Server.MapPath("~/Images/news/");
                        Command.DeleteFile(string.Format("{0}\\{1}", pathImage, Path.GetFileName(news.Image)));
                        Command.SaveImage(pathImage, fileName, file, "news");
                        news.Image = fileName;
                    }
                    file = Request.Files[1];
                    if (!string.IsNullOrEmpty(file.FileName))
                    {
                        var fileName = Path.GetFileName(file.FileName);
                        // The folder comes from news.Id as posted with the form, so the attachment
                        // folder matches the one Create used for this id.
                        var path = Server.MapPath("~/Files/news/" + news.Id);
                        // The old attachment is removed before the new one is written under its
                        // bare name.
                        Command.DeleteFile(string.Format("{0}\\{1}", path, Path.GetFileName(news.AttachedFile)));
                        Command.SaveFile(path, fileName, file);
                        news.AttachedFile = fileName;
                    }
                }
                catch (Exception)
                {
                    throw;
                }

            }
            // Only DateUpdate is refreshed; the posted model is passed to UpdateNews as it stands.
            news.DateUpdate = DateTime.Now;
            unitOfWork.NewsRepository.UpdateNews(news);
            unitOfWork.NewsRepository.Save();
            return RedirectToAction("Index");
        }

        #endregion

        #region ACTIVE / NO ACTIVE

        [HttpPost]
        public ActionResult Active(int id)
        {
            var news = unitOfWork.NewsRepository.GetNewsByID(id);
            if (news == null)
            {
                return HttpNotFound();
            }
            // Toggle: true becomes false, while false or null becomes true.
            news.Active = news.Active == true ? !news.Active : true;
            unitOfWork.NewsRepository.UpdateNews(news);
            unitOfWork.NewsRepository.Save();
            // Returns the button's new CSS class string, so the page can restyle it without a
            // reload.
            return news.Active == true ? Json("status btn btn-circle btn-success") : Json("status btn btn-circle btn-default");
        }

        [HttpPost]
        public ActionResult IsHot(int id)
        {
            var news = unitOfWork.NewsRepository.GetNewsByID(id);
            if (news == null)
            {
                return HttpNotFound();
            }
            // Same toggle as Active: true becomes false, false or null becomes true.
            news.IsHot = news.IsHot == true ? !news.IsHot : true;
            unitOfWork.NewsRepository.UpdateNews(news);
            unitOfWork.NewsRepository.Save();
            return news.IsHot == true ? Json("IsHot btn btn-circle btn-warning") : Json("IsHot btn btn-circle btn-default");
        }

        #endregion

        #region Delete
        [HttpPost]
        public ActionResult Delete(int id = 0)
        {
            var model = unitOfWork.NewsRepository.GetNewsByID(id);
            if (model == null)
            {
                return HttpNotFound();
            }
            // One file name is removed from the main, thumb and medium image folders, and then the
            // attachment from the item's own folder, before the record is deleted.
            var image = Path.GetFileName(model.Image);
            var path = Server.MapPath("~/Images/news/" + image);
            Command.DeleteFile(path);
            path = Server.MapPath("~/Images/news/thumb/" + image);
            Command.DeleteFile(path);
            path = Server.MapPath("~/Images/news/medium/" + image);
            Command.DeleteFile(path);

            path = Server.MapPath("~/Files/news/" + model.Id + "/" + Path.GetFileName(model.AttachedFile));
            Command.DeleteFile(path);

            unitOfWork.NewsRepository.DeleteNews(id);
            unitOfWork.NewsRepository.Save();
            // Returns true only after both the files and the record are gone.
            return Json(true);
        }

        #endregion

        /// <summary>
        /// Only callable from within another view; it renders the top-level category list as a
        /// partial.
        /// </summary>
        [ChildActionOnly]
        public ActionResult NewsCategoryList()
        {
            var newsCates = unitOfWork.NewsCategoryRepository.GetNewsCategories().Where(c => !c.IdParent.HasValue);
            ViewBag.IdNewsCategory = newsCates;
            return PartialView(newsCates);
        }
    }
}
