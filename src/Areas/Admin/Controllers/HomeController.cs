/*
 * Returns the Admin area's home page view; the controller derives from BaseController.
 */
using System;
using System.Web;
using System.Web.Mvc;
using MireTec.DAL;
using MireTec.Models;
using System.Web.Routing;
using MireTec.Controllers;
using System.Web.Security;

namespace MireTec.Areas.Admin.Controllers
{
    public class HomeController : BaseController
    {
        public ActionResult Index()
        {
            // An unnamed View() resolves by action name, here Index.
            return View();
        }
    }
}
