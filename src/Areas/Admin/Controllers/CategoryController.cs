/*
 * Serves the admin pages for product categories: listing root categories, creating, renaming,
 * toggling active state, swapping sort positions and deleting. Every action reads and writes
 * through the one UnitOfWork held by the controller, changing entities through the category
 * repository and committing with Save before it answers. Index renders a view. The other actions
 * are POST endpoints that answer with JSON: either an AlertModel carrying a result flag and a
 * message, or a CSS class string for a status button.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using System.Web.UI;
using MireTec.Common;
using MireTec.DAL;
using MireTec.Models;


namespace MireTec.Areas.Admin.Controllers
{
    public class CategoryController : BaseController
    {
        /// <summary>
        /// Shared by all actions; a change is persisted only when CategoryRepository.Save is called
        /// after it.
        /// </summary>
        private UnitOfWork unitOfWork;

        /// <summary>
        /// Chains to the other constructor with a fresh UnitOfWork, so each controller instance
        /// built this way gets its own.
        /// </summary>
        public CategoryController()
            : this(new UnitOfWork())
        {
        }

        /// <summary>
        /// Lets a caller supply the UnitOfWork that every action will use.
        /// </summary>
        public CategoryController(UnitOfWork uow)
        {
            unitOfWork = uow;
        }

        public ActionResult Index()
        {
            // Lists only root categories (no IdParent) in ascending Sort order; the product types
            // reach the view through ViewBag.Types.
            var categories = unitOfWork.CategoryRepository.GetCategories().Where(c=>!c.IdParent.HasValue).OrderBy(c => c.Sort);
            var types = unitOfWork.ProductTypeRepository.GetProductTypes();
            ViewBag.Types = types;
            return View(categories);
        }

        [HttpPost]
        public ActionResult Create(FormCollection form)
        {
            Category category = new Category();
            category.Name = form["Name"].Trim();
            category.Active = true;
            // A new category goes to the end of the type-1 list: with three type-1 categories
            // already stored, Sort becomes 4.
            category.Sort = unitOfWork.CategoryRepository.GetCategories().Where(a => a.Type == 1).Count() + 1;
            category.Type = 1;
            category.DateCreate = DateTime.Now;
            unitOfWork.CategoryRepository.InsertCategory(category);
            unitOfWork.CategoryRepository.Save();
            return RedirectToAction("Index");
        }

        [HttpPost]
        public ActionResult GetCategoryTypes()
        {
            var data = unitOfWork.ProductTypeRepository.GetProductTypes().Select(c => new SelectListModels
            {
                value = c.Id,
                text = c.Name
            });
            // Copies the projected query into an array of anonymous value/text objects, which is
            // what gets serialized as the JSON array.
            var typeOptions = new object[data.Count()];
            int i = 0;
            foreach(var item in data)
            {
                typeOptions[i] = new { value = item.value, text = item.text };
                i++;
            }

            return Json(typeOptions, JsonRequestBehavior.AllowGet);
        }

        [HttpPost]
        public JsonResult UpdateName(FormCollection form)
        {
            var name = form["name"].Trim();
            string value = form["value"].Trim();
            int pk = Int32.Parse(form["pk"]);
            // The duplicate check ignores case and skips the category being renamed, so changing
            // only the capitalization of its own name still passes.
            var isExist = unitOfWork.CategoryRepository.GetCategories().Any(c => c.Name.ToLower() == value.ToLower() && !(c.Id == pk));
            if (isExist)
            {
                var errorAlert = new AlertModel();
                errorAlert.result = false;
                errorAlert.alert = "Danh mục này đã tồn tại!";
                return Json(errorAlert, JsonRequestBehavior.AllowGet);
            }
            // Reached only when no other category already has the new name; the trimmed value
            // becomes the name and DateUpdate is stamped.
            Category category = unitOfWork.CategoryRepository.GetCategoryByID(pk);
            category.Name = value;
            category.DateUpdate = DateTime.Now;
            unitOfWork.CategoryRepository.UpdateCategory(category);
            unitOfWork.CategoryRepository.Save();
            var successAlert = new AlertModel();
            successAlert.result = true;
            successAlert.alert = "Cập nhật thành công!";
            return Json(successAlert, JsonRequestBehavior.AllowGet);
        }

        [HttpPost]
        public ActionResult Active(int id)
        {
            Category entity = unitOfWork.CategoryRepository.GetCategoryByID(id);
            // A null Active counts as inactive and becomes true; otherwise the flag is flipped.
            if(entity.Active == null)
            {
                entity.Active = true;
            }
            else
            {
                entity.Active = !entity.Active;
            }
            unitOfWork.CategoryRepository.UpdateCategory(entity);
            unitOfWork.CategoryRepository.Save();
            // The returned string is the CSS class the client applies to the status button:
            // success styling when active, default otherwise.
            if (entity.Active == true)
            {
                return Json("status btn btn-circle btn-success");
            }
            return Json("status btn btn-circle btn-default");
        }

        [HttpPost]
        public ActionResult Sort(int id, int num, int? pid)
        {
            // Swaps positions within one parent. If the category has Sort 2 and num is 5, the
            // sibling at 5 receives 2 and the category receives 5, and one Save stores both.
            // SingleOrDefault throws if more than one row matches.
            var entity = unitOfWork.CategoryRepository.GetCategories().SingleOrDefault(a=>a.Id==id && a.IdParent==pid);
            var entitySort = unitOfWork.CategoryRepository.GetCategories().SingleOrDefault(a => a.Sort == num && a.IdParent == pid);
            entitySort.Sort = entity.Sort;
            entity.Sort = num;
            unitOfWork.CategoryRepository.UpdateCategory(entitySort);
            unitOfWork.CategoryRepository.UpdateCategory(entity);
            unitOfWork.CategoryRepository.Save();
            return Json(true);
        }

        [HttpPost]
        public ActionResult Delete(int id)
        {
            var alert = new AlertModel();
            var cat = unitOfWork.CategoryRepository.GetCategoryByID(id);
            if (cat == null)
                return HttpNotFound();
            // Products flagged IsDeleted do not block deletion; any live product makes the action
            // return a failure alert and leave the category in place.
            var products = cat.Products.Where(p => !p.IsDeleted).ToList();
            if (products.Count > 0)
            {
                alert.result = false;
                alert.alert = "Vui lòng xóa hết sản phẩm thuộc danh mục trước khi xóa danh mục này";
                return Json(alert, JsonRequestBehavior.AllowGet);
            }
            unitOfWork.CategoryRepository.DeleteCategory(id);
            unitOfWork.CategoryRepository.Save();
            alert.result = true;
            alert.alert = "Thành công";
            return Json(alert, JsonRequestBehavior.AllowGet);
        }
    }
}
