/*
 * Lets an admin manage two kinds of domain listings: products of Type 1, kept through the product
 * repository, and warehouse domains, kept through the domain warehouse repository with a numeric
 * Type. Create reads a posted form and takes one of two paths: it validates and inserts one
 * product, with an optional image, or it splits a multi-line list into several warehouse rows.
 * Edit, the flag toggles, SaveSort and the delete actions load a row by id, change it and save it
 * through one shared unit of work. Other and AjaxHandler serve a paged, searchable warehouse list
 * whose rows link to EditOther and to the delete actions. Each create and update stamps the id of
 * the user held in Session["User"], so these actions expect a logged-in user in session.
 */
using MireTec.Common;
using MireTec.DAL;
using MireTec.Areas.Admin.Models;
using MireTec.Models;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Entity.Validation;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using System.Text.RegularExpressions;

namespace MireTec.Areas.Admin.Controllers
{
    public class DomainController : BaseController
    {
        /// <summary>
        /// Every repository used by the actions comes from this one unit of work, so reads and
        /// saves within a request go through the same instance.
        /// </summary>
        private UnitOfWork unitOfWork;

        /// <summary>
        /// The parameterless constructor builds its own UnitOfWork; the overload below accepts one
        /// supplied by the caller.
        /// </summary>
        public DomainController()
            : this(new UnitOfWork())
        {
        }
        public DomainController(UnitOfWork uow)
        {
            unitOfWork = uow;
        }

        [HttpGet]
        public ActionResult Index(int cateId = -1, string feetype = "")
        {
            try
            {
                // A cateId of -1 means all categories; any other value is passed to GetProducts as
                // the category filter. Every query here keeps only Type 1 rows, which are the
                // domain products.
                var products = cateId == -1
                                   ? unitOfWork.ProductRepository.GetProducts().Where(p => p.Type == 1)
                                   : unitOfWork.ProductRepository.GetProducts(cateId).Where(p => p.Type == 1);
                // Each recognised feetype replaces the base query with one that also requires that
                // flag to be true. Any other value, including the empty default, keeps the
                // unfiltered list.
                if (feetype == "toptype")
                {
                    products = cateId == -1
                                   ? unitOfWork.ProductRepository.GetProducts().Where(p => p.Type == 1 && p.TopType == true)
                                   : unitOfWork.ProductRepository.GetProducts(cateId).Where(p => p.Type == 1 && p.TopType == true);
                }
                if (feetype == "vip")
                {
                    products = cateId == -1
                                   ? unitOfWork.ProductRepository.GetProducts().Where(p => p.Type == 1 && p.IsVip == true)
                                   : unitOfWork.ProductRepository.GetProducts(cateId).Where(p => p.Type == 1 && p.IsVip == true);
                }
                if (feetype == "hot")
                {
                    products = cateId == -1
                                   ? unitOfWork.ProductRepository.GetProducts().Where(p => p.Type == 1 && p.IsHot == true)
                                   : unitOfWork.ProductRepository.GetProducts(cateId).Where(p => p.Type == 1 && p.IsHot == true);
                }
                // CheckNew is true when at least one Type 1 product has IsView null or false, not
                // counting products that have no customer and were created by user id 1. IsView,
                // Details and Edit set IsView, which clears these rows from the count.
                var isCreateNew = unitOfWork.ProductRepository.GetProducts().Any(p => p.Type == 1 && !(p.IdCustomer == null && p.CreateBy == 1) && (p.IsView == null || p.IsView == false));
                ViewBag.CheckNew = isCreateNew;
                ViewBag.CateId = cateId;
                return View(products);
            }
            catch (Exception)
            {
                // Any exception while building the list sends the user to the home page instead of
                // an error page.
                return RedirectToAction("Index", "Home");
            }
        }

        [HttpPost]
        public ActionResult UpdateDate(int productId, string regDate, string expDate, int type)
        {
            var product = unitOfWork.ProductRepository.GetProductByID(productId);
            // type selects which pair of dates to overwrite: 1 top type, 2 VIP, 3 hot. Any other
            // number saves the product unchanged and still returns true.
            if (type == 1)
            {
                // DateTime.Parse throws on text it cannot read, and nothing in this action catches
                // it, so bad dates end the request with an error.
                product.TopTypeReDay = DateTime.Parse(regDate);
                product.TopTypeExDay = DateTime.Parse(expDate);
            }
            else if (type == 2)
            {
                product.VipReDay = DateTime.Parse(regDate);
                product.VipExDay = DateTime.Parse(expDate);
            }
            else if (type == 3)
            {
                product.HotReDay = DateTime.Parse(regDate);
                product.HotExDay = DateTime.Parse(expDate);
            }
            unitOfWork.ProductRepository.UpdateProduct(product);
            unitOfWork.ProductRepository.Save();
            return Json(true);
        }

        // GET: /Admin/Domain/Details/5
        public ActionResult Details(int id = 0)
        {
            var product = unitOfWork.ProductRepository.GetProductByID(id);
            if (product == null)
            {
                return HttpNotFound();
            }
            // A null IsView counts as not viewed. Opening the details page is what marks a product
            // as seen for the CheckNew indicator on Index.
            if (!(product.IsView == null ? false : product.IsView.Value)) {
                product.IsView = true;
                unitOfWork.ProductRepository.UpdateProduct(product);
                unitOfWork.ProductRepository.Save();
            }
            return View(product);
        }

        // GET: /Admin/Domain/Create
        public ActionResult Create()
        {
            var categories = unitOfWork.CategoryRepository.GetCategories();
            ViewBag.Categories = categories;
            var dm = new DomainModel();
            // The form starts with a price of 0 rather than an empty field.
            dm.Price = 0;
            return View(dm);
        }

        [HttpPost]
        [ValidateAntiForgeryToken]
        [ValidateInput(false)]
        public ActionResult Create(FormCollection form, HttpPostedFileBase files)
        {
            // Accepts one or more labels, each followed by a dot, then a final label of 2 to 10
            // letters. A label is 1 to 63 letters, digits or hyphens and cannot start or end with
            // a hyphen: "shop.com.vn" matches, while "-shop.com" and "shop" do not.
            var regexdm = @"^([a-zA-Z0-9]([a-zA-Z0-9\-]{0,61}[a-zA-Z0-9])?\.)+[a-zA-Z]{2,10}$";
            var dm = new DomainModel();
            var categories = unitOfWork.CategoryRepository.GetCategories();
            ViewBag.Categories = categories;
            try
            {
                // A checked checkbox posts "on". When CheckCategory is set, the name and category
                // come from the DomainName1 and Category1 fields and the batch warehouse path is
                // taken. Otherwise the single-product fields DomainName and Category are used.
                dm.CheckCategory = form["CheckCategory"] == "on" ? true : false;
                var domainName = dm.CheckCategory ? form["DomainName1"].Trim() : form["DomainName"].Trim();
                dm.Name = form["Name"].Trim();
                // Everything from the first dot onward is dropped, and then commas are removed.
                // For example, "1,500,000.75" becomes "1,500,000", then "1500000", then 1500000.
                // An empty price is 0, and text that is still not numeric throws into the catch at
                // the end.
                dm.Price = string.IsNullOrEmpty(form["Price"]) ? 0 : double.Parse(form["Price"].Split('.')[0].Replace(",", ""));
                dm.Summary = form["Summary"];
                dm.Description = form["Description"];
                dm.CategoryType = dm.CheckCategory ? int.Parse(form["Category1"]) : int.Parse(form["Category"]);
                dm.TopType = form["TopType"] == "on" ? true : false;
                dm.IsVip = form["IsVip"] == "on" ? true : false;
                dm.IsHot = form["IsHot"] == "on" ? true : false;
                dm.IsActive = form["Active"] == "on" ? true : false;
                #region Domain Type
                // An empty date field leaves the model date unset.
                if (form["RegisterDate"] != "")
                {
                    dm.RegisterDate = DateTime.Parse(form["RegisterDate"]);
                }
                if (form["ExpiredDate"] != "")
                {
                    dm.ExpiredDate = DateTime.Parse(form["ExpiredDate"]);
                }
                // ExpiredDate1 is read after ExpiredDate, so when both are filled ExpiredDate1
                // wins.
                if (form["ExpiredDate1"] != "")
                {
                    dm.ExpiredDate = DateTime.Parse(form["ExpiredDate1"]);
                }
                if (!string.IsNullOrEmpty(form["Week1"]))
                {
                    dm.Week = int.Parse(form["Week1"]);
                }
                #endregion
                #region Check Domain trung ten & trong kho
                //Check tồn tại tên miền trong kho & tên miền mới cần đăng ký
                if (dm.CheckCategory)
                {
                    var dmWarehouse = unitOfWork.DomainWarehouseRepository.GetDomains().Where(p => p.Type == dm.CategoryType).Select(p => p.DomainName);
                    var arrdmWarehouse = dmWarehouse.ToArray();
                    string[] domainNames = null;
                    if (domainName.Substring(domainName.Length - 1).Contains("\r\n"))
                    {
                        // Browsers post textarea line breaks as CRLF, so each line of the textarea
                        // becomes one candidate domain name.
                        domainNames = Regex.Split(domainName.Substring(0, domainName.Length - 1), "\r\n");
                    }
                    else
                    {
                        domainNames = Regex.Split(domainName, "\r\n");
                    }
                    //Tồn tại tên miền
                    var checkexitDomain = "";
                    //Lỗi định dạng
                    var regexDomain = "";
                    //Kiểm tra tên miền trùng
                    var checkDuplicate = domainNames.GroupBy(a => a.Trim()).Any(c => c.Count() > 1);
                    // Duplicates are compared after trimming, so "a.com" and " a.com " count as
                    // the same name. One repeat rejects the whole batch before any other check
                    // runs.
                    if (checkDuplicate)
                    {
                        TempData["error"] = "Nhập trùng dữ liệu! Vui lòng kiểm tra lại";
                        TempData["chkCategory"] = dm.CheckCategory;
                        // The raw textarea text is put back on the model so the user can correct
                        // the list in place.
                        dm.DomainName = form["DomainName1"].Trim();
                        return View(dm);
                    }
                    // The loop does not stop at the first problem. It collects every name that
                    // fails the pattern and every name already in the warehouse, so one message
                    // can list them all.
                    foreach (string dmName in domainNames)
                    {
                        var checkRegex = Regex.IsMatch(dmName.Trim(), regexdm);
                        if (!checkRegex)
                        {
                            // Names that fail the pattern are HTML-encoded before they go into the
                            // message, because the message itself carries <b> markup.
                            regexDomain = regexDomain + HttpUtility.HtmlEncode(dmName.Trim()) + ",\r";
                        }
                        var checkExit = arrdmWarehouse.Contains(dmName.Trim());
                        if (checkExit)
                        {
                            checkexitDomain = checkexitDomain + dmName.Trim() + ",\r";
                        }
                    }
                    // Rows are inserted only when no name failed either check. Each insert saves
                    // on its own, though, so an exception part way through leaves the earlier
                    // names stored.
                    if (string.IsNullOrEmpty(checkexitDomain) && string.IsNullOrEmpty(regexDomain))
                    {
                        foreach (string dmName in domainNames)
                        {
                            // The same model is reused for every name. Only DomainName changes
                            // between inserts; the title, type, dates and week are shared by every
                            // row.
                            dm.DomainName = dmName.Trim();
                            OtherDomainCeate(dm);
                        }
                        return RedirectToAction("Other", "Domain");
                    }
                    // When names fail both checks, only the format error is shown, because it is
                    // tested first and returns.
                    if (!string.IsNullOrEmpty(regexDomain))
                    {
                        TempData["error"] = "Lỗi định dạng tên miền: <b>" + regexDomain.Substring(0, regexDomain.Length - 1) + "</b>";
                        TempData["chkCategory"] = dm.CheckCategory;
                        dm.DomainName = form["DomainName1"].Trim();
                        return View(dm);
                    }
                    if (!string.IsNullOrEmpty(checkexitDomain))
                    {
                        TempData["error"] = "Đã tồn tại tên miền: <b>" + checkexitDomain.Substring(0, checkexitDomain.Length - 1) + "</b>";
                        TempData["chkCategory"] = dm.CheckCategory;
                        dm.DomainName = form["DomainName1"].Trim();
                        return View(dm);
                    }
                    return RedirectToAction("Other", "Domain");
                }
                #endregion
                // From here on this is the single-product path. domainName was trimmed when it was
                // read, so surrounding spaces do not cause a mismatch.
                var checkRegexDomain = Regex.IsMatch(domainName, regexdm);
                if (!checkRegexDomain)
                {
                    TempData["error"] = "Lỗi định dạng tên miền: <b>" + HttpUtility.HtmlEncode(domainName) + "</b>";
                    TempData["chkCategory"] = dm.CheckCategory;
                    dm.DomainName = form["DomainName"].Trim();
                    return View(dm);
                }
                #region Check Domain trung ten
                //Check tồn tại tên miền
                var isExitProduct = unitOfWork.ProductRepository.GetProducts().Any(p => p.DomainName == domainName && p.Type == 1);
                // Uniqueness is checked only against Type 1 products, so a warehouse row with the
                // same name does not block creating a product.
                if (isExitProduct)
                {
                    TempData["error"] = "Đã tồn tại tên miền: <b>" + domainName + "</b>";
                    TempData["chkCategory"] = dm.CheckCategory;
                    dm.DomainName = form["DomainName"].Trim();
                    return View(dm);
                }
                #endregion
                dm.DomainName = domainName;
                // The name is stored only after it has passed both the pattern and the uniqueness
                // check.
                DomainCeate(dm, files);
                return RedirectToAction("Index", "Domain");
            }
            catch (Exception)
            {
                // Parse failures, missing form fields and save errors all end here. The form is
                // shown again with whatever fields were filled in before the failure.
                TempData["error"] = "Lỗi xử lý thông tin!";
                TempData["chkCategory"] = dm.CheckCategory;
                return View(dm);
            }
        }

        /// <summary>
        /// Converts the model into one warehouse row and saves it at once; the batch loop in Create
        /// calls this once per name.
        /// </summary>
        private void OtherDomainCeate(DomainModel dm)
        {
            var session = (UserModel) Session["User"];
            var newdomain = new DomainWarehouse();
            newdomain.DomainName = dm.DomainName;
            newdomain.Name = dm.Name;
            newdomain.Type = dm.CategoryType;
            // Which dates are kept depends on the category type. Type 1 keeps only the register
            // date; types 2 and 3 keep only the expiry date; type 3 also keeps the week. For
            // example, a type 2 row with both dates filled in stores the expiry date, and its
            // RegisterDate is null.
            newdomain.RegisterDate = dm.CategoryType == 1 ? dm.RegisterDate : null;
            newdomain.ExpiredDate = dm.CategoryType == 2 || dm.CategoryType == 3 ? dm.ExpiredDate : null;
            if (dm.CategoryType == 3)
            {
                newdomain.Week = dm.Week;
            }
            newdomain.DateCreate = DateTime.Now;
            // The cast needs a UserModel in Session["User"]; with none, reading Id throws and
            // Create falls into its generic error message.
            newdomain.CreateBy = session.Id;
            newdomain.DateUpdate = DateTime.Now;
            newdomain.UpdateBy = session.Id;
            unitOfWork.DomainWarehouseRepository.InsertDomain(newdomain);
            unitOfWork.DomainWarehouseRepository.Save();
        }

        /// <summary>
        /// Inserts a Type 1 product with a view count of zero and not deleted, then stores at most
        /// one image for it.
        /// </summary>
        private void DomainCeate(DomainModel dm, HttpPostedFileBase files)
        {
            #region
            var session = (UserModel)Session["User"];
            var newdomain = new Product();
            newdomain.DomainName = dm.DomainName;
            newdomain.Name = dm.Name;
            newdomain.IdCategory = dm.CategoryType;
            newdomain.Price = dm.Price;
            newdomain.Summary = dm.Summary;
            newdomain.Description = dm.Description;
            newdomain.Type = 1;
            newdomain.Viewer = 0;
            newdomain.Active = dm.IsActive;
            newdomain.TopType = dm.TopType;
            newdomain.IsVip = dm.IsVip;
            newdomain.IsHot = dm.IsHot;
            newdomain.IsDeleted = false;
            newdomain.DateCreate = DateTime.Now;
            newdomain.CreateBy = session.Id;
            newdomain.DateUpdate = DateTime.Now;
            newdomain.UpdateBy = session.Id;
            unitOfWork.ProductRepository.InsertProduct(newdomain);
            unitOfWork.ProductRepository.Save();
            #endregion
            // The image step reads newdomain.Id to name the folder, so it runs only after the
            // product insert has been saved.
            if (files != null)
            {
                try
                {
                    #region Save Image
                    // The bound files parameter only decides whether to look for an upload. The
                    // file actually stored is the first entry in Request.Files.
                    HttpPostedFileBase receiveFile = Request.Files[0];
                    if (!string.IsNullOrEmpty(receiveFile.FileName))
                    {
                        // Each product has its own folder named by its id, for example
                        // ~/Images/domain/42/ for product 42.
                        var folderPath = Server.MapPath("~/Images/domain/" + newdomain.Id + "/");
                        var fileName = Command.GetNameImage(receiveFile);
                        Command.SaveImage(folderPath, fileName, receiveFile, "product");
                        var dmImage = new ProductImage();
                        dmImage.Image = fileName;
                        dmImage.Active = true;
                        dmImage.IdProduct = newdomain.Id;
                        dmImage.DateCreate = DateTime.Now;
                        dmImage.DateUpdate = DateTime.Now;
                        unitOfWork.ProductImageRepository.InsertProductImage(dmImage);
                        unitOfWork.ProductImageRepository.Save();
                    }
                    #endregion
                }
                catch (Exception ex)
                {
                    throw ex;
                }
            }
        }

        // GET: /Admin/Domain/Edit/5
        public ActionResult Edit(int id)
        {
            // Like Details, opening the edit page marks the product as viewed.
            var product = unitOfWork.ProductRepository.GetProductByID(id);
            if (product == null)
            {
                return HttpNotFound();
            }
            if (!(product.IsView == null ? false : product.IsView.Value))
            {
                product.IsView = true;
                unitOfWork.ProductRepository.UpdateProduct(product);
                unitOfWork.ProductRepository.Save();
            }
            var categories = unitOfWork.CategoryRepository.GetCategories();
            // SingleOrDefault throws if a product has more than one image row, so this page relies
            // on each product having at most one image.
            var productImage = unitOfWork.ProductImageRepository.GetProductImagesByProductId(id).SingleOrDefault();
            ViewBag.ProductImage = productImage;
            ViewBag.Categories = categories;
            return View(product);
        }

        [ValidateAntiForgeryToken]
        [ValidateInput(false)]
        [HttpPost]
        public ActionResult Edit(FormCollection form, HttpPostedFileBase files)
        {
            try
            {
                var session = (UserModel)Session["User"];
                var regexdm = @"^([a-zA-Z0-9]([a-zA-Z0-9\-]{0,61}[a-zA-Z0-9])?\.)+[a-zA-Z]{2,10}$";
                // The product id comes from a posted Id field, not from the route.
                var productId = int.Parse(form["Id"]);
                var product = unitOfWork.ProductRepository.GetProductByID(productId);
                var domainName = form["DomainName"].Trim();
                #region Check Error Domain & Domain exit
                // Failed checks redirect to the GET Edit page with a TempData message. The
                // redirect rebuilds the page from the database, so edits the user had not saved
                // are lost.
                var checkRegexDomain = Regex.IsMatch(domainName, regexdm);
                if (!checkRegexDomain)
                {
                    TempData["error"] = "Lỗi định dạng tên miền <b>" + HttpUtility.HtmlEncode(domainName) + "</b>";
                    return RedirectToAction("Edit", "Domain", new { id = productId });
                }
                //Check tồn tại tên miền
                var isExitDomain = unitOfWork.ProductRepository.GetProducts().Any(p => p.DomainName == domainName && p.Id != productId && p.Type == 1);
                // The product being edited is excluded, so keeping its current name passes the
                // check.
                if (isExitDomain)
                {
                    TempData["error"] = "Tên miền đã tồn tại";
                    return RedirectToAction("Edit", "Domain", new { id = productId });
                }
                #endregion

                product.DomainName = domainName;
                product.Name = form["Name"].Trim();
                product.Price = string.IsNullOrEmpty(form["Price"]) ? 0 : double.Parse(form["Price"].Split('.')[0].Replace(",", ""));
                product.Summary = form["Summary"];
                product.Description = form["Description"];
                product.IdCategory = int.Parse(form["Category"]);
                // Type is set back to 1 and a null view count becomes 0, so an edited row always
                // stays a domain product with a counter.
                product.Type = 1;
                product.Viewer = product.Viewer == null ? 0 : product.Viewer;
                product.DateUpdate = DateTime.Now;
                product.UpdateBy = session.Id;

                if (files != null)
                {
                    try
                    {
                        #region Save image
                        HttpPostedFileBase receiveFile = Request.Files[0];
                        if (!string.IsNullOrEmpty(receiveFile.FileName))
                        {
                            string filename = receiveFile.FileName;
                            var path = Server.MapPath("~/Images/domain/" + productId + "/");
                            // With no existing image, a new ProductImage row is added. Otherwise
                            // the old file is deleted from disk and the same row is pointed at the
                            // new file name.
                            var image = unitOfWork.ProductImageRepository.GetProductImagesByProductId(productId).SingleOrDefault();
                            if (image == null)
                            {
                                filename = Command.GetNameImage(receiveFile);
                                Command.SaveImage(path, filename, receiveFile, "product");
                                //Save theo bảng product image
                                image = new ProductImage();
                                image.Image = filename;
                                image.Active = true;
                                image.IdProduct = product.Id;
                                image.DateCreate = DateTime.Now;
                                image.DateUpdate = DateTime.Now;
                                unitOfWork.ProductImageRepository.InsertProductImage(image);
                            }
                            else
                            {
                                Command.DeleteImage(path, image.Image);
                                filename = Command.GetNameImage(receiveFile);
                                Command.SaveImage(path, filename, receiveFile, "product");
                                //Save theo bảng product image
                                image.Image = filename;
                                image.DateUpdate = DateTime.Now;
                                unitOfWork.ProductImageRepository.UpdateProductImage(image);
                            }

                        }
                        #endregion
                    }
                    catch (Exception ex)
                    {
                        throw ex;
                    }
                }
                // This is the only Save call in the edit path, and it runs after both the field
                // changes and the image step.
                unitOfWork.ProductRepository.Save();
                return RedirectToAction("Index");
            }
            catch (DbEntityValidationException ex)
            {
                foreach (var eve in ex.EntityValidationErrors)
                {
                    Console.WriteLine("Entity of type \"{0}\" in state \"{1}\" has the following validation errors:", eve.Entry.Entity.GetType().Name, eve.Entry.State);
                    foreach (var ve in eve.ValidationErrors)
                    {
                        Console.WriteLine("- Property: \"{0}\", Error: \"{1}\"", ve.PropertyName, ve.ErrorMessage);
                    }
                }
                throw;
            }
        }

        [HttpPost]
        public ActionResult IsView(bool isView)
        {
            // This uses the same filter as CheckNew in Index, so after this call Index reports no
            // new products until another unviewed one appears. Each matching product is saved
            // separately.
            var unviewedProducts = unitOfWork.ProductRepository.GetProducts().Where(p => p.Type == 1 && !(p.IdCustomer == null && p.CreateBy == 1) && (p.IsView == null || p.IsView == false));
            if (unviewedProducts.ToList().Count > 0)
            {
                foreach (var p in unviewedProducts.ToList())
                {
                    p.IsView = true;
                    unitOfWork.ProductRepository.UpdateProduct(p);
                    unitOfWork.ProductRepository.Save();
                }
            }
            var result = new AlertModel();
            result.result = true;
            result.alert = "Đã xem";
            // The client receives a ready-made green label holding the alert text, along with the
            // result flag.
            result.html = "<label class='label label-success'>" + result.alert + "</label>";
            return Json(result, JsonRequestBehavior.AllowGet);
        }

        [HttpPost]
        public ActionResult IsVip(int id)
        {
            var product = unitOfWork.ProductRepository.GetProductByID(id);
            if (product == null)
            {
                return HttpNotFound();
            }
            // A null flag counts as off, so the first toggle turns it on. For example, null
            // becomes true and the reply is the class string with btn-danger.
            product.IsVip = product.IsVip == true ? false : true;
            unitOfWork.ProductRepository.UpdateProduct(product);
            unitOfWork.ProductRepository.Save();
            if (product.IsVip == true)
            {
                // The reply is a full CSS class string, so the caller can restyle the button
                // without another request.
                return Json("IsVip btn btn-circle btn-danger");
            }
            return Json("IsVip btn btn-circle btn-default");
        }

        [HttpPost]
        public ActionResult TopType(int id)
        {
            var product = unitOfWork.ProductRepository.GetProductByID(id);
            if (product == null)
            {
                return HttpNotFound();
            }
            // Same toggle as IsVip: true becomes false, and false or null becomes true. The on
            // state returns btn-info.
            product.TopType = product.TopType == true ? false : true;
            unitOfWork.ProductRepository.UpdateProduct(product);
            unitOfWork.ProductRepository.Save();
            if (product.TopType == true)
            {
                return Json("TopType btn btn-circle btn-info");
            }
            return Json("TopType btn btn-circle btn-default");
        }

        [HttpPost]
        public ActionResult IsHot(int id)
        {
            var product = unitOfWork.ProductRepository.GetProductByID(id);
            if (product == null)
            {
                return HttpNotFound();
            }
            // Same toggle pattern; the on state returns btn-warning.
            product.IsHot = product.IsHot == true ? false : true;
            unitOfWork.ProductRepository.UpdateProduct(product);
            unitOfWork.ProductRepository.Save();
            if (product.IsHot == true)
            {
                return Json("IsHot btn btn-circle btn-warning");
            }
            return Json("IsHot btn btn-circle btn-default");
        }

        [HttpPost]
        public ActionResult Active(int id)
        {
            var product = unitOfWork.ProductRepository.GetProductByID(id);
            if (product == null)
            {
                return HttpNotFound();
            }
            // Same toggle pattern on Active; the on state returns btn-success and the class name
            // "status" instead of the flag name.
            product.Active = product.Active == true ? false : true;
            unitOfWork.ProductRepository.UpdateProduct(product);
            unitOfWork.ProductRepository.Save();
            if (product.Active == true)
            {
                return Json("status btn btn-circle btn-success");
            }
            return Json("status btn btn-circle btn-default");
        }

        [ChildActionOnly]
        public ActionResult CategoryList()
        {
            // As a child action this can only be rendered from inside another view. The categories
            // are passed both as the model and in ViewBag.IdCategory.
            var categories = unitOfWork.CategoryRepository.GetCategories();
            ViewBag.IdCategory = categories;
            return PartialView(categories);
        }

        public JsonResult SaveSort(int id, int? sort)
        {
            var product = unitOfWork.ProductRepository.GetProductByID(id);
            // Clearing Sort and then copying a non-null value gives the same result as assigning
            // sort directly: a null argument removes the sort position. The reply echoes the
            // stored value.
            product.Sort = null;
            if (sort != null)
            {
                product.Sort = sort;
            }
            unitOfWork.ProductRepository.UpdateProduct(product);
            unitOfWork.ProductRepository.Save();
            return Json(product.Sort);
        }

        // POST: /Admin/Domain/Delete/5
        [HttpPost]
        public ActionResult Delete(int id)
        {
            // Image files and image rows for the product are removed before the product row
            // itself.
            DeleteProductImage(id);
            unitOfWork.ProductRepository.DeleteProduct(id);
            unitOfWork.ProductRepository.Save();
            return Json(true);
        }

        /// <summary>
        /// NonAction keeps this public method from being called as an action. It is used only by
        /// Delete.
        /// </summary>
        [NonAction]
        public void DeleteProductImage(int productId)
        {
            var productImages = unitOfWork.ProductImageRepository.GetProductImagesByProductId(productId);
            var path = string.Empty;
            foreach (ProductImage img in productImages)
            {
                // For each image it deletes the original file and copies with the same name in the
                // thumb and medium subfolders. The product folder itself is left in place.
                path = Server.MapPath("~/Images/domain/" + productId + "/" + img.Image);
                Command.DeleteFile(path);
                path = Server.MapPath("~/Images/domain/" + productId + "/thumb/" + img.Image);
                Command.DeleteFile(path);
                path = Server.MapPath("~/Images/domain/" + productId + "/medium/" + img.Image);
                Command.DeleteFile(path);
            }
            unitOfWork.ProductImageRepository.DeleteProductImage(productImages);
            unitOfWork.ProductImageRepository.Save();
        }
        /// <summary>
        /// Create and EditOther redirect here after saving warehouse domains; the rows are supplied
        /// by AjaxHandler.
        /// </summary>
        [HttpGet]
        public ActionResult Other()
        {
            try
            {
                return View();
            }
            catch (Exception)
            {
                return RedirectToAction("Index", "Home");
            }
        }

        /// <summary>
        /// Binds the paging and search parameters that the DataTables plugin sends in server-side
        /// mode. sEcho is sent back unchanged so the plugin can match each reply to its request.
        /// </summary>
        public class jQueryDataTableParamModel
        {
            public string sEcho { get; set; }
            public string sSearch { get; set; }
            public int iDisplayLength { get; set; }
            public int iDisplayStart { get; set; }
            public int iColumns { get; set; }
            public int iSortingCols { get; set; }
            public string sColumns { get; set; }
        }

        public ActionResult AjaxHandler(jQueryDataTableParamModel param)
        {
            // A column-2 search value filters by warehouse type, and an empty value (-1) shows all
            // types. If the parameter is absent, Convert.ToInt32(null) gives 0.
            var typeFilter = Request["sSearch_2"] != "" ? Convert.ToInt32(Request["sSearch_2"]) : -1;
            var allDomainOther = typeFilter == -1 ? unitOfWork.DomainWarehouseRepository.GetDomains().OrderByDescending(p => p.DateCreate) :
                                unitOfWork.DomainWarehouseRepository.GetDomains().Where(p => p.Type == typeFilter).OrderByDescending(p => p.DateCreate);
            IEnumerable<DomainWarehouse> filteredDomains = null;
            #region Search
            if (!string.IsNullOrEmpty(param.sSearch))
            {
                // The search text matches domain names without regard to case, or any part of the
                // register or expiry date written as dd/MM/yyyy. For example, "2/0" can match a
                // date string that contains those characters.
                filteredDomains = allDomainOther
                    .OrderByDescending(c => c.DateCreate)
                   .Where(c => (
                                  c.DomainName.ToLower().Contains(param.sSearch.ToLower())
                                  || (c.RegisterDate.HasValue ? c.RegisterDate.Value.ToString("dd/MM/yyyy") :"").Contains(param.sSearch) 
                                  || (c.ExpiredDate.HasValue ? c.ExpiredDate.Value.ToString("dd/MM/yyyy") : "").Contains(param.sSearch) 
                              ));
            }
            else
            {
                filteredDomains = allDomainOther;
            }
            #endregion
            #region Sort
            // Only sort column 1 (name) and column 2 (type) reorder the rows; any other column
            // keeps the newest-created-first order. Types are compared as strings, which orders
            // single-digit types the same way as numbers.
            var sortColumnIndex = Convert.ToInt32(Request["iSortCol_0"]);
            Func<DomainWarehouse, string> orderingFunction = (c => sortColumnIndex == 1 ? c.DomainName :
                                                              sortColumnIndex == 2 ? c.Type.ToString() :
                                                              c.DateCreate.Value.ToString("dd/MM/yyyy"));
            var sortDirection = Request["sSortDir_0"];
            if (sortColumnIndex == 1 || sortColumnIndex == 2) {
                filteredDomains = sortDirection == "asc" ? filteredDomains.OrderBy(orderingFunction) : filteredDomains.OrderByDescending(orderingFunction);
            }
            #endregion
            // Paging is applied after filtering and sorting, using the start offset and page
            // length sent by the client.
            var displayedOther = filteredDomains
                                .Skip(param.iDisplayStart)
                                .Take(param.iDisplayLength);
            // Each row has six cells: a checkbox with id check-{Id}, the name linked to EditOther,
            // a type label, the register date, the expiry and the edit and delete links. Type 1
            // gets one label and every other type gets the other. A type 3 row with a week shows
            // T, the week, then the expiry month and year, for example T2 followed by MM/yyyy.
            var result = from c in displayedOther
                         select new[]
                                    {
                                        "<input type='checkbox' name='IsChecked' id='check-" + c.Id + "' class='IsChecked'>",
                                        "<a href=" + Url.Action("EditOther", new {id = c.Id}) + ">" + c.DomainName + "</a>",
                                        c.Type == 1 ? "Tên miền mới đăng ký" : "Tên miền sắp tự do",
                                        c.RegisterDate.HasValue ? c.RegisterDate.Value.ToString("dd/MM/yyyy") : "",
                                        c.ExpiredDate.HasValue ?
                                        (c.Type == 3 && c.Week != null ? string.Format("T{0}/{1}", c.Week , c.ExpiredDate.Value.ToString("MM/yyyy")) :
                                        c.ExpiredDate.Value.ToString("dd/MM/yyyy")) : "",
                                        "<a href='"+Url.Action("EditOther", new {id = c.Id}) +"'>Sửa&nbsp;|</a>" +
                                        "<a class='delete del' data-id='"+c.Id+"'>&nbsp;Xóa</a>"
                                     };
            // iTotalRecords counts rows after the type filter but before the text search;
            // iTotalDisplayRecords counts them after the search. The plugin needs both to draw its
            // paging.
            return Json(new
            {
                sEcho = param.sEcho,
                iTotalRecords = allDomainOther.ToList().Count(),
                iTotalDisplayRecords = filteredDomains.ToList().Count(),
                aaData = result
            }, JsonRequestBehavior.AllowGet);
        }

        public ActionResult EditOther(int id)
        {
            // Returns 404 for an unknown id.
            var dm = unitOfWork.DomainWarehouseRepository.GetDomainByID(id);
            if (dm == null)
            {
                return HttpNotFound();
            }
            return View(dm);
        }
        [ValidateAntiForgeryToken]
        [HttpPost]
        public ActionResult EditOther(FormCollection form)
        {
            try
            {
                var session = (UserModel)Session["User"];
                var regexdm = @"^([a-zA-Z0-9]([a-zA-Z0-9\-]{0,61}[a-zA-Z0-9])?\.)+[a-zA-Z]{2,10}$";
                var dmId = int.Parse(form["Id"]);
                var domainName = form["DomainName"].Trim();
                #region Check Error Domain & Domain exit
                // The name is checked against the same pattern used by Create before the record is
                // loaded; a failure redirects back to the GET page with a message.
                var checkRegexDomain = Regex.IsMatch(domainName, regexdm);
                if (!checkRegexDomain)
                {
                    TempData["error"] = "Lỗi định dạng tên miền <b>" + HttpUtility.HtmlEncode(domainName) + "</b>";
                    return RedirectToAction("EditOther", "Domain", new { id = dmId });
                }
                var dm = unitOfWork.DomainWarehouseRepository.GetDomainByID(dmId);
                //Check tồn tại tên miền
                var isExitDomain = unitOfWork.DomainWarehouseRepository.GetDomains().Any(p => p.DomainName == domainName && p.Type == dm.Type && p.Id != dmId);
                if (isExitDomain)
                {
                    TempData["error"] = "Tên miền đã tồn tại";
                    return RedirectToAction("EditOther", "Domain", new { id = dmId });
                }
                
                #endregion
                dm.Name = form["Name"];
                dm.DomainName = domainName;
                // The stored type decides which date is read from the form: 1 updates the register
                // date, and 2 or 3 update the expiry date. The week and the type itself cannot be
                // changed here, and any other type updates only the names.
                if (dm.Type == 1)
                {
                    // An empty or unreadable date makes DateTime.Parse throw. That is not a
                    // validation exception, so the catch below does not handle it.
                    dm.RegisterDate = DateTime.Parse(form["RegisterDate"]);
                }
                else if (dm.Type == 2)
                {
                    dm.ExpiredDate = DateTime.Parse(form["ExpiredDate"]);
                }
                else if (dm.Type == 3)
                {
                    dm.ExpiredDate = DateTime.Parse(form["ExpiredDate"]);
                }
                dm.DateUpdate = DateTime.Now;
                dm.UpdateBy = session.Id;
                unitOfWork.DomainWarehouseRepository.UpdateDomain(dm);
                unitOfWork.DomainWarehouseRepository.Save();
                return RedirectToAction("Other", "Domain");
            }
            catch (DbEntityValidationException ex)
            {
                foreach (var eve in ex.EntityValidationErrors)
                {
                    Console.WriteLine("Entity of type \"{0}\" in state \"{1}\" has the following validation errors:", eve.Entry.Entity.GetType().Name, eve.Entry.State);
                    foreach (var ve in eve.ValidationErrors)
                    {
                        Console.WriteLine("- Property: \"{0}\", Error: \"{1}\"", ve.PropertyName, ve.ErrorMessage);
                    }
                }
                throw;
            }
        }

        [HttpPost]
        public ActionResult DeleteDomainImage(int id)
        {
            // The warehouse row is looked up first so its Image file name is known. After the
            // three image files are removed, the warehouse row itself is also deleted.
            var dm = unitOfWork.DomainWarehouseRepository.GetDomainByID(id);
            if (dm == null)
            {
                return HttpNotFound();
            }
            // Files are removed from ~/Images/otherdomain and from its thumb and medium
            // subfolders.
            var path = Server.MapPath("~/Images/otherdomain/" + dm.Image);
            Command.DeleteFile(path);
            path = Server.MapPath("~/Images/otherdomain/thumb/" + dm.Image);
            Command.DeleteFile(path);
            path = Server.MapPath("~/Images/otherdomain/medium/" + dm.Image);
            Command.DeleteFile(path);
            unitOfWork.DomainWarehouseRepository.DeleteDomain(id);
            unitOfWork.DomainWarehouseRepository.Save();
            return Json(true);
        }

        // POST: /Admin/Domain/DeleteDomain/5
        [HttpPost]
        public ActionResult DeleteDomain(int id)
        {
            var result = new AlertModel();
            var dm = unitOfWork.DomainWarehouseRepository.GetDomainByID(id);
            // Unlike DeleteDomainImage, this deletes only the database row and leaves any image
            // files on disk.
            if (dm == null)
            {
                return HttpNotFound();
            }
            unitOfWork.DomainWarehouseRepository.DeleteDomain(id);
            unitOfWork.DomainWarehouseRepository.Save();
            result.result = true;
            result.alert = "Thành công";
            return Json(result, JsonRequestBehavior.AllowGet);
        }

        [HttpPost]
        public ActionResult DeleteDomainChecked(string idData)
        {
            var result = new AlertModel();
            if (!string.IsNullOrEmpty(idData))
            {
                // Ids arrive joined by '|', so "4|9|12" deletes three rows, each saved separately.
                // An empty segment, such as one left by a trailing '|', makes int.Parse throw.
                string[] ids = idData.Split('|');
                foreach (string itemId in ids.ToList())
                {
                    var dm = unitOfWork.DomainWarehouseRepository.GetDomainByID(int.Parse(itemId));
                    if (dm == null)
                    {
                        // An id that is not found returns 404 immediately, and rows deleted
                        // earlier in the loop stay deleted.
                        return HttpNotFound();
                    }
                    unitOfWork.DomainWarehouseRepository.DeleteDomain(int.Parse(itemId));
                    unitOfWork.DomainWarehouseRepository.Save();
                }
            }
            // An empty or null idData deletes nothing and still reports success.
            result.result = true;
            result.alert = "Thành công";
            return Json(result, JsonRequestBehavior.AllowGet);
        }
    }
}
