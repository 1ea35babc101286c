/*
 * Renders the home and error pages; Index passes the page number as the model, defaulting to 1,
 * and puts the other two page indexes in ViewBag unchanged, even when null.
 */
using System;
using System.Web;
using System.Web.Mvc;

using MireTec.Common;

namespace MireTec.Controllers
{
    public class HomeController : Controller
    {
        public ActionResult Index(int? pageIndex,int? pageindexdm, int? pageindexweb)
        {
            Int32 page = pageIndex ?? 1;
            ViewBag.pageindexdm = pageindexdm;
            ViewBag.pageindexweb = pageindexweb;
            return View(page);
        }

        public ActionResult Error()
        {
            return View();
        }

    }
}
