/*
 * Serves the category list, product detail pages and paged or highlighted product lists, with
 * every product query filtered by the shared type field. Only the detail action writes data: it
 * bumps the view counter and saves. The paging actions turn the one-based pageIndex into a
 * zero-based page and store that zero-based value in PageModel.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;

using MireTec.Common;
using MireTec.DAL;
using MireTec.Models;

namespace MireTec.Controllers
{
    public class InterfaceController : BaseController
    {
        // GET: /Interface/

        public ActionResult Index(int? pageIndex)
        {
            var cates = unitOfWork.CategoryRepository.GetCategories();
            ViewBag.pageindex = pageIndex;
            return View(cates);
        }

        /// <summary>
        /// Returns 404 for an unknown ID. Otherwise it adds the creator's name and up to 20 other
        /// products of the same category and type, then increments and saves Viewer before
        /// rendering, so each successful request counts one view.
        /// </summary>
        public ActionResult InterfaceDetails(int interfaceId)
        {
            var product = unitOfWork.ProductRepository.GetProductByID(interfaceId);
            if (product == null) { return HttpNotFound(); }
            // SingleOrDefault throws if two users share the Id, and no match leaves the name
            // empty.
            var admin = unitOfWork.UserRepository.GetUsers().SingleOrDefault(c => c.Id == product.CreateBy);
            ViewBag.FullName = admin == null ? "" : string.Format("{0} {1}", admin.FirstName, admin.LastName);
            ViewBag.cateproduct = unitOfWork.ProductRepository.GetProducts().Where(a => a.IdCategory == product.IdCategory && a.Type == type && a.Id != interfaceId).Take(20);
            product.Viewer = product.Viewer + 1;
            unitOfWork.ProductRepository.UpdateProduct(product);
            unitOfWork.ProductRepository.Save();
            return View(product);
        }

        public ActionResult DirectoryInterface(int catId, int? pageIndex)
        {
            // Pages are zero-based here: pageIndex 3 gives 2, so 40 items are skipped and items
            // 41–60 are shown; with no pageIndex the first 20 are shown.
            Int32 page = (pageIndex ?? 1) - 1;
            Int32 pageSize = 20;
            PageModel pm = new PageModel();
            List<Product> listproduct = unitOfWork.ProductRepository.GetProducts().Where(a => a.Type == type && a.IdCategory == catId).OrderByDescending(a => a.Id).ToList();
            // The page total comes from the full filtered count, taken before slicing.
            pm.totalPage = Command.PageTotal(listproduct.Count, pageSize);

            if (pageIndex != null)
            {
                listproduct = listproduct.Skip(pageSize * page).Take(pageSize).ToList();
            }
            else
            {
                listproduct = listproduct.Take(pageSize).ToList();
            }
            pm.products = listproduct;
            pm.pageIndex = page;
            pm.category = unitOfWork.CategoryRepository.GetCategoryByID(catId);

            return View(pm);
        }

        public PartialViewResult LeftDirectory()
        {
            // A null Active counts as inactive.
            var cates = unitOfWork.CategoryRepository.GetCategories().Where(c => (c.Active ?? false) == true).OrderBy(c=>c.Sort);
            return PartialView(cates);
        }

        public PartialViewResult NiceInterface(int? pageIndex)
        {
            Int32 page = (pageIndex ?? 1) - 1;
            Int32 pageSize = 9;
            PageModel pm = new PageModel();
            // Take(100) caps the list, so PageTotal never receives more than 100.
            var listproduct = unitOfWork.ProductRepository.GetProducts().Where(a => a.Active == true && a.Type == type && a.TopType == true).Take(100);
            pm.totalPage = Command.PageTotal(listproduct.Count(), pageSize);
            // A null pageIndex or a pageIndex of 1 both show the first 9, and pageIndex 2 skips 9.
            if (!pageIndex.HasValue || page == 0)
            {
                listproduct = listproduct.Take(pageSize).ToList();
            }
            else
            {
                listproduct = listproduct.Skip(pageSize * page).Take(pageSize).ToList();
            }
            pm.productI = listproduct;
            pm.pageIndex = page;
            return PartialView(pm);
        }

        public PartialViewResult HotInterface()
        {
            var listproduct = unitOfWork.ProductRepository.GetProducts().Where(a => a.IsHot == true && a.Type == type).Take(5);
            return PartialView(listproduct);
        }

        /// <summary>
        /// The product Type value that every product query in this controller filters on.
        /// </summary>
        int type = 2;

    }
}
