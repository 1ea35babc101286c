/*
 * Admin MVC controller that manages website listings, stored as products whose Type is 3, through
 * one shared UnitOfWork. It covers listing and filtering, viewing, creating and editing with one
 * optional image per product, toggling flags, sorting and deleting. Create and Edit check the
 * domain name against a pattern and against other Type 3 products before saving, and they keep
 * image files in a folder named after the product Id. Opening a product in Details or Edit marks
 * it as seen, which drives the "new" flag on the list. The ranking section lets a page poll in
 * batches of 100, fetching a Google toolbar rank and an Alexa country rank for each domain and
 * writing them back to the products.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Entity.Validation;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using MireTec.DAL;
using MireTec.Areas.Admin.Models;
using MireTec.Models;
using System.Net.Mail;
using System.Text.RegularExpressions;
using System.Linq.Expressions;
using MireTec.Common;
using System.Xml.Linq;
using System.IO;
using System.Text;
using System.Net;

namespace MireTec.Areas.Admin.Controllers
{
    public class WebsiteController : BaseController
    {
        //
        // GET: /Admin/Website/

         private UnitOfWork unitOfWork;
         /// <summary>
         /// The parameterless constructor creates its own UnitOfWork, and every action reads and
         /// saves through that one instance held in unitOfWork.
         /// </summary>
         public WebsiteController()
            : this(new UnitOfWork())
        {

        }
         /// <summary>
         /// Takes a caller-supplied UnitOfWork, so all the repositories the actions use can be
         /// replaced together.
         /// </summary>
         public WebsiteController(UnitOfWork uow)
        {
            unitOfWork = uow;
        }

         #region Product
         /// <summary>
         /// List
         /// </summary>
        public ActionResult Index(int cateId = -1, string feetype = "")
        {
            // Any exception while building the list sends the user to Home Index instead of
            // showing an error page.
            try
            {
                // The base query is all products, or only those of cateId when it isn't -1, kept
                // to Type 3. A feetype of "toptype", "vip" or "hot" replaces it with the same
                // query plus that flag, and any other value leaves it as is; for example, cateId=5
                // and feetype="vip" gives Type 3 products of category 5 whose IsVip is true.
                var model = cateId == -1 ? unitOfWork.ProductRepository.GetProducts().Where(p => p.Type == 3) : unitOfWork.ProductRepository.GetProducts(cateId).Where(p => p.Type == 3);
                if (feetype == "toptype")
                {
                    model = cateId == -1 ? unitOfWork.ProductRepository.GetProducts().Where(p => p.Type == 3 && p.TopType == true) : unitOfWork.ProductRepository.GetProducts(cateId).Where(p => p.Type == 3 && p.TopType == true);
                }
                if (feetype == "vip")
                {
                    model = cateId == -1 ? unitOfWork.ProductRepository.GetProducts().Where(p => p.Type == 3 && p.IsVip == true) : unitOfWork.ProductRepository.GetProducts(cateId).Where(p => p.Type == 3 && p.IsVip == true);
                }
                if (feetype == "hot")
                {
                    model = cateId == -1 ? unitOfWork.ProductRepository.GetProducts().Where(p => p.Type == 3 && p.IsHot == true) : unitOfWork.ProductRepository.GetProducts(cateId).Where(p => p.Type == 3 && p.IsHot == true);
                }

                // True when any Type 3 product that has an IdCustomer, or a CreateBy other than 1,
                // has IsView null or false. It ignores cateId and feetype, and the IsView action
                // clears it by using the same filter.
                bool checkNew = unitOfWork.ProductRepository.GetProducts().Any(p => p.Type == 3 && (p.IdCustomer != null || p.CreateBy != 1) && (p.IsView == null || p.IsView == false));
                ViewBag.CheckNew = checkNew;
                ViewBag.CateId = cateId;
                return View(model);
            }
            catch (Exception ex)
            {
                return RedirectToAction("Index","Home");
                
            }
           

        }
       
        public ActionResult Details(int id = 0)
        {
            // Returns 404 when no product has the id, which includes the default id of 0 unless
            // such a row exists.
            Product product = unitOfWork.ProductRepository.GetProductByID(id);
            if (product == null)
            {
                return HttpNotFound();
            }
            // Opening a product marks it as seen; null counts as unseen, and the save runs only
            // when the value actually changes.
            if (product.IsView == null || product.IsView == false)
            {
                product.IsView = true;
                unitOfWork.ProductRepository.UpdateProduct(product);
                unitOfWork.ProductRepository.Save();
            }
            return View(product);
        }
        /// <summary>
        /// Create  get
        /// </summary>
        public ActionResult Create()
        {
            // Categories go into ViewBag for the form, and the numeric fields start at zero so the
            // form shows 0 instead of an empty box.
            var categories = unitOfWork.CategoryRepository.GetCategories();
            ViewBag.Categories = categories;

            Product viewModel = new Product();
            viewModel.BounceRate = 0;
            viewModel.BackLink = 0;
            viewModel.Price = 0;
            return View(viewModel);
        }

        //
        // POST: /Admin/Website/Create
        [HttpPost]
        [ValidateInput(false)]
        [ValidateAntiForgeryToken]
        public ActionResult Create(FormCollection form, HttpPostedFileBase files)
        {
            // The current user comes from Session["User"], and its Id fills CreateBy and UpdateBy.
            // int.Parse on Category, BackLink or BounceRate throws if that field is missing or not
            // a number.
            UserModel userModel = (UserModel)Session["User"];
            var product = new Product();
            product.DomainName = form["DomainName"].Trim();
            product.Name = form["Name"].Trim();
            product.IdCategory = int.Parse(form["Category"]);
            product.Type = 3;
            // Price drops everything from the first dot and then strips commas: "1,250,000.50"
            // becomes "1,250,000" and then 1250000. An empty field gives 0.
            product.Price = string.IsNullOrEmpty(form["Price"]) ? 0 : double.Parse(form["Price"].Split('.')[0].Replace(",", ""));
            product.Viewer = 0;
            product.BackLink = int.Parse(form["BackLink"]);
            product.BounceRate = int.Parse(form["BounceRate"]);
            // A ticked checkbox posts "on" and an unticked one posts nothing, so any other value
            // counts as false.
            product.TopType = form["TopType"] == "on" ? true : false;
            product.IsVip = form["IsVip"] == "on" ? true : false;
            product.IsHot = form["IsHot"] == "on" ? true : false;
            product.Active = form["Active"] == "on" ? true : false;
            product.IsDeleted = false;
            product.Summary = form["Summary"];
            product.Description = form["Description"];
            // Both the creation and update stamps use server local time.
            product.DateCreate = DateTime.Now;
            product.CreateBy = userModel.Id;
            product.DateUpdate = DateTime.Now;
            product.UpdateBy = userModel.Id;
            // Categories are set before validation, so a form shown again after an error still has
            // them.
            var categories = unitOfWork.CategoryRepository.GetCategories();
            ViewBag.Categories = categories;
            string domainPatern = @"^([a-zA-Z0-9]([a-zA-Z0-9\-]{0,61}[a-zA-Z0-9])?\.)+[a-zA-Z]{2,10}$";
            if (!Regex.IsMatch(product.DomainName, domainPatern))
            {
                // The message goes to TempData with the domain wrapped in bold markup, and the
                // unsaved product is shown again.
                TempData["error"] = "Lỗi định dạng tên trang web: <b>" + product.DomainName + "</b>";
                return View(product);
            }
            // The duplicate check is an exact match on DomainName among Type 3 products only.
            bool checkExisted = unitOfWork.ProductRepository.GetProducts().Any(p => p.DomainName == product.DomainName && p.Type == 3);
            if (checkExisted)
            {
                TempData["error"] = "Đã tồn tại tên trang web: <b>" + product.DomainName + "</b>";
                return View(product);
            }
            else
            {
                // The product is inserted and saved before its image, because product.Id names the
                // image folder and fills ProductImage.IdProduct and is read only after this save.
                unitOfWork.ProductRepository.InsertProduct(product);
                unitOfWork.ProductRepository.Save();
                if (files != null)
                {
                    try
                    {
                        // Only the first uploaded file is read, and it comes from Request.Files
                        // rather than from the files parameter. An empty file name means no file
                        // was chosen, so no image is stored.
                        HttpPostedFileBase hpf = Request.Files[0];
                        if (!string.IsNullOrEmpty(hpf.FileName))
                        {
                            // GetNameImage picks the stored name and SaveImage writes it into the
                            // product's folder with the "product" option. DeleteProductImage later
                            // removes that file along with thumb and medium copies under the same
                            // folder.
                            string path = Server.MapPath("~/Images/website/" + product.Id + "/");
                            string fileName = MireTec.Common.Command.GetNameImage(hpf);
                            MireTec.Common.Command.SaveImage(path, fileName, hpf, "product");
                            ProductImage productImage = new ProductImage();
                            productImage.Image = fileName;
                            productImage.Active = true;
                            productImage.IdProduct = product.Id;
                            productImage.DateCreate = DateTime.Now;
                            productImage.DateUpdate = DateTime.Now;
                            unitOfWork.ProductImageRepository.InsertProductImage(productImage);
                            unitOfWork.ProductImageRepository.Save();
                        }
                    }
                    catch (Exception ex)
                    {
                        // A failure while storing the image is rethrown after the product row has
                        // already been saved.
                        throw ex;
                    }
                }
                return RedirectToAction("Index","Website");
            }
        }
        //
        // GET: /Admin/Website/Edit/5

        public ActionResult Edit(int id)
        {
            Product product = unitOfWork.ProductRepository.GetProductByID(id);
            if (product == null)
            {
                return HttpNotFound();
            }
            // Like Details, opening the edit form marks the product as seen.
            if (product.IsView == null || product.IsView == false)
            {
                product.IsView = true;
                unitOfWork.ProductRepository.UpdateProduct(product);
                unitOfWork.ProductRepository.Save();
            }
            var categories = unitOfWork.CategoryRepository.GetCategories();
            // SingleOrDefault assumes at most one image per product: none gives null, and more
            // than one throws InvalidOperationException.
            var productImage = unitOfWork.ProductImageRepository.GetProductImagesByProductId(id).SingleOrDefault();
            ViewBag.ProductImage = productImage;
            ViewBag.Categories = categories;
            return View(product);
        }

        //
        // POST: /Admin/Website/Edit/5

        [HttpPost]
        [ValidateInput(false)]
        [ValidateAntiForgeryToken]
        public ActionResult Edit(FormCollection form, HttpPostedFileBase files)
        {
            try
            {
                UserModel userModel = (UserModel)Session["User"];
                // The product is loaded by the posted Id; a missing or non-numeric Id makes
                // int.Parse throw.
                int productId = int.Parse(form["Id"]);
                Product product = unitOfWork.ProductRepository.GetProductByID(productId);
                // Only these fields come from the form. The flags, BackLink, BounceRate and the
                // creation fields keep their stored values.
                product.Name = form["Name"];
                product.DomainName = form["DomainName"];
                product.Price = string.IsNullOrEmpty(form["Price"]) ? 0 : double.Parse(form["Price"].Split('.')[0].Replace(",", ""));
                product.Summary = form["Summary"];
                product.Description = form["Description"];
                product.IdCategory = int.Parse(form["Category"]);
                // A null Viewer count is replaced by 0.
                product.Viewer = product.Viewer == null ? 0 : product.Viewer;
                product.Type = 3;
                product.DateUpdate = DateTime.Now;
                product.UpdateBy = userModel.Id;
                var categories = unitOfWork.CategoryRepository.GetCategories();
                ViewBag.Categories = categories;
                // This is the same domain rule as in Create.
                string domainPatern = @"^([a-zA-Z0-9]([a-zA-Z0-9\-]{0,61}[a-zA-Z0-9])?\.)+[a-zA-Z]{2,10}$";
                if (!Regex.IsMatch(product.DomainName, domainPatern))
                {
                    TempData["error"] = "Lỗi định dạng tên trang web: <b>" + product.DomainName + "</b>";
                    // This returns before the only Save in this method, so none of the edits above
                    // are saved on this path.
                    return View(product);
                }
                // The product itself is excluded, so keeping its own domain doesn't count as a
                // duplicate.
                bool checkExisted = unitOfWork.ProductRepository.GetProducts().Any(p => p.DomainName == product.DomainName && p.Type == 3 && p.Id != productId);
                if (checkExisted)
                {
                    TempData["error"] = "Đã tồn tại tên trang web: <b>" + product.DomainName + "</b>";
                    return View(product);
                }
               
                if (files != null)
                {
                    try
                    {
                        HttpPostedFileBase hpf = Request.Files[0];
                        if (!string.IsNullOrEmpty(hpf.FileName))
                        {
                            string fileName = hpf.FileName;
                            string path = Server.MapPath("~/Images/website/" + productId + "/");
                            // With no stored image a new row is added. Otherwise the old file is
                            // deleted from the folder, the new file is saved, and the existing row
                            // is pointed at the new name, so the product keeps a single image row.
                            var productImage = unitOfWork.ProductImageRepository.GetProductImagesByProductId(productId).SingleOrDefault();
                            if (productImage == null)
                            {
                                fileName = MireTec.Common.Command.GetNameImage(hpf);
                                MireTec.Common.Command.SaveImage(path, fileName, hpf, "product");
                                productImage = new ProductImage();
                                productImage.Image = fileName;
                                productImage.Active = true;
                                productImage.IdProduct = product.Id;
                                productImage.DateCreate = DateTime.Now;
                                productImage.DateUpdate = DateTime.Now;
                                unitOfWork.ProductImageRepository.InsertProductImage(productImage);
                            }
                            else
                            {
                                MireTec.Common.Command.DeleteImage(path, productImage.Image);
                                fileName = MireTec.Common.Command.GetNameImage(hpf);
                                MireTec.Common.Command.SaveImage(path, fileName, hpf, "product");
                                productImage.Image = fileName;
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
                // This is the only Save in this method; no ProductImageRepository.Save is called
                // on this path.
                unitOfWork.ProductRepository.Save();
                return RedirectToAction("Index");
            }
            catch (DbEntityValidationException dbEx)
            {
                // Each validation failure is written to the console with its entity type, state,
                // property and message. The bare throw then rethrows the original exception.
                foreach (var validationErrors in dbEx.EntityValidationErrors)
                {
                    Console.WriteLine("Entity of type \"{0}\" in state \"{1}\" has the following validation errors:", validationErrors.Entry.Entity.GetType().Name, validationErrors.Entry.State);

                    foreach (var validationError in validationErrors.ValidationErrors)
                    {
                        Console.WriteLine("- Property: \"{0}\", Error: \"{1}\"", validationError.PropertyName, validationError.ErrorMessage);
                    }
                }
                throw;
            }
        }


         #endregion
       

        #region Isview
        [HttpPost]
        public ActionResult IsView(bool isView)
        {
            // Uses the same filter as CheckNew in Index. Every matching product is set to seen and
            // saved one at a time.
            var data = unitOfWork.ProductRepository.GetProducts().Where(p => p.Type == 3 && (p.IdCustomer != null || p.CreateBy != 1) && (p.IsView == null || p.IsView == false));
            if (data.ToList().Count > 0)
            {
                foreach (var item in data.ToList())
                {
                    item.IsView = true;
                    unitOfWork.ProductRepository.UpdateProduct(item);
                    unitOfWork.ProductRepository.Save(); 
                }

            }

            // Replies with a success result and a label snippet whether or not any product
            // changed.
            AlertModel Reply = new AlertModel();
            Reply.result = true;
            Reply.alert = "Đã xem";
            Reply.html = "<label class='label label-success'>" + Reply.alert + "</label>";
            return Json(Reply, JsonRequestBehavior.AllowGet);
        }
        #endregion

        #region Active
        [HttpPost]
        public ActionResult IsVip(int id)
        {
            var product = unitOfWork.ProductRepository.GetProductByID(id);
            if (product == null)
            {
                return HttpNotFound();
            }
            // The toggle turns null into true, true into false and false into true. The reply is
            // the button's CSS class list: a colored style when the flag is on and btn-default
            // when it is off.
            product.IsVip = product.IsVip == null ? true : !product.IsVip;
            unitOfWork.ProductRepository.UpdateProduct(product);
            unitOfWork.ProductRepository.Save();
            return Convert.ToBoolean(product.IsVip) ? Json("IsVip btn btn-circle btn-danger") : Json("IsVip btn btn-circle btn-default");
        }
        [HttpPost]
        public ActionResult TopType(int id)
        {
            var product = unitOfWork.ProductRepository.GetProductByID(id);
            if (product == null)
            {
                return HttpNotFound();
            }
            // Uses the same toggle and reply pattern as IsVip, for TopType.
            product.TopType = product.TopType == null ? true : !product.TopType;
            unitOfWork.ProductRepository.UpdateProduct(product);
            unitOfWork.ProductRepository.Save();
            return Convert.ToBoolean(product.TopType) ? Json("TopType btn btn-circle btn-info") : Json("TopType btn btn-circle btn-default");
        }
        [HttpPost]
        public ActionResult IsHot(int id)
        {
            var product = unitOfWork.ProductRepository.GetProductByID(id);
            if (product == null)
            {
                return HttpNotFound();
            }
            // Uses the same toggle and reply pattern, for IsHot.
            product.IsHot = product.IsHot == null ? true : !product.IsHot;
            unitOfWork.ProductRepository.UpdateProduct(product);
            unitOfWork.ProductRepository.Save();
            return Convert.ToBoolean(product.IsHot) ? Json("IsHot btn btn-circle btn-warning") : Json("IsHot btn btn-circle btn-default");
        }
        [HttpPost]
        public ActionResult Active(int id)
        {
            var product = unitOfWork.ProductRepository.GetProductByID(id);
            if (product == null)
            {
                return HttpNotFound();
            }
            // Uses the same toggle pattern for Active, and the reply starts with the class
            // "status".
            product.Active = product.Active == null ? true : !product.Active;
            unitOfWork.ProductRepository.UpdateProduct(product);
            unitOfWork.ProductRepository.Save();
            return Convert.ToBoolean(product.Active) ? Json("status btn btn-circle btn-success") : Json("status btn btn-circle btn-default");
        }
        #endregion


        #region Category
        /// <summary>
        /// Rendered only as a child action inside another view. The category list serves as both
        /// the model and ViewBag.IdCategory.
        /// </summary>
        [ChildActionOnly]
        public ActionResult CategoryList()
        {
            var categories = unitOfWork.CategoryRepository.GetCategories();
            ViewBag.IdCategory = categories;
            return PartialView(categories);
        }

        #endregion

        #region Save Sort
        /// <summary>
        /// A null sort clears Sort and any other value is stored. The JSON reply is the stored
        /// value, so sort=3 returns 3 and no sort returns null.
        /// </summary>
        public JsonResult SaveSort(int id, int? sort)
        {
            var product = unitOfWork.ProductRepository.GetProductByID(id);
            product.Sort = null;
            if (sort.HasValue)
            {
                product.Sort = sort;
            }
            unitOfWork.ProductRepository.UpdateProduct(product);
            unitOfWork.ProductRepository.Save();
            return Json(product.Sort);
        }

        #region Delete

        [HttpPost]
        public ActionResult Delete(int id)
        {
            // Image files and rows are removed first, then the product row is deleted and saved.
            // The reply is true once these calls return.
            DeleteProductImage(id);
            unitOfWork.ProductRepository.DeleteProduct(id);
            unitOfWork.ProductRepository.Save();
            return Json(true);
        }
        #endregion

        #region Delete product image
        /// <summary>
        /// NonAction stops this public method from being reachable as a URL. For each image row it
        /// deletes the main file and the thumb and medium copies in the product folder, then
        /// deletes all the rows in one call and saves.
        /// </summary>
        [NonAction]
        public void DeleteProductImage(int productId)
        {
            var productImages = unitOfWork.ProductImageRepository.GetProductImagesByProductId(productId);
            foreach (var item in productImages)
            {
                string path = Server.MapPath("~/Images/website/" + item.IdProduct + "/" + item.Image);
                MireTec.Common.Command.DeleteFile(path);
                path = Server.MapPath("~/Images/website/" + item.IdProduct + "/thumb/" + item.Image);
                MireTec.Common.Command.DeleteFile(path);
                path = Server.MapPath("~/Images/website/" + item.IdProduct + "/medium/" + item.Image);
                MireTec.Common.Command.DeleteFile(path);
            }
            unitOfWork.ProductImageRepository.DeleteProductImage(productImages);
            unitOfWork.ProductImageRepository.Save();
        }
        #endregion

        #endregion




        #region Xếp hạng website
        [HttpGet]
        public ActionResult PageRank(int cateId = -1)
        {
            try
            {
                // Lists up to 1000 Type 3 products, optionally from one category, with the most
                // viewed first and the newest first among equal view counts.
                var model = cateId == -1 ? unitOfWork.ProductRepository.GetProducts().Where(p => p.Type == 3).OrderByDescending(p => p.Viewer).ThenByDescending(p => p.DateCreate).Take(1000)
                    : unitOfWork.ProductRepository.GetProducts(cateId).Where(p => p.Type == 3).OrderByDescending(p => p.Viewer).ThenByDescending(p => p.DateCreate).Take(1000);

                ViewBag.CateId = cateId;
                return View(model);
            }
            catch (Exception ex)
            {
                return RedirectToAction("Index", "Home");

            }
        }
        /// <summary>
        /// One polling step: the client sends the ids already handled as idList, and each call
        /// handles the next batch and returns the longer list. Result 1 means a batch was handled,
        /// 2 means stop (ten or more rounds, or nothing left), and 0 means an exception.
        /// </summary>
        [HttpPost]
        public JsonResult PageRank(int optionType, string idList, int countTimer)
        {
            
            try
            {
                var pagerank = new Dictionary<int, int>();
                var alexapagerank = new Dictionary<int, int>();
                bool update = false;
                // "12|15|" splits into "12", "15" and an empty string, and the empty entry matches
                // no id.
                string[] checkedId = idList.Split('|');
                
                // The client supplies countTimer; from 10 upward the call stops before querying.
                if (countTimer >= 10)
                {
                    return Json(new JsonModel { result = 2 }, JsonRequestBehavior.AllowGet);
                }

                // Takes the next 100 Type 3 products not yet in idList, in the same order as the
                // GET list. The query stays an IQueryable, so each foreach below runs it again.
                var model = unitOfWork.ProductRepository.GetProducts().Where(p => p.Type == 3 && !checkedId.Contains(p.Id.ToString())).OrderByDescending(p => p.Viewer).ThenByDescending(p => p.DateCreate).Take(100).Select(p => new { p.Id, p.DomainName });
                if (model.Count() == 0)
                {
                    return Json(new JsonModel { result = 2 }, JsonRequestBehavior.AllowGet);
                }
                // optionType 1 fetches the Google rank only, 2 the Alexa rank only, and 3 both.
                // Any other value fetches nothing, so update stays false and the reply is result 1
                // with idList unchanged.
                if (optionType == 1)
                {
                    foreach (var item in model)
                    {
                        var page = GetPageRank(item.DomainName);
                        pagerank.Add(item.Id, page);
                        update = true;
                    }
                }
                else if (optionType == 2)
                {
                    foreach (var item in model)
                    {
                        var page = GetAlexaRank(item.DomainName);
                        alexapagerank.Add(item.Id, page);
                        update = true;
                    }
                }
                else if (optionType == 3)
                {
                    foreach (var item in model)
                    {
                        var pageG = GetPageRank(item.DomainName);
                        var pageA = GetAlexaRank(item.DomainName);
                        pagerank.Add(item.Id, pageG);
                        alexapagerank.Add(item.Id, pageA);
                        update = true;
                    }
                }
                // Each product in the batch is reloaded and given any rank that was fetched,
                // keeping its stored value for a rank that wasn't. It is then saved and its id
                // appended, so idList "12|" with batch ids 7 and 9 becomes "12|7|9|".
                if (update)
                {
                    foreach (var item in model)
                    {
                        var p = unitOfWork.ProductRepository.GetProductByID(item.Id);
                        p.GooglePageRank = pagerank.ContainsKey(item.Id) == true ? pagerank[item.Id] : p.GooglePageRank;
                        p.AlexaPageRank = alexapagerank.ContainsKey(item.Id) == true ? alexapagerank[item.Id] : p.AlexaPageRank;
                        unitOfWork.ProductRepository.UpdateProduct(p);
                        unitOfWork.ProductRepository.Save();

                        idList = idList + item.Id + "|";
                    }
                }


                return Json(new JsonModel { result = 1, message = idList }, JsonRequestBehavior.AllowGet);
            }
            catch (Exception ex)
            {
                return Json(new JsonModel { result = 0 }, JsonRequestBehavior.AllowGet);
            }
        }

        /// <summary>
        /// Reads the RANK attribute of the first COUNTRY element from the Alexa XML for the domain.
        /// A missing or non-numeric rank, or any load or parse failure, gives -1.
        /// </summary>
        private int GetAlexaRank(string domain)
        {
            var rank = 0;
            try
            {
                string url = string.Format("http://data.alexa.com/data?cli=10&dat=snbamz&url={0}", domain);
                XDocument xmlDoc = XDocument.Load(url);
                var popularity = xmlDoc.Descendants("POPULARITY").Select(node => node.Attribute("TEXT").Value).FirstOrDefault();
                var countryRank = xmlDoc.Descendants("COUNTRY").Select(node => node.Attribute("RANK").Value).FirstOrDefault();

                if (!int.TryParse(countryRank, out rank))
                    rank = -1;
            }
            catch (Exception ex)
            {
                return -1;
            }
            return rank;

        }

        /// <summary>
        /// Builds a Google toolbar query from a checksum of the URL plus the encoded URL, then
        /// reads the last field of a three-part, colon-separated reply, so "Rank_1:1:4" gives 4.
        /// Any other reply shape, or any error, leaves the result at -1.
        /// </summary>
        public static int GetPageRank(string url)
        {
            int pagerRank = -1;
            try
            {
                url = string.Format("http://toolbarqueries.google.com/tbr?client=navclient-auto&features=Rank&ch={0}&q=info:{1}", ComputeHash(url), UrlEncode(url));
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);

                string respBody;
                using (WebResponse response = request.GetResponse())
                using (StreamReader responseReader = new StreamReader(response.GetResponseStream()))
                    respBody = responseReader.ReadToEnd();

                string[] parts = respBody.Split(':');
                if (parts.Length == 3)
                    pagerRank = Int32.Parse(parts[2]);
            }
            catch (Exception ex)
            {
                
            }
            return pagerRank;
        }
        /// <summary>
        /// Letters, digits and ()*-_.! pass through unchanged, a space becomes '+', and every other
        /// character becomes '%' plus two uppercase hex digits of (byte)ch. For example, "a b/c"
        /// gives "a+b%2Fc".
        /// </summary>
        private static string UrlEncode(string url)
        {
            StringBuilder result = new StringBuilder();
            foreach (char ch in url)
            {
                if ((ch >= 'a' && ch <= 'z') ||
                    (ch >= 'A' && ch <= 'Z') ||
                    (ch >= '0' && ch <= '9'))
                {
                    result.Append(ch);
                }
                else if (ch == ' ')
                {
                    result.Append('+');
                }
                else if ("()*-_.!".IndexOf(ch) >= 0)
                {
                    result.Append(ch);
                }
                else
                {
                    result.AppendFormat("%{0:X2}", (byte)ch);
                }
            }
            return result.ToString();
        }
        /// <summary>
        /// Computes a checksum over "info:" plus the URL. Characters are packed four to a word,
        /// lowest first, into a, b and c in blocks of 12, with Mix after each block. The tail and
        /// the total length go into a last block before a final Mix, and the result is "6" followed
        /// by c in decimal.
        /// </summary>
        private static string ComputeHash(string url)
        {
            uint a, b, c;
            uint keyPos = 0;
            url = string.Format("info:{0}", url);
            // length counts the characters still to process, and keyPos is the index where the
            // next block starts.
            int length = url.Length;

            a = b = 0x9E3779B9;
            c = 0xE6359A60;

            // Process the input string
            while (length >= 12)
            {
                // Each character is shifted by 0, 8, 16 or 24 bits. uint arithmetic wraps silently
                // in the default unchecked context.
                a += (uint)(url[(int)keyPos + 0] + (url[(int)keyPos + 1] << 8) + (url[(int)keyPos + 2] << 16) + (url[(int)keyPos + 3] << 24));
                b += (uint)(url[(int)keyPos + 4] + (url[(int)keyPos + 5] << 8) + (url[(int)keyPos + 6] << 16) + (url[(int)keyPos + 7] << 24));
                c += (uint)(url[(int)keyPos + 8] + (url[(int)keyPos + 9] << 8) + (url[(int)keyPos + 10] << 16) + (url[(int)keyPos + 11] << 24));
                Mix(ref a, ref b, ref c);
                keyPos += 12;
                length -= 12;
            }

            // The full length is added to c, and the tail fills c only from bit 8 upward, leaving
            // the low byte to the length. For example, "abc.com" becomes "info:abc.com", which is
            // 12 characters: one block runs, length drops to 0, the switch adds nothing, and c
            // gains 12.
            c += (uint)url.Length;
            // Cases fall through with goto case, so a tail of n characters adds all of them from
            // index n-1 down to 0, and a length of 0 goes straight to default.
            switch (length)
            {
                case 11:
                    c += (uint)url[((int)keyPos) + 10] << 24;
                    goto case 10;
                case 10:
                    c += (uint)url[((int)keyPos) + 9] << 16;
                    goto case 9;
                case 9:
                    c += (uint)url[((int)keyPos) + 8] << 8;
                    goto case 8;
                case 8:
                    b += (uint)url[((int)keyPos) + 7] << 24;
                    goto case 7;
                case 7:
                    b += (uint)url[((int)keyPos) + 6] << 16;
                    goto case 6;
                case 6:
                    b += (uint)url[((int)keyPos) + 5] << 8;
                    goto case 5;
                case 5:
                    b += url[((int)keyPos) + 4];
                    goto case 4;
                case 4:
                    a += (uint)url[((int)keyPos) + 3] << 24;
                    goto case 3;
                case 3:
                    a += (uint)url[((int)keyPos) + 2] << 16;
                    goto case 2;
                case 2:
                    a += (uint)url[((int)keyPos) + 1] << 8;
                    goto case 1;
                case 1:
                    a += url[((int)keyPos) + 0];
                    goto default;
                default:
                    break;
            }
            Mix(ref a, ref b, ref c);

            return string.Format("6{0}", c.ToString());
        }
        /// <summary>
        /// Scrambles the three words in place through nine rounds, each subtracting the other two
        /// words and then xoring in a shifted value. The step order and shift amounts determine the
        /// output, so changing any of them changes every checksum.
        /// </summary>
        private static void Mix(ref uint a, ref uint b, ref uint c)
        {
            a -= b;
            a -= c;
            a ^= c >> 13;
            b -= c;
            b -= a;
            b ^= a << 8;
            c -= a;
            c -= b;
            c ^= b >> 13;
            a -= b;
            a -= c;
            a ^= c >> 12;
            b -= c;
            b -= a;
            b ^= a << 16;
            c -= a;
            c -= b;
            c ^= b >> 5;
            a -= b;
            a -= c;
            a ^= c >> 3;
            b -= c;
            b -= a;
            b ^= a << 10;
            c -= a;
            c -= b;
            c ^= b >> 15;
        }
        #endregion

    }
}
