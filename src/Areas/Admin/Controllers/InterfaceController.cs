/*
 * Admin controller for interface-template products, which are product rows with Type 2. It lists
 * them by category and flag, creates and edits them with one optional image each, toggles their
 * flags from AJAX buttons, and deletes them along with their image files. Every action goes
 * through the single UnitOfWork held in a field, so product and image repository calls share that
 * instance. Opening an entry in Details or Edit, or posting to IsView, sets IsView to true. This
 * clears the "new entries" marker that Index computes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using MireTec.Models;
using MireTec.DAL;
using MireTec.Common;

namespace MireTec.Areas.Admin.Controllers
{
    public class InterfaceController : BaseController
    {
        /// <summary>
        /// Shared data-access entry point for every action of this controller instance; set only by
        /// the constructors.
        /// </summary>
        private UnitOfWork unitOfWork;

        /// <summary>
        /// The parameterless constructor builds its own UnitOfWork and chains to the injecting
        /// constructor.
        /// </summary>
        public InterfaceController() : this(new UnitOfWork())
        {
        }
        /// <summary>
        /// Accepts a supplied UnitOfWork so that callers can choose the data source.
        /// </summary>
        public InterfaceController(UnitOfWork uow)
        {
            unitOfWork = uow;
        }

        //
        // GET: /Admin/Interface/

        public ActionResult Index(int cateId = -1, string feetype = "")
        {
            try
            {
                // Base list is every Type 2 product, limited to one category unless cateId keeps
                // its default of -1. The feetype branches below replace this list rather than
                // narrowing it further.
                IEnumerable<MireTec.DAL.Product> ListProduct = cateId == -1 ? unitOfWork.ProductRepository.GetProducts().Where(p => p.Type == 2) : unitOfWork.ProductRepository.GetProducts(cateId).Where(p => p.Type == 2);

                // The feetype values are compared exactly, so at most one branch matches. An empty
                // or unknown value such as "" or "Hot" leaves the unfiltered base list.
                if (feetype == "toptype")
                {
                    ListProduct = cateId == -1 ? unitOfWork.ProductRepository.GetProducts().Where(p => p.Type == 2 && p.TopType == true) : unitOfWork.ProductRepository.GetProducts(cateId).Where(p => p.Type == 2 && p.TopType == true);
                }

                if (feetype == "vip")
                {
                    ListProduct = cateId == -1 ? unitOfWork.ProductRepository.GetProducts().Where(p => p.Type == 2 && p.IsVip == true) : unitOfWork.ProductRepository.GetProducts(cateId).Where(p => p.Type == 2 && p.IsVip == true);
                }

                if (feetype == "hot")
                {
                    ListProduct = cateId == -1 ? unitOfWork.ProductRepository.GetProducts().Where(p => p.Type == 2 && p.IsHot == true) : unitOfWork.ProductRepository.GetProducts(cateId).Where(p => p.Type == 2 && p.IsHot == true);
                }

                // The marker is computed over all categories, whatever cateId is. An entry counts
                // as new when it has a customer id or a creator id other than 1, and its IsView is
                // false or null.
                bool HasNew = unitOfWork.ProductRepository.GetProducts().Any(p => p.Type == 2 && (p.IdCustomer != null || p.CreateBy != 1) && (p.IsView == false || p.IsView == null));
                ViewBag.CheckNew = HasNew;

                // Passed back to the view, presumably so the selected category stays selected.
                ViewBag.CateId = cateId;

                return View(ListProduct);
            }
            catch (Exception ex)
            {
                // Any failure while building the list sends the user to the Home index instead of
                // showing an error page.
                return RedirectToAction("Index", "Home");
            }
        }

        //Details

        public ActionResult Details(int id = 0)
        {
            Product product = unitOfWork.ProductRepository.GetProductByID(id);
            if (product == null)
            {
                return HttpNotFound();
            }

            // Opening an entry marks it as seen (null counts as not seen), which removes it from
            // the HasNew check in Index. It is saved only when the value actually changes.
            if (product.IsView == null || product.IsView == false)
            {
                product.IsView = true;
                unitOfWork.ProductRepository.UpdateProduct(product);
                unitOfWork.ProductRepository.Save();
            }

            return View(product);
        }

        //
        // GET: /Admin/Interface/Create

        public ActionResult Create()
        {
            // The create form needs the full category list for its category selector.
            IEnumerable<Category> Categories = unitOfWork.CategoryRepository.GetCategories();            
            ViewBag.Categories = Categories;
            return View();
        }

        //
        // POST: /Admin/Interface/Create

        [ValidateInput(false)]
        [HttpPost]
        [ValidateAntiForgeryToken]
        public ActionResult Create(FormCollection form, HttpPostedFileBase files)
        {
            // Reads the signed-in user from session; its Id is stored as both creator and updater.
            UserModel User = (UserModel)Session["User"];

            //Process Save
            Product product = new Product();
            product.Name = form["Name"].Trim();
            // Category comes from the form as a numeric id, and int.Parse throws if it is missing
            // or not a number.
            product.IdCategory = int.Parse(form["Category"]);
            product.Type = 2; //Mẫu thiết kế giao diện
            // Drops everything after the first dot and strips commas. For example "1,250.00"
            // splits to "1,250", becomes "1250" and then 1250. An empty or missing price becomes
            // 0.
            product.Price = string.IsNullOrEmpty(form["Price"]) ? 0 : double.Parse(form["Price"].Split('.')[0].Replace(",", ""));
            product.Viewer = 0;
            // Checkboxes post "on" only when ticked. A missing key yields null, which maps to
            // false.
            product.TopType = form["TopType"] == "on" ? true : false;
            product.IsVip = form["IsVip"] == "on" ? true : false;
            product.IsHot = form["IsHot"] == "on" ? true : false;
            product.Active = form["Active"] == "on" ? true : false;
            product.IsDeleted = false;
            product.Summary = form["Summary"];
            product.Description = form["Description"];
            product.DateCreate = DateTime.Now;
            product.CreateBy = User.Id;
            product.DateUpdate = DateTime.Now;
            product.UpdateBy = User.Id;

            // The product is saved before the image step because the image folder path and
            // ProductImage.IdProduct are both built from product.Id.
            unitOfWork.ProductRepository.InsertProduct(product);
            unitOfWork.ProductRepository.Save();

            //SaveImage
            if (files != null)
            {
                try
                {
                    // Takes the first file in the request; a file input left empty gives a blank
                    // FileName and skips the save.
                    var file = Request.Files[0];
                    if (!string.IsNullOrEmpty(file.FileName))
                    {
                        // Each product gets its own folder, ~/Images/interface/{Id}/.
                        // DeleteProductImage relies on this layout.
                        var path = Server.MapPath("~/Images/interface/" + product.Id + "/");

                        // The stored name comes from Command.GetNameImage rather than the uploaded
                        // file name, and that same name is written to the ProductImage row.
                        string name = Command.GetNameImage(file);
                        // Save image
                        Command.SaveImage(path, name, file, "product");

                        ProductImage productImage = new ProductImage();
                        productImage.Image = name;
                        productImage.Active = true;
                        productImage.IdProduct = product.Id;
                        productImage.DateCreate = DateTime.Now;
                        productImage.DateUpdate = DateTime.Now;
                        unitOfWork.ProductImageRepository.InsertProductImage(productImage);
                        // The image row is saved separately, after the product row already exists.
                        unitOfWork.ProductImageRepository.Save();

                    }
                }
                catch (Exception ex)
                {
                    // The exception propagates; by this point the product itself has already been
                    // saved.
                    throw ex;
                }
            }

            return RedirectToAction("Index","Interface");
        }

        //
        // GET: /Admin/Interface/Edit/5

        public ActionResult Edit(int id)
        {
            Product product = unitOfWork.ProductRepository.GetProductByID(id);

            if (product == null)
            {
                return HttpNotFound();
            }

            // Opening the edit page also counts as viewing the entry, the same as in Details.
            if (product.IsView == null || product.IsView == false)
            {
                product.IsView = true;
                unitOfWork.ProductRepository.UpdateProduct(product);
                unitOfWork.ProductRepository.Save();
            }

            IEnumerable<Category> Categories = unitOfWork.CategoryRepository.GetCategories();           

            // Assumes at most one image per product. SingleOrDefault returns null when there is
            // none and throws when there are several.
            var ProductImage = unitOfWork.ProductImageRepository.GetProductImagesByProductId(id).SingleOrDefault();
            ViewBag.ProductImage = ProductImage;

            ViewBag.Categories = Categories;

            return View(product);
        }

        //
        // POST: /Admin/Interface/Edit/5

        [ValidateInput(false)]
        [HttpPost]
        public ActionResult Edit(FormCollection form, HttpPostedFileBase files)
        {
            try
            {
                UserModel User = (UserModel)Session["User"];

                // Edit loads the product by the posted hidden Id, and the fields below overwrite
                // it. TopType, IsVip, IsHot and Active are left alone here because they change
                // only through the toggle actions.
                int Id = int.Parse(form["Id"]);

                Product product = unitOfWork.ProductRepository.GetProductByID(Id);
                product.Name = form["Name"]; //Tên giao diện
                // Uses the same price normalisation as Create, so "3,000.99" is stored as 3000.
                product.Price = string.IsNullOrEmpty(form["Price"]) ? 0 : double.Parse(form["Price"].Split('.')[0].Replace(",", ""));
                product.Summary = form["Summary"];
                product.Description = form["Description"];
                product.IdCategory = int.Parse(form["Category"]);
                // Backfills a null view counter with 0 and otherwise keeps the existing count.
                product.Viewer = product.Viewer == null ? 0 : product.Viewer;

                product.Type = 2; //Mẫu giao diện
                product.DateUpdate = DateTime.Now;
                product.UpdateBy = User.Id;
                


                //SaveImage
                if (files != null)
                {
                    try
                    {
                       
                        var file = Request.Files[0];

                        if (!string.IsNullOrEmpty(file.FileName))
                        {

                            // This initial value is always replaced by the GetNameImage result in
                            // both branches below.
                            var name = file.FileName;
                            var path = Server.MapPath("~/Images/interface/" + Id + "/");
                            

                            // Decides between adding a first image and replacing the current one.
                            var productImage = unitOfWork.ProductImageRepository.GetProductImagesByProductId(Id).SingleOrDefault();
                            if (productImage == null)
                            {
                                name = Command.GetNameImage(file);
                                // Save image
                                Command.SaveImage(path, name, file, "product");

                                productImage = new ProductImage();
                                productImage.Image = name;
                                productImage.Active = true;
                                productImage.IdProduct = product.Id;
                                productImage.DateCreate = DateTime.Now;
                                productImage.DateUpdate = DateTime.Now;
                                unitOfWork.ProductImageRepository.InsertProductImage(productImage);
                            }
                            else
                            {
                                // Delete image
                                Command.DeleteImage(path, productImage.Image);

                                name = Command.GetNameImage(file);

                                // Save image
                                Command.SaveImage(path, name, file, "product");
                                // The existing row is reused with the new file name; its
                                // DateCreate is kept.
                                productImage.Image = name;
                                productImage.DateUpdate = DateTime.Now;
                                unitOfWork.ProductImageRepository.UpdateProductImage(productImage);
                            }
                        }
                        
                    }
                    catch (Exception ex)
                    {
                        throw ex;
                    }
                }

                // The product changes are written here, after the image handling.
                unitOfWork.ProductRepository.UpdateProduct(product);
                unitOfWork.ProductRepository.Save();

                return RedirectToAction("Index");
            }
            catch (System.Data.Entity.Validation.DbEntityValidationException e)
            {
                // For each failing entity, writes its type and state, then every property error,
                // to the console before rethrowing with the original stack.
                foreach (var eve in e.EntityValidationErrors)
                {
                    Console.WriteLine("Entity of type \"{0}\" in state \"{1}\" has the following validation errors:",
                        eve.Entry.Entity.GetType().Name, eve.Entry.State);
                    foreach (var ve in eve.ValidationErrors)
                    {
                        Console.WriteLine("- Property: \"{0}\", Error: \"{1}\"",
                            ve.PropertyName, ve.ErrorMessage);
                    }
                }
                throw;
            }
        }

        //ViewChange
        [HttpPost]
        public ActionResult IsView(bool isView)
        {
            // Uses the same "new entry" condition as HasNew in Index, so after this call Index
            // reports no new entries until another one arrives.
            var ProductList = unitOfWork.ProductRepository.GetProducts().Where(p => p.Type == 2 && (p.IdCustomer != null || p.CreateBy != 1) && (p.IsView == false || p.IsView == null));
            // Each product is updated and saved one at a time inside the loop. An empty set skips
            // straight to the response.
            if (ProductList.ToList().Count > 0)
                foreach (var product in ProductList.ToList())
                {
                    product.IsView = true;
                    unitOfWork.ProductRepository.UpdateProduct(product);
                    unitOfWork.ProductRepository.Save();
                }

            AlertModel model = new AlertModel();

            model.result = true;
            model.alert = "Đã xem";
            // The response carries a ready-made success label. The alert text "Đã xem" means
            // "seen", and the client can insert the HTML directly.
            model.html = "<label class='label label-success'>" + model.alert + "</label>";

            return Json(model, JsonRequestBehavior.AllowGet);
        }

        //IsVip
        [HttpPost]
        public ActionResult IsVip(int id)
        {
            Product product = unitOfWork.ProductRepository.GetProductByID(id);
            if (product == null)
            {
                return HttpNotFound();
            }

            // Null is treated as off, so the toggle goes null→true, true→false and false→true.
            product.IsVip = product.IsVip == null ? true : !product.IsVip;
            unitOfWork.ProductRepository.UpdateProduct(product);
            unitOfWork.ProductRepository.Save();

            // Returns the button's new CSS class string: danger style when VIP is on, default
            // style when off.
            return product.IsVip == true ? Json("IsVip btn btn-circle btn-danger") : Json("IsVip btn btn-circle btn-default");
        }


        //TopType
        [HttpPost]
        public ActionResult TopType(int id)
        {
            Product product = unitOfWork.ProductRepository.GetProductByID(id);
            if (product == null)
            {
                return HttpNotFound();
            }

            // Same three-way toggle as IsVip: null or false becomes true, and true becomes false.
            product.TopType = product.TopType == null ? true : !product.TopType;
            unitOfWork.ProductRepository.UpdateProduct(product);
            unitOfWork.ProductRepository.Save();

            // Returns the info style when the product is on top and the default style otherwise.
            return product.TopType == true ? Json("TopType btn btn-circle btn-info") : Json("TopType btn btn-circle btn-default");
        }


        //IsHot
        [HttpPost]
        public ActionResult IsHot(int id)
        {
            Product product = unitOfWork.ProductRepository.GetProductByID(id);
            if (product == null)
            {
                return HttpNotFound();
            }

            // The null-safe toggle is the same here: an unset flag becomes true on the first
            // click.
            product.IsHot = product.IsHot == null ? true : !product.IsHot;
            unitOfWork.ProductRepository.UpdateProduct(product);
            unitOfWork.ProductRepository.Save();

            // Returns the warning style for hot products and the default style otherwise.
            return product.IsHot == true ? Json("IsHot btn btn-circle btn-warning") : Json("IsHot btn btn-circle btn-default");
        }


        //Active
        [HttpPost]
        public ActionResult Active(int id)
        {
            Product product = unitOfWork.ProductRepository.GetProductByID(id);
            if (product == null)
            {
                return HttpNotFound();
            }

            // Flips the published state; a null state is treated as inactive and becomes active.
            product.Active = product.Active == null ? true : !product.Active;
            unitOfWork.ProductRepository.UpdateProduct(product);
            unitOfWork.ProductRepository.Save();

            // The "status" class marks this as the status button; success style means active.
            return product.Active == true ? Json("status btn btn-circle btn-success") : Json("status btn btn-circle btn-default");
        }


        //All category
        [ChildActionOnly]
        public ActionResult CategoryList()
        {
            IEnumerable<Category> Categories = unitOfWork.CategoryRepository.GetCategories();
            ViewBag.IdCategory = Categories;
            return PartialView(Categories);
        }


        //Sort
        public JsonResult SaveSort(int id, int? sort)
        {
            Product product = unitOfWork.ProductRepository.GetProductByID(id);
            // Clearing first means a null sort value leaves Sort empty. Otherwise the posted value
            // replaces it, for example sort 3 stores 3.
            product.Sort = null;

            if (sort != null)
            {
                product.Sort = sort;
            }

            unitOfWork.ProductRepository.UpdateProduct(product);
            unitOfWork.ProductRepository.Save();

            // Returns the stored value, which is null when sorting was cleared.
            return Json(product.Sort);
        }

        //Delete
        [HttpPost]
        public ActionResult Delete(int id)
        {
            // Image files and rows are removed first, while the product id can still locate them;
            // the product row is deleted afterwards.
            DeleteProductImage(id);

            unitOfWork.ProductRepository.DeleteProduct(id);
            unitOfWork.ProductRepository.Save();

            return Json(true);
        }

        /// <summary>
        /// NonAction keeps this public helper from being routed as an MVC action.
        /// </summary>
        [NonAction]
        public void DeleteProductImage(int productId)
        {
            IEnumerable<ProductImage> ProductImages = unitOfWork.ProductImageRepository.GetProductImagesByProductId(productId);
            foreach (var ProductImage in ProductImages)
            {
                // Each image may exist as the original plus thumb and medium copies under the
                // product's folder, so all three paths are deleted.
                var path = Server.MapPath("~/Images/interface/" + productId + "/" + ProductImage.Image);
                Command.DeleteFile(path); //Delete Image

                path = Server.MapPath("~/Images/interface/" + productId + "/thumb/" + ProductImage.Image);
                Command.DeleteFile(path);

                path = Server.MapPath("~/Images/interface/" + productId + "/medium/" + ProductImage.Image);
                Command.DeleteFile(path);
            }

            // After the files are gone, all image rows for the product are removed in one call and
            // saved.
            unitOfWork.ProductImageRepository.DeleteProductImage(ProductImages);
            unitOfWork.ProductImageRepository.Save();
        }

    }
}
