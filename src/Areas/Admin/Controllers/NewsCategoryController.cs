/*
 * Serves the admin pages and AJAX endpoints for news categories, which form a tree through
 * IdParent, where top-level entries have no parent. Every action reads and writes through the
 * NewsCategoryRepository of the single unitOfWork field, and each write ends with Save so the
 * change persists before the response is sent. Index and NewsCategoryList render lists, while
 * Create, Sort, UpdateName, Active and Delete change data. They answer with redirects or JSON, and
 * AlertModel carries a result flag and a message back to the caller.
 */
using MireTec.DAL;
using MireTec.Models;
using System.Collections.Generic;
using System.Linq;
using System.Web.Mvc;
using System.ComponentModel.DataAnnotations;


namespace MireTec.Areas.Admin.Controllers
{
    public class NewsCategoryController: BaseController
    {
        /// <summary>
        /// All actions of one controller instance share this field. The parameterless constructor
        /// builds its own, and the other constructor takes one from the caller.
        /// </summary>
        UnitOfWork unitOfWork;
        public NewsCategoryController()
            : this(new UnitOfWork())
        { }

        public NewsCategoryController(UnitOfWork uow)
        {
            this.unitOfWork = uow;
        }

        /// <summary>
        /// A cateId of -1 (the default) lists the top-level categories, and any other value lists
        /// the direct children of that category. The view also receives the top-level categories as
        /// a filter list and the chosen cateId.
        /// </summary>
        public ActionResult Index(int cateId=-1)
        {
            try
            {
                IEnumerable<NewsCategory> listnh;
                if (cateId != -1)
                {
                    listnh = from item in unitOfWork.NewsCategoryRepository.GetNewsCategories()
                             where (item.IdParent == cateId)
                             select item;
                }
                else
                {
                    listnh = from item in unitOfWork.NewsCategoryRepository.GetNewsCategories()
                             where (item.IdParent == null)
                             select item;
                }
                var parentCate = from item in unitOfWork.NewsCategoryRepository.GetNewsCategories()
                                 where (item.IdParent == null)
                             select item;
                ViewBag.FilterCategories = parentCate;
                ViewBag.CateId = cateId;
                return View(listnh);
            }
            catch (System.Exception)
            {
                // Any failure while building the lists sends the user to the home page instead of
                // showing an error.
                return RedirectToAction("Index", "Home");
            }
        }

        [HttpPost]
        public ActionResult Create(FormCollection form)
        {
            // form["Name"] must be present, or Trim throws before anything is saved.
            string name = form["Name"].Trim();
            NewsCategory dv = new NewsCategory();
            // The NewsCategory form field holds the parent id. A value of -1 means a top-level
            // category, and IdParent then stays null.
            if (int.Parse(form["NewsCategory"]) != -1)
                dv.IdParent = int.Parse(form["NewsCategory"]);
            dv.Name = name;
            var siblings = from sortitem in unitOfWork.NewsCategoryRepository.GetNewsCategories()
                          where sortitem.IdParent == dv.IdParent
                          select sortitem;

            // A new category goes after its siblings under the same parent, so with 3 siblings it
            // gets Sort 4.
            dv.Sort = siblings.Count() + 1;
            dv.Active = true;
            dv.DateCreate = System.DateTime.Now;
            unitOfWork.NewsCategoryRepository.InsertNewsCategory(dv);
            unitOfWork.NewsCategoryRepository.Save();
            return RedirectToAction("Index", "NewsCategory");
        }

        /// <summary>
        /// Swaps two positions among the children of pid. Category id takes position num, and the
        /// sibling already at num takes the old position of id. For example, with id at Sort 2 and
        /// num 3, the sibling at 3 becomes 2 and id becomes 3.
        /// </summary>
        [HttpPost]
        public ActionResult Sort(int id, int num, int? pid)
        {
            var firstSort = unitOfWork.NewsCategoryRepository.GetNewsCategories().SingleOrDefault(a => a.Id == id && a.IdParent == pid);
            var secondSort = unitOfWork.NewsCategoryRepository.GetNewsCategories().SingleOrDefault(a => a.Sort == num && a.IdParent == pid);

            secondSort.Sort = firstSort.Sort;
            firstSort.Sort = num;
            unitOfWork.NewsCategoryRepository.UpdateNewsCategory(secondSort);
            unitOfWork.NewsCategoryRepository.UpdateNewsCategory(firstSort);

            unitOfWork.NewsCategoryRepository.Save();
            return Json(true);
        }

        
        [ChildActionOnly]
        public ActionResult NewsCategoryList()
        {
            var parentCategories = from item in unitOfWork.NewsCategoryRepository.GetNewsCategories()
                                   where item.IdParent == null
                                   select item;
            ViewBag.IdNewsCategory = parentCategories;
            return PartialView(parentCategories);
        }

        [HttpPost]
        public JsonResult UpdateName(FormCollection form)
        {
            string name = form["name"].Trim();
            string value = form["value"].Trim();
            // pk is the id of the category being renamed, and value is its new name.
            int pk = int.Parse(form["pk"]);
            // The uniqueness check runs across all categories, ignores letter case and skips the
            // category being renamed. So changing only the case of its own name is allowed.
            var check = unitOfWork.NewsCategoryRepository.GetNewsCategories().Any(c => c.Name.ToLower() == value.ToLower() && c.Id != pk);
            if (check == true)
            {
                AlertModel alert = new AlertModel();
                alert.result = false;
                alert.alert = "Danh mục này đã tồn tại!";
                return Json(alert, JsonRequestBehavior.AllowGet);
            }
            else
            {
                var item = unitOfWork.NewsCategoryRepository.GetNewsCategoryByID(pk);
                item.Name = value;
                item.DateUpdate = System.DateTime.Now;
                unitOfWork.NewsCategoryRepository.UpdateNewsCategory(item);
                unitOfWork.NewsCategoryRepository.Save();
                AlertModel alert = new AlertModel();
                alert.result = true;
                alert.alert = "Cập nhật thành công!";
                return Json(alert, JsonRequestBehavior.AllowGet);
            }



        }

        [HttpPost]
        public ActionResult Active(int id)
        {

            var item = unitOfWork.NewsCategoryRepository.GetNewsCategoryByID(id);

            // A null Active counts as inactive, so the first toggle turns the category on.
            // Otherwise the flag flips.
            if (item.Active == null)
            {
                item.Active = true;
            }
            else
            {
                item.Active = !item.Active;
            }
            unitOfWork.NewsCategoryRepository.UpdateNewsCategory(item);
            unitOfWork.NewsCategoryRepository.Save();
            // The returned string is a CSS class list for the status button, with success for
            // active and default for inactive.
            if ((bool)item.Active && item.Active != null)
            {
                return Json("status btn btn-circle btn-success");
            }
            else
            {
                return Json("status btn btn-circle btn-default");
            }
        }

        [HttpPost]
        public ActionResult Delete(int id)
        {
            AlertModel alert = new AlertModel();
            var item = unitOfWork.NewsCategoryRepository.GetNewsCategoryByID(id);

            if (item == null)
            {
                return HttpNotFound();
            }
            // Deletion is refused while NewsCategory1 or News still hold any entries. The action
            // then returns result false with a message and deletes nothing.
            if (item.NewsCategory1.ToList().Count > 0)
            {
                alert.result = false;
                alert.alert = "Vui lòng xóa hết danh mục con trước khi xóa danh mục này";
                return Json(alert, JsonRequestBehavior.AllowGet);
            }

            if (item.News.ToList().Count > 0)
            {
                alert.result = false;
                alert.alert = "Vui lòng xóa hết tin tức thuộc danh mục trước khi xóa danh mục này";
                return Json(alert, JsonRequestBehavior.AllowGet);
            }
                // This is reached only when the category exists and both checks have passed.
                unitOfWork.NewsCategoryRepository.DeleteNewsCategory(id);
                unitOfWork.NewsCategoryRepository.Save();



            alert.result = true;
            alert.alert = "Thành công";
            return Json(alert, JsonRequestBehavior.AllowGet);
        }
    }
}
