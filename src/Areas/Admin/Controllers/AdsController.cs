/*
 * Manages products of Type 4 for the admin area, reading and writing them through the product,
 * image and category repositories of one shared unit of work. Index lists them, optionally by
 * category, and Create inserts and saves a product before it stores any uploaded image under
 * ~/Images/ads/{productId}/. Edit changes the fields and either adds the product's single image
 * row or replaces its file, with one Save at the end. The IsVip, TopType, IsHot and Active actions
 * each flip one flag and return a CSS class string that the caller can apply to a button. Delete
 * removes the image files and image rows before it deletes the product.
 */
using System;
using System.Linq;
using System.Web;
using MireTec.DAL;
using System.Web.Mvc;
using MireTec.Common;
using MireTec.Models;
using System.Data.Entity.Validation;

namespace MireTec.Areas.Admin.Controllers
{
    public class AdsController : BaseController
    {
        /// <summary>
        /// Every action reads and writes through this one instance, so all repositories share it
        /// for the life of the controller.
        /// </summary>
        private UnitOfWork unitOfWork;

        /// <summary>
        /// The parameterless constructor builds its own UnitOfWork, and the other one takes an
        /// instance from the caller.
        /// </summary>
        public AdsController() : this(new UnitOfWork()) { }
        public AdsController(UnitOfWork uow)
        {
            unitOfWork = uow;
        }
	
	    /// <summary>
	    /// A cateId of -1, which is also the default, means no category filter. Any exception sends
	    /// the user to Home/Index instead of the list.
	    /// </summary>
	    public ActionResult Index(int cateId = -1)
	    {
		    try
		    {		
			    // Either branch keeps only Type 4 rows, so cateId 5 lists the Type 4 products that
			    // GetProducts(5) returns.
			    var products = cateId == -1 ? unitOfWork.ProductRepository.GetProducts().Where(p => p.Type == 4) : unitOfWork.ProductRepository.GetProducts(cateId).Where(p => p.Type == 4);

			    // The view gets the chosen category back, -1 included, so it can mark the current
			    // filter.
			    ViewBag.CateId = cateId;
			    return View(products);
		    }
	        catch (Exception) { return RedirectToAction("Index", "Home"); }
	    }


        /// <summary>
        /// A missing id binds to 0, and an id with no product gives 404.
        /// </summary>
        public ActionResult Details(int id = 0)
        {
            var product = unitOfWork.ProductRepository.GetProductByID(id);
            
            if (product == null) { return HttpNotFound(); }
            return View(product);
        }      

        public ActionResult Create()
        {
            // Supplies the category choices for the create form.
            var category = unitOfWork.CategoryRepository.GetCategories();
            ViewBag.Categories = category;
            return View();
        }


        /// <summary>
        /// With ValidateInput(false), form fields such as Description are accepted even when they
        /// contain HTML markup.
        /// </summary>
        [HttpPost]
        [ValidateAntiForgeryToken]
        [ValidateInput(false)]
        public ActionResult Create(FormCollection form, HttpPostedFileBase files)
        {
            // Needs a UserModel in Session["User"], because a null session value makes reading
            // userSession.Id throw.
            var userSession = (UserModel)Session["User"];
            var product = new Product();

            // A missing Name, Summary or Description field makes Trim throw, and a non-numeric
            // Category makes int.Parse throw.
            product.Name = form["Name"].Trim();
            product.IdCategory = int.Parse(form["Category"]);
            product.Type = 4;
            product.Viewer = 0;
            // A checked checkbox posts "on" and an unchecked one posts nothing, so an absent field
            // gives false.
            product.TopType = (form["TopType"] == "on" ? true : false);
            product.IsVip = (form["IsVip"] == "on" ? true : false);
            product.IsHot = (form["IsHot"] == "on" ? true : false);

            product.Active = (form["Active"] == "on" ? true : false);
            product.IsDeleted = false;
            product.Summary = form["Summary"].Trim();
            product.Description = form["Description"].Trim();
            product.DateCreate = DateTime.Now;
            product.CreateBy = userSession.Id;
            product.DateUpdate = DateTime.Now;
            product.UpdateBy = userSession.Id;
            unitOfWork.ProductRepository.InsertProduct(product);
            // Saving here, before the image step, means product.Id holds the saved row's value
            // when it names the image folder.
            unitOfWork.ProductRepository.Save();
                       
            if (files != null)
            {
                try
                {
                    // The upload is read from Request.Files[0]; the files parameter only decides
                    // whether this block runs.
                    var file = Request.Files[0];

                    // An empty file input posts a part with no file name, and in that case no file
                    // or image row is created.
                    if (!string.IsNullOrEmpty(file.FileName))
                    {
                        // Each product has its own folder, so product 12 stores its image under
                        // ~/Images/ads/12/.
                        var physicalPath = Server.MapPath("~/Images/ads/" + product.Id + "/");
                        var nameImage = Command.GetNameImage(file);
                        Command.SaveImage(physicalPath, nameImage, file, "product");

                        // The new row ties the stored file name to the product and starts as
                        // active.
                        var productImage = new ProductImage();
                        productImage.Image = nameImage;
                        productImage.Active = true;
                        productImage.IdProduct = product.Id;
                        productImage.DateCreate = DateTime.Now;
                        productImage.DateUpdate = DateTime.Now;

                        unitOfWork.ProductImageRepository.InsertProductImage(productImage);
                        unitOfWork.ProductImageRepository.Save();
                    }
                }
                catch (Exception ex) { throw ex; }
            }

            return RedirectToAction("Index", "Ads");
        }


        /// <summary>
        /// SingleOrDefault throws if a product has more than one image row, so this page expects at
        /// most one.
        /// </summary>
        public ActionResult Edit(int id)
        {
            var product = unitOfWork.ProductRepository.GetProductByID(id);
            
            if (product == null) { return HttpNotFound(); }
            var categories = unitOfWork.CategoryRepository.GetCategories();
		    var productImage = unitOfWork.ProductImageRepository.GetProductImagesByProductId(id).SingleOrDefault();

            ViewBag.ProductImage = productImage;
            ViewBag.Categories = categories;

            return View(product);
        }


        [ValidateInput(false)]
        [HttpPost]
        [ValidateAntiForgeryToken]
        public ActionResult Edit(FormCollection form, HttpPostedFileBase files)
        {
            try
            {
                var userSession = (UserModel)Session["User"];
                // The product id comes from the posted form rather than the route, and a
                // non-numeric value makes int.Parse throw.
                var id = int.Parse(form["Id"]);
                var product = unitOfWork.ProductRepository.GetProductByID(id);
                if (product == null)
                {
                    return HttpNotFound();
                }

                // Unlike Create, these values are not trimmed. The flag fields are left unchanged
                // here because the toggle actions below handle them.
                product.Name = form["Name"];
                product.Summary = form["Summary"];
                product.Description = form["Description"];
                product.IdCategory = int.Parse(form["Category"]);
                // Turns a null view count into 0 and keeps any existing count.
                product.Viewer = product.Viewer == null ? 0 : product.Viewer;
                product.Type = 4;
                product.DateUpdate = DateTime.Now;
                product.UpdateBy = userSession.Id;
                if (files != null)
                {
                    try
                    {
                        var file = Request.Files[0];

                        if (!string.IsNullOrEmpty(file.FileName))
                        {
                            // This initial name is overwritten in both branches below, so the
                            // uploaded name is never stored.
                            var nameImage = file.FileName;
                            var physicalPath = Server.MapPath("~/Images/ads/" + id + "/");
                            var productImage = unitOfWork.ProductImageRepository.GetProductImagesByProductId(id).SingleOrDefault();
			                // With no image row yet, the file is saved and a new row is inserted.
			                // Otherwise the old file is deleted, the new one is saved and the
			                // existing row is updated in place.
			                if(productImage == null)
			                {
				                nameImage = Command.GetNameImage(file);
				                Command.SaveImage(physicalPath, nameImage, file, "product");

				                productImage = new ProductImage();
				                productImage.Image = nameImage;
				                productImage.Active = true;
				                productImage.IdProduct = product.Id;
				                productImage.DateCreate = DateTime.Now;
				                productImage.DateUpdate = DateTime.Now;
				
				                unitOfWork.ProductImageRepository.InsertProductImage(productImage);
			                }
							else
							{				
								// The old file goes first, so the folder holds only the current
								// image once the new one is written.
								Command.DeleteImage(physicalPath, productImage.Image);
				                nameImage = Command.GetNameImage(file);
				                Command.SaveImage(physicalPath, nameImage, file, "product");
								
				                productImage.Image = nameImage;			
				                productImage.DateUpdate = DateTime.Now;
				                unitOfWork.ProductImageRepository.UpdateProductImage(productImage);
						    }
                        }
                    }
                    catch (Exception ex) { throw ex; }
                }

                // This is the only Save in Edit and runs after both the product changes and any
                // image change.
                unitOfWork.ProductRepository.Save();

                return RedirectToAction("Index");
            }
            catch (DbEntityValidationException e)
            {
                foreach (var eve in e.EntityValidationErrors)
                {
                    Console.WriteLine("Entity of type \"{0}\" in state \"{1}\" has the following validation errors:",eve.Entry.Entity.GetType().Name, eve.Entry.State);
                    foreach (var ve in eve.ValidationErrors)
                    {
                        Console.WriteLine("- Property: \"{0}\", Error: \"{1}\"",ve.PropertyName, ve.ErrorMessage);
                    }
                }
                throw;
            }
        }

        [HttpPost]
        public ActionResult IsVip(int id) 
        {
            var product = unitOfWork.ProductRepository.GetProductByID(id);

            if (product == null) { return HttpNotFound(); }
            // A null or false flag becomes true and a true flag becomes false, so the toggle also
            // turns an unset value on.
            product.IsVip = product.IsVip == true ? !product.IsVip : true;
            unitOfWork.ProductRepository.UpdateProduct(product);
            unitOfWork.ProductRepository.Save();

            // Returns btn-danger when the flag is now on and btn-default when it is off.
            if (product.IsVip == true) { return Json("IsVip btn btn-circle btn-danger"); }
            return Json("IsVip btn btn-circle btn-default");
        }

        [HttpPost]
        public ActionResult TopType(int id) 
        {
            var product = unitOfWork.ProductRepository.GetProductByID(id);

            if (product == null) { return HttpNotFound(); }
            // Same toggle as IsVip; the "on" class is btn-info.
            product.TopType = product.TopType == true ? !product.TopType : true;
            unitOfWork.ProductRepository.UpdateProduct(product);
            unitOfWork.ProductRepository.Save();

            if (product.TopType == true) { return Json("TopType btn btn-circle btn-info"); }
            return Json("TopType btn btn-circle btn-default");
        }

        [HttpPost]
        public ActionResult IsHot(int id) 
        {
            var product = unitOfWork.ProductRepository.GetProductByID(id);

            if (product == null) { return HttpNotFound(); }
            // Same toggle; the "on" class is btn-warning.
            product.IsHot = product.IsHot == true ? !product.IsHot : true;
            unitOfWork.ProductRepository.UpdateProduct(product);
            unitOfWork.ProductRepository.Save();

            if (product.IsHot == true) { return Json("IsHot btn btn-circle btn-warning"); }
            return Json("IsHot btn btn-circle btn-default");
        }

        [HttpPost]
        public ActionResult Active(int id) 
        {
            var product = unitOfWork.ProductRepository.GetProductByID(id);

            if (product == null) { return HttpNotFound(); }
            // Same toggle; the "on" class is btn-success and the button uses the "status" class.
            product.Active = product.Active == true ? !product.Active : true;
            unitOfWork.ProductRepository.UpdateProduct(product);
            unitOfWork.ProductRepository.Save();

            if (product.Active == true) { return Json("status btn btn-circle btn-success"); }
            return Json("status btn btn-circle btn-default");
        }
        
        /// <summary>
        /// ChildActionOnly means this action can only be rendered from inside another view. The
        /// categories go both to ViewBag.IdCategory and to the partial's model.
        /// </summary>
        [ChildActionOnly]
        public ActionResult CategoryList() 
        { 
            var category = unitOfWork.CategoryRepository.GetCategories();

            ViewBag.IdCategory = category;
            return PartialView(category);
        }
        /// <summary>
        /// Returns false when the product is missing. Otherwise it returns the stored Sort value.
        /// </summary>
        public JsonResult SaveSort(int id, int? sort) 
        {
            var entity = unitOfWork.ProductRepository.GetProductByID(id);
            if (entity == null)
            {
                return Json(false);
            }
            // Clearing Sort first means a null sort removes the order value, while a number such
            // as 3 replaces it.
            entity.Sort = null;
            if (sort != null)
            {
                entity.Sort = sort;
            }           
            
            unitOfWork.ProductRepository.UpdateProduct(entity);
            unitOfWork.ProductRepository.Save();

            return Json(entity.Sort); 
        }

        [HttpPost]
        public ActionResult Delete(int id)
        {
            // Images are removed first, while they can still be found by this product id.
            DeleteProductImage(id);
            unitOfWork.ProductRepository.DeleteProduct(id);
            unitOfWork.ProductRepository.Save();
            
            return Json(true);
        }

	    /// <summary>
	    /// NonAction keeps this public helper from being reached as a request.
	    /// </summary>
	    [NonAction]
	    public void DeleteProductImage(int productId)
	    {
			var productImage = unitOfWork.ProductImageRepository.GetProductImagesByProductId(productId);
			
			foreach (var item in productImage)
			{				
				// Each image has three stored copies, the original plus thumb and medium versions,
				// and all three paths are deleted.
				var physicalPath = Server.MapPath("~/Images/ads/" + productId + "/" + item.Image);
		        Command.DeleteFile(physicalPath);

				physicalPath = Server.MapPath("~/Images/ads/" + productId + "/thumb/" + item.Image);
		        Command.DeleteFile(physicalPath);
				
				physicalPath = Server.MapPath("~/Images/ads/" + productId + "/medium/" + item.Image);
		        Command.DeleteFile(physicalPath);
			}
			// The image rows are deleted and saved only after every file has been removed.
			unitOfWork.ProductImageRepository.DeleteProductImage(productImage);
			unitOfWork.ProductImageRepository.Save();	
		}
    }
}
