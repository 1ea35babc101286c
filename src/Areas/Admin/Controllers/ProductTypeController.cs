/*
 * Admin management of product types through one shared UnitOfWork: listing, creating, inline
 * renaming, toggling Active and deleting. Toggle and rename answer with JSON for the page's
 * scripts. Delete refuses while any product of the type is not flagged deleted, and reports the
 * outcome in an AlertModel.
 */
using MireTec.DAL;
using MireTec.Models;
using System.Linq;
using System.Web.Mvc;

namespace MireTec.Areas.Admin.Controllers
{
    public class ProductTypeController : BaseController
    {
        /// <summary>
        /// Shared across actions, and each write is committed by a Save on the product-type
        /// repository.
        /// </summary>
        private UnitOfWork unitOfWork;

        /// <summary>
        /// Parameterless constructor used by MVC; it chains to the injecting constructor with a
        /// fresh UnitOfWork.
        /// </summary>
        public ProductTypeController()
            : this(new UnitOfWork())
        {
        }

        public ProductTypeController(UnitOfWork uow)
        {
            this.unitOfWork = uow;
        }

        public ActionResult Index()
        {
            var productTypes = unitOfWork.ProductTypeRepository.GetProductTypes();
            return View(productTypes);
        }

        [HttpPost]
        public ActionResult Create(FormCollection form)
        {
            ProductType productType = new ProductType();

            productType.Name = form["Name"];
            // New types start active, with only the creation date set.
            productType.Active = true;
            productType.DateCreate = System.DateTime.Now;

            unitOfWork.ProductTypeRepository.InsertProductType(productType);
            unitOfWork.ProductTypeRepository.Save();

            return RedirectToAction("Index");
        }

        [HttpPost]
        public JsonResult UpdateName(FormCollection form)
        {
            // The form posts pk as the record id and value as the new name. int.Parse throws if pk
            // is missing or not numeric.
            string name = form["name"];
            string value = form["value"];
            int productTypeId = int.Parse(form["pk"]);

            ProductType type = unitOfWork.ProductTypeRepository.GetProductTypeById(productTypeId);
            if (type == null)
            {
                // An unknown id returns false rather than a 404.
                return Json(false);
            }
            type.Name = value;
            type.DateUpdate = System.DateTime.Now;
            unitOfWork.ProductTypeRepository.UpdateProductType(type);
            unitOfWork.ProductTypeRepository.Save();

            return Json(true);
        }


        [HttpPost]
        public ActionResult Active(int id)
        {
            ProductType type = unitOfWork.ProductTypeRepository.GetProductTypeById(id);
            if (type == null)
            {
                return HttpNotFound();
            }

            // A null Active becomes true. Otherwise the flag is flipped, and the button class
            // below reflects the result.
            if (type.Active == null)
            {
                type.Active = true;
            }
            else
            {
                type.Active = !type.Active;
            }
            unitOfWork.ProductTypeRepository.UpdateProductType(type);
            unitOfWork.ProductTypeRepository.Save();

            if (type.Active.HasValue && type.Active.Value)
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
            ProductType type = unitOfWork.ProductTypeRepository.GetProductTypeById(id);
            if (type != null)
            {
                // Products with IsDeleted false or null count as live and block the delete.
                // Soft-deleted products do not.
                if (type.Products.Where(p => p.IsDeleted != true).ToList().Count > 0)
                {
                    alert.result = false;
                    alert.alert = "Vui lòng xóa hết sản phẩm thuộc loại sản phẩm này";

                    // result is false and alert holds the message shown to the user.
                    return Json(alert, JsonRequestBehavior.AllowGet);
                }
                else
                {
                    unitOfWork.ProductTypeRepository.DeleteProductType(id);
                    unitOfWork.ProductTypeRepository.Save();

                    alert.result = true;
                    alert.alert = "Thành công";
                    return Json(alert, JsonRequestBehavior.AllowGet);
                }
            }
            // An unknown id returns a bare false instead of an AlertModel.
            return Json(false);
        }
    }
}
