/*
 * Serves the public pages of a listing site for domain names and related posts: category pages, a
 * detail page, and paged partial lists of VIP, hot and newest listings. It also handles a
 * quick-post form that can create a listing and an account in one request. Read actions query
 * products through the shared unitOfWork repositories, filter them, and pass a PageModel or the
 * entity to the view. The quick-post POST first asks Customerlogin for a status code, based on the
 * session or on the submitted email and password. It then branches on that status to insert the
 * listing, reject it, or register an inactive customer and mail an activation link built by
 * SendEmail from GetConfigData settings.
 */
using MireTec.Common;
using MireTec.DAL;
using MireTec.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Mail;
using System.Web;
using System.Web.Mvc;
using System.Text.RegularExpressions;
using Microsoft.Web.WebPages.OAuth;
using DotNetOpenAuth.AspNet;
using AuthenticationResult = DotNetOpenAuth.AspNet.AuthenticationResult;
using System.Text;

namespace MireTec.Controllers
{
    public class DomainController : BaseController
    {
        /// <summary>
        /// Every listing query in this controller filters on this value, so pages and duplicate
        /// checks only see Sale posts unless a query states its own type.
        /// </summary>
        private int type = (int)PostType.Sale;
        public ActionResult Index(int? pageIndex)
        {
            var cates = unitOfWork.CategoryRepository.GetCategories();
            // The page index is not used for paging here; it is only passed on to the view.
            ViewBag.pageindex = pageIndex;
            return View(cates);
        }
        public ActionResult Details(int id)
        {
            var pro = unitOfWork.ProductRepository.GetProductByID(id);
            if (pro == null) { return HttpNotFound(); }
            // The poster's name comes from the user whose Id equals the product's CreateBy; when
            // no such user exists the view gets an empty name rather than null.
            var user = unitOfWork.UserRepository.GetUsers().SingleOrDefault(c => c.Id == pro.CreateBy);
            ViewBag.FullName = user == null ? "" : $"{user.FirstName} {user.LastName}";
            // Both related lists exclude the product being shown, so a category with one product
            // yields empty lists.
            ViewBag.cateProductHot = unitOfWork.ProductRepository.GetProducts().Where(a => a.IdCategory == pro.IdCategory && a.Type == type && a.IsHot == true && a.Id != pro.Id).Take(4);
            ViewBag.cateProduct = unitOfWork.ProductRepository.GetProducts().Where(a => a.IdCategory == pro.IdCategory && a.Type == type && a.Id != pro.Id).Take(25);
            // The view count rises and is saved on every request, including reloads, before the
            // view is rendered.
            pro.Viewer = pro.Viewer + 1;
            unitOfWork.ProductRepository.UpdateProduct(pro);
            unitOfWork.ProductRepository.Save();
            return View(pro);
        }


        public ViewResult DirectoryDomain(int catid, int? pageIndex, string firstchar)
        {
           

            // Turns the 1-based page number into a 0-based one: null gives 0, 3 gives 2 (skip 40
            // and show items 41 to 60), and 0 gives -1, which Skip treats as skipping nothing.
            int _PageIndex = pageIndex - 1 ?? 0;
            int _itemsPerPage = 20;

            PageModel model = new PageModel();
            List<Product> ListItems = unitOfWork.ProductRepository.GetProducts().Where(a => a.Type == type && a.IdCategory == catid)
                                                          .OrderByDescending(a => a.Id).ToList();

            if (!string.IsNullOrEmpty(firstchar))
            {
                // The first letter is upper-cased but firstchar is not, so a lower-case filter
                // letter matches nothing; a product with an empty Name makes Substring throw.
                ListItems = ListItems.Where(a => a.Name.Substring(0, 1).ToUpper() == firstchar).ToList();
            }

            // The page total is taken after the letter filter and before paging, so it counts
            // every matching product.
            model.totalPage = Command.PageTotal(ListItems.Count, _itemsPerPage);

            // The else branch only covers the case where no page was requested, and shows the
            // newest 20.
            if (pageIndex != null)
            {
                ListItems = ListItems.Skip(_itemsPerPage * _PageIndex).Take(_itemsPerPage).ToList();
            }
            else
            {
                ListItems = ListItems.Take(_itemsPerPage).ToList();
            }

            model.products = ListItems;
            model.pageIndex = _PageIndex;
            model.category = unitOfWork.CategoryRepository.GetCategoryByID(catid);
            model.firstChar = firstchar;

            ViewBag.cateProductHot = unitOfWork.ProductRepository.GetProducts().Where(a => a.IdCategory == catid && a.Type == type && a.IsHot == true)
                                                                                    .Take(5);

            return View(model);
        }


        public PartialViewResult LeftDirectory()
        {

            // Only active categories reach the sidebar, in ascending Sort order.
            var model = unitOfWork.CategoryRepository.GetCategories().Where(c=>c.Active==true).OrderBy(c => c.Sort);
           return  PartialView(model);
        }

        public PartialViewResult VipDomain(int? pageIndex)
        {

            // Same mapping as in DirectoryDomain: null and 1 both give 0, and 2 gives 1, which
            // skips the first 15.
            int _pageIndex = pageIndex - 1 ?? 0;
            int _itemsPerPage = 15;

            PageModel model = new PageModel();
            // The list is capped at 100 before counting, so the count passed to PageTotal is at
            // most 100. It is a deferred query, so Count() runs it once and the paging below runs
            // it again.
            IEnumerable<Product> ListItems = unitOfWork.ProductRepository.GetProducts().Where(a => a.Active == true && a.Type == type && a.TopType == true).Take(100);

            model.totalPage = Command.PageTotal(ListItems.Count(), _itemsPerPage);

            if (pageIndex == null || _pageIndex == 0)
            {
                ListItems = ListItems.Take(_itemsPerPage).ToList();
            }
            else
            {
                ListItems = ListItems.Skip(_itemsPerPage * _pageIndex).Take(_itemsPerPage).ToList();
            }
            model.productI = ListItems;
            model.pageIndex = _pageIndex;
            return PartialView(model);
        }

        public PartialViewResult HotDomain(int? pageIndex)
        {

            int _pageIndex = pageIndex - 1 ?? 0;
            int _itemsPerPage = 12;

            PageModel model = new PageModel();
            // Same paging scheme as VipDomain, with 12 per page and IsHot in place of TopType.
            IEnumerable<Product> ListItems = unitOfWork.ProductRepository.GetProducts().Where(a => a.Active == true && a.Type == type && a.IsHot == true).Take(100);

            model.totalPage = Command.PageTotal(ListItems.Count(), _itemsPerPage);

            if (pageIndex == null || _pageIndex == 0)
            {
                ListItems = ListItems.Take(_itemsPerPage).ToList();
            }
            else
            {
                ListItems = ListItems.Skip(_itemsPerPage * _pageIndex).Take(_itemsPerPage).ToList();
            }
            model.productI = ListItems;
            model.pageIndex = _pageIndex;
            return PartialView(model);
        }
        public PartialViewResult HotDomainHome(int? pageIndex)
        {

            int _pageIndex = pageIndex - 1 ?? 0;
            int _itemsPerPage = 9;

            PageModel model = new PageModel();
            // Unlike the other lists this one has no Type filter: it takes the 100 newest active
            // products of any type, paged 9 at a time.
            IEnumerable<Product> ListItems = unitOfWork.ProductRepository.GetProducts().Where(a => a.Active == true)
                                            .OrderByDescending(a => a.Id).Take(100);

            model.totalPage = Command.PageTotal(ListItems.Count(), _itemsPerPage);

            if (pageIndex == null || _pageIndex == 0)
            {
                ListItems = ListItems.Take(_itemsPerPage).ToList();
            }
            else
            {
                ListItems = ListItems.Skip(_itemsPerPage * _pageIndex).Take(_itemsPerPage).ToList();
            }
            model.productI = ListItems;
            model.pageIndex = _pageIndex;
            return PartialView(model);
        }

        public PartialViewResult MostViewedDomain()
        {
            return PartialView();
        }
        [NonAction]
        public int Customerlogin(string email, string password)
        {
            var customer = new Customer();
            if (Session["Customer"] != null)
            {
                
                customer = (Customer)Session["Customer"];
                // When the session customer still matches an active row on name, email, provider
                // and provider id, the code is HaveLogout at once. When it does not match, the
                // session customer falls through to the Active/DateJoin checks below.
                var exits = unitOfWork.CustomerRepository.GetCustomers().Any(c => c.Name == customer.Name &&
                                                      c.Email == customer.Email &&
                                                      c.Provider == customer.Provider &&
                                                      c.ProviderUserId == customer.ProviderUserId &&
                                                      c.Active == true);
                if (exits)
                    return (int)CheckStatus.HaveLogout;

            }
            else
            {
                // kiểm tra trống email và password
                if (string.IsNullOrEmpty(email) || string.IsNullOrEmpty(password))
                {
                    return (int)CheckStatus.Blank;
                }
                // SingleOrDefault throws when two customers share this email. Called from
                // CustomerAddDomain, that ends in its catch block with a generic error.
                customer = unitOfWork.CustomerRepository.GetCustomers().SingleOrDefault(p => p.Email == email.Trim());
                // kiểm tra email mật khẩu
                if (customer != null)
                {
                    // An account created through an external provider with no password can never
                    // match a typed password, so it is reported as a wrong email or password.
                    if (customer.Provider != null && customer.ProviderUserId != null && customer.Password == null)
                    {
                        return (int)CheckStatus.UserNameOrPassWord;
                    }
                   
                    // The typed password goes through Command.EncryptString and is compared with
                    // the stored value as a string, the same way the NoUser branch in
                    // CustomerAddDomain stores it.
                    string MKMaHoa = Command.EncryptString(password);
                    if (MKMaHoa != customer.Password)
                    {
                        return (int)CheckStatus.UserNameOrPassWord;
                    }
                }
            }
            if (customer != null)
            {
                // The order matters: an active customer with a join date can post freely, an
                // inactive one with a join date counts as locked, and an inactive one with no join
                // date is treated as a new account. Any other combination, or no customer at all,
                // falls through to NoUser.
                if (customer.Active == true && customer.DateJoin != null)
                {
                    return (int)CheckStatus.HaveLogin;
                }
                if (customer.Active == false && customer.DateJoin != null)
                {
                    return (int)CheckStatus.BlankAccount;
                }

                if (customer.Active == false && customer.DateJoin == null)
                {
                    return (int)CheckStatus.NewPost;
                }
            }
            return (int)CheckStatus.NoUser;
        }
        public ActionResult CustomerAddDomain()
        {
            ViewBag.Categories = unitOfWork.CategoryRepository.GetCategories().Where(c => c.Active == true).OrderBy(c => c.Sort);
            return View();
        }

        [HttpPost]
        public ActionResult CustomerAddDomain(FormCollection form)
        {
            try
            {

                // Accepts one or more labels of 1 to 63 letters, digits or hyphens, each followed
                // by a dot, where no label starts or ends with a hyphen, and then a 2 to 10 letter
                // ending. For example "my-site.com.vn" passes, while "-abc.com" and "localhost"
                // fail.
                string patterm = @"^([a-zA-Z0-9]([a-zA-Z0-9\-]{0,61}[a-zA-Z0-9])?\.)+[a-zA-Z]{2,10}$";
                var p = new Product();
                p.DomainName = string.IsNullOrEmpty(form["DomainName"]) ? "" : form["DomainName"].Trim();
                p.Name = string.IsNullOrEmpty(form["Name"]) ? "" : form["Name"].Trim();
                string price = string.IsNullOrEmpty(form["Price"]) ? "0" : form["Price"].Trim();
                string email = string.IsNullOrEmpty(form["Email"]) ? "" : form["Email"].Trim();
                string password = string.IsNullOrEmpty(form["Password"]) ? "" : form["Password"].Trim();
                p.Type = string.IsNullOrEmpty(form["Type"]) ? (int)PostType.Sale : int.Parse(form["Type"]);
                // int.Parse throws when IdCategory is missing or not a number, and the catch block
                // turns that into a failed JSON result.
                p.IdCategory = int.Parse(form["IdCategory"]);
                p.Summary = string.IsNullOrEmpty(form["Summary"]) ? "" : form["Summary"].Trim();
                p.Description = string.IsNullOrEmpty(form["Summary"]) ? "" : form["Summary"].Trim();

                /* Check data */
                if (string.IsNullOrEmpty(p.DomainName) || string.IsNullOrEmpty(p.Name) || string.IsNullOrEmpty(price))
                {
                    TempData["error"] = "Lỗi thêm thông tin. Vui lòng nhập đầy đủ thông tin!";
                    return Json(false);
                }
                if (!Regex.IsMatch(p.DomainName, patterm))
                {
                    TempData["error"] = "Lỗi định dạng tên miền!";
                    return Json(false);
                }

                // Commas are removed before parsing, so "1,500,000" becomes 1500000.
                p.Price = double.Parse(price.Replace(",", ""));

                var checktype = Customerlogin(email, password);
                if (checktype == (int)CheckStatus.Blank)
                {
                    TempData["error"] = "Vui lòng nhập đầy đủ thông tin!";
                    return Json(false);
                }
                // kiểm tra dữ liệu trùng nhau rao bán tên miền mã nguồn pass view
                if (p.Type == (int)PostType.Sale)
                {
                    // For Sale posts the domain must not already appear among Sale products,
                    // because the class-wide type field is Sale.
                    List<Product> products = unitOfWork.ProductRepository.GetProducts().Where(a => a.Type == type && a.DomainName.Equals(p.DomainName)).ToList();
                    if (products.Count() > 0)
                    {
                        TempData["error"] = "Tên miền bạn đã được đăng từ trước, vui lòng đăng tên miền khác";
                        var alertModal = new AlertModel() { result = false };
                        return Json(alertModal, JsonRequestBehavior.AllowGet);
                    }
                }
                else if (p.Type == (int)PostType.Code)
                {
                    var exitsDomain = unitOfWork.ProductRepository.GetProducts().Any(a => a.DomainName == p.DomainName && a.Type == (int)PostType.Code);
                    if (exitsDomain)
                    {
                        TempData["error"] = "Đã tồn tại tên trang web: <b>" + p.DomainName + "</b>";
                        var alertModal = new AlertModel() { result = false };
                        return Json(alertModal, JsonRequestBehavior.AllowGet);
                    }
                }
                else if (p.Type == (int)PostType.ViewerPage)
                {
                    // Viewer-page posts keep no domain name, even though the regex check above has
                    // already required a valid one.
                    p.DomainName = null;
                }

                // đã đăng nhập và đã active
                if (checktype == (int)CheckStatus.HaveLogin)
                {
                    // The customer is reloaded by email and put in the session, so later posts in
                    // the same session take the HaveLogout path and skip the password.
                    var customer = unitOfWork.CustomerRepository.GetCustomers().Where(c => c.Email == email.Trim()).FirstOrDefault();
                    Session["Customer"] = customer;
                    p.IdCustomer = customer.Id;
                    p.Active = true;
                    p.Viewer = 0;
                    p.DateCreate = DateTime.Now;
                    p.DateUpdate = DateTime.Now;
                    unitOfWork.ProductRepository.InsertProduct(p);
                    unitOfWork.ProductRepository.Save();

                    TempData["notice"] = "Bạn đã đăng tin thành công.";
                    var alertModal = new AlertModel() { result = true };
                    return Json(alertModal, JsonRequestBehavior.AllowGet);
                }

                // đã đăng nhập
                if (checktype == (int)CheckStatus.HaveLogout)
                {
                    // This path trusts the session customer, which Customerlogin has just matched
                    // against an active database row.
                    var customer = (Customer)Session["Customer"];
                    p.IdCustomer = customer.Id;
                    p.Active = true;
                    p.Viewer = 0;
                    p.DateCreate = DateTime.Now;
                    p.DateUpdate = DateTime.Now;
                    unitOfWork.ProductRepository.InsertProduct(p);
                    unitOfWork.ProductRepository.Save();

                    TempData["notice"] = "Bạn đã đăng tin thành công.";
                    var alertModal = new AlertModel() { result = true };
                    return Json(alertModal, JsonRequestBehavior.AllowGet);
                }
                // chưa đăng nhập nhưng có account chưa active
                if (checktype == (int)CheckStatus.NewPost)
                {
                    // An account without a join date may post only while it has no products at
                    // all. A second post is rejected until the account is activated.
                    var customer = unitOfWork.CustomerRepository.GetCustomers().Where(c => c.Email == email.Trim()).FirstOrDefault();
                    var quaninity = customer.Products.Count();
                    if (quaninity < 1)
                    {

                        Session["Customer"] = customer;
                        p.IdCustomer = customer.Id;
                        p.Active = true;
                        p.Viewer = 0;
                        p.DateCreate = DateTime.Now;
                        p.DateUpdate = DateTime.Now;
                        unitOfWork.ProductRepository.InsertProduct(p);
                        unitOfWork.ProductRepository.Save();

                        TempData["notice"] = "Bạn đã đăng tin thành công.";
                        var alertModal = new AlertModel() { result = true };
                        return Json(alertModal, JsonRequestBehavior.AllowGet);
                    }
                    else
                    {
                        TempData["error"] = "Tài khoản của bạn chưa kích hoạt chỉ được phép đăng 1 bài ở mục đăng tin nhanh";
                        var alertModal = new AlertModel() { result = false };
                        return Json(alertModal, JsonRequestBehavior.AllowGet);
                    }

                }

                if (checktype == (int)CheckStatus.BlankAccount)
                {
                    TempData["error"] = "Tài khoản bạn đã bị khóa, hiện tại không thể đăng tin được";
                    var alertModal = new AlertModel() { result = false };
                    return Json(alertModal, JsonRequestBehavior.AllowGet);
                }
                if (checktype == (int)CheckStatus.UserNameOrPassWord)
                {
                    TempData["error"] = "Email hoặc mật khẩu bạn nhập không đúng, vui lòng kiểm tra lại";
                    var alertModal = new AlertModel() { result = false };
                    return Json(alertModal, JsonRequestBehavior.AllowGet);
                }

                if (checktype == (int)CheckStatus.NoUser)
                {
                    // tao customer
                    var customer = new Customer();
                    customer.Email = email.Trim();
                    // The new customer is created inactive and without a DateJoin. After the
                    // listing below is saved, this customer's next quick post returns NewPost and
                    // is refused, because it already owns one product.
                    customer.Password = Command.EncryptString(password);
                    // This GUID is the code in the activation link that SendEmail builds.
                    customer.IdCustomer = Guid.NewGuid().ToString();
                    customer.Active = false;
                    customer.Name = customer.Email;
                    unitOfWork.CustomerRepository.InsertCustomer(customer);
                    unitOfWork.CustomerRepository.Save();

                    p.DateCreate = DateTime.Now;
                    p.DateUpdate = DateTime.Now;
                    // The product takes customer.Id only after the customer has been inserted and
                    // saved above.
                    p.IdCustomer = customer.Id;
                    p.Active = true;
                    p.Viewer = 0;
                    unitOfWork.ProductRepository.InsertProduct(p);
                    unitOfWork.ProductRepository.Save();
                    // The email is sent after both saves. If sending throws, the catch block
                    // reports an error even though the customer and listing are already stored.
                    SendEmail(customer.Email);

                    TempData["notice"] = "Bạn đã Đăng Tin đồng thời Đăng Ký tài khoản tại trang web của chúng tôi Thành Công.\n Vui lòng kiểm tra Email kích hoạt tài khoản để có thể tiếp tục Đăng Tin.\n Vui lòng Đăng Nhập để chỉnh sửa thông tin bài đăng";
                    var alertModal = new AlertModel() { result = true };
                    return Json(alertModal, JsonRequestBehavior.AllowGet);
                }
                return Json(true);
            }
            catch (Exception)
            {
                TempData["error"] = "Lỗi cập nhật hệ thống!";
                var alertModal = new AlertModel() { result = false };
                return Json(alertModal, JsonRequestBehavior.AllowGet);
            }
        }

        /// <summary>
        /// Looks up the customer by email and, when found, mails an HTML activation link. The link
        /// is made of the site root, the Customer/Active action and the customer's IdCustomer as
        /// the code parameter. The sender address, password and mail server come from the config
        /// table. Each GetConfigData call reads that table again.
        /// </summary>
        private void SendEmail(string email)
        {
            var userActive = unitOfWork.CustomerRepository.GetCustomers().SingleOrDefault(c => c.Email == email);
            if (userActive != null)
            {
                var emailModel = new EmailModel();
                emailModel.EmailTo = email;
                emailModel.EmailSubject = "Kích hoạt tài khoản trên " + HttpContext.Request.Url.Host;
                emailModel.EmailFrom = GetConfigData().EmailSend;
                var sb = new StringBuilder();
                var url = Command.GetSiteRoot();
                var linkActive = Url.Action("Active", "Customer");
                var callbackUrl = url + linkActive + "?code=" + userActive.IdCustomer;


                sb.Append("<img src='" + url + "/Images/Logo/logo_ten_mien.png'>");
                sb.Append("<h2>" + "Cám ơn bạn đã đăng ký thành viên với " + url + ". Vui lòng click vào đường dẫn dưới đây để hoàn tất đăng ký của bạn" + "</h2>" + "<br>");
                sb.AppendFormat("<a href=\"{0}\" target=\"_blank\">{0}</a><br>", callbackUrl);
                emailModel.EmailBody = sb.ToString();
                emailModel.PasswordEmailFrom = GetConfigData().EmailPassword;
                emailModel.Host = GetConfigData().Server;

                Command.SendEmail(emailModel);
            }
        }


        [HttpPost]
        public ActionResult AddDrafts(Product model)
        {
            // Keeps the posted product in the session under DomainDrafts and sends the visitor
            // home with a prompt to register; nothing is saved to the database here.
            Session["DomainDrafts"] = model;
            TempData["notice"] = "Hãy đăng ký thành viên để đăng bán tên miền của bạn";
            return RedirectToAction("Index", "Home");
        }
        /// <summary>
        /// Builds mail settings from config rows keyed by Id. Each of the four keys must exist
        /// exactly once: a missing key makes .Value throw on null, and a repeated key makes
        /// SingleOrDefault throw.
        /// </summary>
        public ConfigData GetConfigData()
        {
            var config = new ConfigData();
            var cfg = unitOfWork.ConfigRepository.GetConfigs().ToList();
            config.EmailSite = cfg.SingleOrDefault(p => p.Id.Equals("EmailSite")).Value;
            config.EmailSend = cfg.SingleOrDefault(p => p.Id.Equals("EmailSend")).Value;
            config.EmailPassword = cfg.SingleOrDefault(p => p.Id.Equals("PasswordEmail")).Value;
            config.Server = cfg.SingleOrDefault(p => p.Id.Equals("Server")).Value;
            return config;
        }
    }
}
