/*
 * Lists and shows products whose Type equals the type field, reading all data through the
 * inherited unitOfWork. Index returns a newest-first page of them, optionally limited to one
 * category. LeftDirectory supplies active categories ordered by Sort. Details shows one product,
 * raising its view count on every request.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using MireTec.Common;
using MireTec.DAL;
using MireTec.Models;
using System.Data;
using System.Data.Sql;
using System.Data.SqlClient;
using System.Data.Entity;
using System.Web.WebPages;
using System.Collections;

namespace MireTec.Controllers
{
    public class AdsController : BaseController
    {
        int type = 4;

        public ActionResult Index(int catId, int? pageIndex)
        {
            // Converts the one-based pageIndex to a zero-based page, so 3 becomes 2 and skips 40
            // rows. A null pageIndex gives 0.
            int page = (pageIndex == null) ? 0 : (int)pageIndex - 1;
            int pageLong = 20;//so sanh moi page la bao nhieu san pham
            PageModel pagemodel = new PageModel();
            IEnumerable<Product> ie_pro = unitOfWork.ProductRepository
                .GetProducts().Where(a => a.Type == type)
                .OrderByDescending(a => a.Id).ToList();
            // A catId of 0 keeps every category. Otherwise the unfiltered list above is discarded
            // and the query runs again with the category filter.
            if (catId != 0)
            {
                ie_pro = unitOfWork.ProductRepository.GetProducts()
                    .Where(a => a.Type == type && a.IdCategory == catId)
                    .OrderByDescending(a => a.Id).ToList();
            }
            // The total is computed from the full filtered count before slicing, so it spans all
            // pages.
            pagemodel.totalPage = Command.PageTotal(ie_pro.Count(), pageLong);
            if (pageIndex != null)
            {
                ie_pro = ie_pro.Skip(pageLong * page).Take(pageLong).ToList();
            }
            else
            {
                ie_pro = ie_pro.Take(pageLong).ToList();
            }
            pagemodel.products = ie_pro.ToList();
            pagemodel.pageIndex = page;
            return View(pagemodel);
        }

        public PartialViewResult LeftDirectory()
        {
            var cate = unitOfWork.CategoryRepository.GetCategories().Where(c => c.Active == true).OrderBy(c => c.Sort);
            return PartialView(cate);
        }

        public ActionResult Details(int Id)
        {
            Product product = unitOfWork.ProductRepository.GetProductByID(Id);
            if (product == null) { return HttpNotFound(); }
            // A missing creator leaves FullName empty.
            var u = unitOfWork.UserRepository.GetUsers().SingleOrDefault(c => c.Id == product.CreateBy);
                ViewBag.FullName = u==null?"":String.Format("{0} {1}", u.FirstName, u.LastName);
            // Up to 20 other products of the same category and type, excluding the product itself.
            ViewBag.cateproduct = unitOfWork.ProductRepository.GetProducts().Where(a => a.IdCategory == product.IdCategory && a.Type == type && a.Id != Id).Take(20);
            // The incremented count is saved before the view renders.
            product.Viewer = product.Viewer + 1;
            unitOfWork.ProductRepository.UpdateProduct(product);
            unitOfWork.ProductRepository.Save();

            return View(product);
        }

    }
}
