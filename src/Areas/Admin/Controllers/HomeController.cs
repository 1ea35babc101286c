using System;
using System.Web;
using System.Web.Mvc;
using MireTec.DAL;
using MireTec.Utility;
using MireTec.Models;
using MireTec.DAL.AdoNET;
using MireTec.DAL.Service;
using System.Web.Routing;
using MireTec.Controllers;
using MireTec.Helper.Utility;
using System.Web.Security;
using MireTec.Persistence.Repository;  

namespace MireTec.Areas.Admin.Controllers
{
    public class HomeController : BaseController
    {
        /// <summary>
        /// Returns the view named by MVC convention, Index under this area's Home views folder; no
        /// model is passed.
        /// </summary>
        public ActionResult Index()
        {
            return View();
        }
    }
}
