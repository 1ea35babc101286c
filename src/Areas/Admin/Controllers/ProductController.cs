/*
 * Admin product management over one shared UnitOfWork: listing, creating, editing and
 * soft-deleting products, AJAX flag toggles, and product images kept both on disk and in the
 * database. Create and Edit pack eight posted form fields into Description as one pipe-separated
 * string, and Edit GET hands that string to ProductInformation to refill the form. Images live
 * under ~/Images/Product/{productId}, and deleting one also removes the same file name from its
 * thumb and medium subfolders. Writes go through a repository insert, update or delete, and
 * nothing is committed until Save is called on that repository.
 */
using MireTec.Common;
using MireTec.DAL;
using MireTec.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;

namespace MireTec.Areas.Admin.Controllers
{
    public class ProductController : BaseController
    {
        /// <summary>
        /// Shared by every action and by DeleteProductImage, so changes queued by one call are
        /// committed by whichever Save runs next.
        /// </summary>
        private UnitOfWork unitOfWork;

        /// <summary>
        /// Parameterless constructor used by MVC; it chains to the injecting constructor with a
        /// fresh UnitOfWork.
        /// </summary>
        public ProductController()
            : this(new UnitOfWork())
        { 

        }

        /// <summary>
        /// Lets a caller supply the UnitOfWork instead of creating one.
        /// </summary>
        public ProductController(UnitOfWork uow)
        {
            this.unitOfWork = uow;
        }

        //
        // GET: /Product/
        public ActionResult Index(int cateId = -1)
        {
            try {
                // The default of -1 means no category filter. Any other value, including 0, is
                // passed to the filtered overload.
                var products = cateId == -1 ? unitOfWork.ProductRepository.GetProducts() : unitOfWork.ProductRepository.GetProducts(cateId);

                // Stored so the view knows which category filter is active.
                ViewBag.CateId = cateId;
                return View(products);
            }
            catch (Exception exception) {
                // Any failure while loading products sends the user to the admin Home index
                // instead of showing an error page.
                return RedirectToAction("Index", "Home");
            }
           
        }

        //
        // GET: /Product/Details/5
        public ActionResult Details(int id = 0)
        {
            // Details has a default id of 0, so a request without an id still runs this lookup and
            // gets a 404 when nothing matches.
            Product product = unitOfWork.ProductRepository.GetProductByID(id);
            if (product == null)
            {
                return HttpNotFound();
            }
            return View(product);
        }

        //
        // GET: /Product/Create
        public ActionResult Create()
        {
            IEnumerable<Category> category = unitOfWork.CategoryRepository.GetCategories();
            IEnumerable<ProductType> type = unitOfWork.ProductTypeRepository.GetProductTypes();

            // The view reads these two lists to fill the category and product-type choices.
            ViewBag.Categories = category;
            ViewBag.ProductTypes = type;

            // A new, unsaved product with IsNew and Active pre-set to true, so the form opens with
            // those options already on.
            Product product = new Product();
            product.IsNew = true;
            product.Active = true;

            return View(product);
        }

        //
        // POST: /Product/Create
        [HttpPost]
        [ValidateInput(false)]
        public ActionResult Create(Product product, string submitButton, FormCollection form)
        {
            string variety = form["GiongLua"];

            string farming = form["VungTrong"];

            string humidity = form["DoAm"];

            string rate = form["TiLeTam"];

            string package = form["BaoBi"];

            string pictureBreak = form["TachMau"];

            // A missing Price gives 0. Text that double.Parse cannot read throws, and Create has
            // no catch, so the request fails.
            double price = form["Price"] == null ? 0 : double.Parse(form["Price"]);

            string specical = form["DacTinh"];

            // int.Parse throws if the Category or ProductType field is missing or not numeric.
            product.IdCategory = int.Parse(form["Category"]);

            product.Type = int.Parse(form["ProductType"]);
            // Active and IsHot are forced to true here, whatever the form posted.
            product.Active = true;

            product.IsHot = true;
            product.IsDeleted = false;
            product.Price = price;

            // Segment order is variety, farming, humidity, rate, package, pictureBreak, price,
            // specical. For example, variety "A", price 12.5 and the other fields empty give
            // "A|||||||12.5|" because a null argument formats as empty. Price is kept both here
            // and in product.Price.
            product.Description = String.Format("{0}|{1}|{2}|{3}|{4}|{5}|{6}|{7}", variety, farming, humidity, rate, package, pictureBreak, price, specical);

            product.DateCreate = DateTime.Now;

            product.DateUpdate = DateTime.Now;

            unitOfWork.ProductRepository.InsertProduct(product);

            unitOfWork.ProductRepository.Save();

            // Id is read after Save, so the redirect uses the key as it stands after the insert.
            // The relative URL plus "#Image" opens the edit page for that product at its image
            // section.
            return Redirect("Edit/" + product.Id + "#Image");
        }

        //
        // GET: /Product/Edit/5
        public ActionResult Edit(int id)
        {
            Product product = unitOfWork.ProductRepository.GetProductByID(id);
            if (product == null)
            {
                return HttpNotFound();
            }

            IEnumerable<Category> category = unitOfWork.CategoryRepository.GetCategories();
            IEnumerable<ProductType> type = unitOfWork.ProductTypeRepository.GetProductTypes();
            // Splits the stored pipe-separated Description back into its fields for the edit form.
            ProductInformation information = new ProductInformation(product.Description);


            ViewBag.Categories = category;
            ViewBag.ProductTypes = type;
            ViewBag.ProductInfo = information;


            return View(product);
        }

        //
        // POST: /Product/Edit/5
        [ValidateInput(false)]
        [HttpPost]
        public ActionResult Edit(Product product, FormCollection form)
        {
            try
            {
                // Rebuilds Description with the same field order as Create. Properties not
                // assigned here keep whatever the model binder filled from the post.
                string variety = form["GiongLua"];

                string farming = form["VungTrong"];

                string humidity = form["DoAm"];

                string rate = form["TiLeTam"];

                string package = form["BaoBi"];

                string pictureBreak = form["TachMau"];

                double price = form["Price"] == null ? 0 : double.Parse(form["Price"]);

                string specical = form["DacTinh"];

                product.IdCategory = int.Parse(form["Category"]);

                product.Type = int.Parse(form["ProductType"]);
                product.Description = String.Format("{0}|{1}|{2}|{3}|{4}|{5}|{6}|{7}", variety, farming, humidity, rate, package, pictureBreak, price, specical);

                product.DateUpdate = DateTime.Now;

                unitOfWork.ProductRepository.UpdateProduct(product);

                unitOfWork.ProductRepository.Save();
                return RedirectToAction("Index");
            }
            catch (System.Data.Entity.Validation.DbEntityValidationException ex)
            {
            
            // Writes each failing entity, its state and every property error to the console, then
            // rethrows so the request still fails. Other exception types are not caught here.
            foreach (var entityValidationErrors in ex.EntityValidationErrors)
            {
          Console.WriteLine("Entity of type \"{0}\" in state \"{1}\" has the following validation errors:", entityValidationErrors.Entry.Entity.GetType().Name, entityValidationErrors.Entry.State);
            
          foreach (var validationError in entityValidationErrors.ValidationErrors)
          {
              Console.WriteLine("- Property: \"{0}\", Error: \"{1}\"", validationError.PropertyName, validationError.ErrorMessage);
        }
      }
            throw;
           }

        }

        [HttpPost]
        public ActionResult IsHot(int id)
        {
            Product product = unitOfWork.ProductRepository.GetProductByID(id);
            if (product == null)
            {
                return HttpNotFound();
            }

            // Toggles the flag, and a null flag becomes true. For example, null gives true, true
            // gives false, and false gives true.
            product.IsHot = product.IsHot.HasValue ? !product.IsHot : true;
            unitOfWork.ProductRepository.UpdateProduct(product);
            unitOfWork.ProductRepository.Save();

            // Returns the CSS class string the page applies to the toggle button: warning style
            // when hot, default style otherwise.
            return product.IsHot.HasValue && product.IsHot.Value ? Json("IsHot btn btn-circle btn-warning") : Json("IsHot btn btn-circle btn-default");
        }
        [HttpPost]
        public ActionResult Active(int id)
        {
            Product product = unitOfWork.ProductRepository.GetProductByID(id);
            if (product == null)
            {
                return HttpNotFound();
            }

            // The same null-to-true toggle as IsHot, returning the success or default button
            // classes.
            product.Active = product.Active.HasValue ? !product.Active : true;
            unitOfWork.ProductRepository.UpdateProduct(product);
            unitOfWork.ProductRepository.Save();
            return product.Active.HasValue && product.Active.Value ? Json("status btn btn-circle btn-success") : Json("status btn btn-circle btn-default");
        }

        [ChildActionOnly]
        public ActionResult CategoryList()
        {
            // The categories are passed both as the partial's model and as ViewBag.IdCategory.
            IEnumerable<Category> category = unitOfWork.CategoryRepository.GetCategories();

            ViewBag.IdCategory = category;
            return PartialView(category);
        }

        public JsonResult SaveSort(int id, int? sort)
        {
            Product product = unitOfWork.ProductRepository.GetProductByID(id);
            // Clearing Sort first and then copying a non-null value leaves Sort equal to the
            // argument. A null sort clears the stored order.
            product.Sort = null;

            if (sort.HasValue)
            {
                product.Sort = sort;
            }

            unitOfWork.ProductRepository.UpdateProduct(product);
            unitOfWork.ProductRepository.Save();
            return Json(product.Sort);
        }

        [HttpPost]
        public ActionResult Upload(int id, IEnumerable<HttpPostedFileBase> files)
        {

            Product product = unitOfWork.ProductRepository.GetProductByID(id);
            if (product == null)
                return HttpNotFound();

            // One folder per product id, created before any file is written to it.
            string physicalPath = Server.MapPath("~/Images/Product/" + product.Id);
            Command.CreateFolder(physicalPath);

            // Files are read from Request.Files. Zero-length entries, such as an empty file input,
            // are skipped.
            for (int i = 0; i < Request.Files.Count; i++)
            {
                var file = Request.Files[i];

                if (file.ContentLength > 0)
                {
                    // The name from GetNameImage is used both for the saved file and for the
                    // ProductImage row, so disk and database can be matched later.
                    var fileName = Command.GetNameImage(file);

                    Command.SaveImage(physicalPath, fileName, file, "product");

                    ProductImage image = new ProductImage();
                    image.IdProduct = product.Id;
                    image.Image = fileName;
                    // New images never start as the avatar; IsAvatar sets that flag.
                    image.Avatar = false;
                    image.DateCreate = DateTime.Now;
                    image.DateUpdate = DateTime.Now;

                    unitOfWork.ProductImageRepository.InsertProductImage(image);
                    // Save runs once per file, so files stored before a later failure stay
                    // committed.
                    unitOfWork.ProductImageRepository.Save();
                }
            }

            return Json(true, JsonRequestBehavior.AllowGet);
        }

        [HttpPost]
        public ActionResult IsAvatar(int id, int preId)
        {
            ProductImage image = unitOfWork.ProductImageRepository.GetProductImageByID(id);
            if (image == null)
                return HttpNotFound();
            // Marks the new avatar, then clears the flag on the previous one. A preId of 0 means
            // there was no previous avatar.
            image.Avatar = true;
            unitOfWork.ProductImageRepository.UpdateProductImage(image);

            if (preId != 0)
            {
                ProductImage preImage = unitOfWork.ProductImageRepository.GetProductImageByID(preId);
                if (preImage == null)
                    return HttpNotFound();
                preImage.Avatar = false;
                unitOfWork.ProductImageRepository.UpdateProductImage(preImage);
            }

            // One Save commits both flag changes together.
            unitOfWork.ProductImageRepository.Save();
            return Json(id);
        }

        [ChildActionOnly]
        public PartialViewResult Image(int id)
        {
            IEnumerable<ProductImage> images = unitOfWork.ProductImageRepository.GetProductImagesByProductId(id);

            return PartialView(images);
        }

        [HttpPost]
        public ActionResult DeleteImageById(int id)
        {
            ProductImage image = unitOfWork.ProductImageRepository.GetProductImageByID(id);

            // The same file name is removed from the product folder and from its thumb and medium
            // subfolders.
            string physicalPath1 = Server.MapPath("~/Images/Product/" + image.IdProduct + "/" + image.Image);
            string physicalPath2 = Server.MapPath("~/Images/Product/" + image.IdProduct + "/thumb/" + image.Image);
            string physicalPath3 = Server.MapPath("~/Images/Product/" + image.IdProduct + "/medium/" + image.Image);

            Command.DeleteFile(physicalPath1);
             Command.DeleteFile(physicalPath2);
              Command.DeleteFile(physicalPath3);

            unitOfWork.ProductImageRepository.DeleteProductImage(id);
            unitOfWork.ProductImageRepository.Save();

            return Json(true);
        }
        /// <summary>
        /// It does not call Save; the caller's Save commits the image deletions.
        /// </summary>
        [NonAction]
        public void DeleteProductImage(int productId)
        {
            // The images are loaded into a list before the loop, and the same list is then passed
            // for deletion.
            List<ProductImage> images = unitOfWork.ProductImageRepository.GetProductImagesByProductId(productId).ToList();

            foreach (ProductImage image in images)
            {
                string physicalPath1 = Server.MapPath("~/Images/Product/" + image.IdProduct + "/" + image.Image);
                Command.DeleteFile(physicalPath1);
                string physicalPath2 = Server.MapPath("~/Images/Product/" + image.IdProduct + "/thumb/" + image.Image);
                Command.DeleteFile(physicalPath2);
                string physicalPath3 = Server.MapPath("~/Images/Product/" + image.IdProduct + "/medium/" + image.Image);
                Command.DeleteFile(physicalPath3);
            }

            unitOfWork.ProductImageRepository.DeleteProductImage(images);
        }
        [HttpPost]
        public ActionResult Delete(int id)
        {

            // Image files and rows are removed first. The product row itself is only flagged
            // IsDeleted, and the Save below commits both changes.
            DeleteProductImage(id);

            Product product = unitOfWork.ProductRepository.GetProductByID(id);
            product.IsDeleted = true;
            unitOfWork.ProductRepository.UpdateProduct(product);
            unitOfWork.ProductRepository.Save();

            return Json(true);
        }
    }
}
