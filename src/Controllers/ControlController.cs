/*
 * Fills the header and footer partial views: the header copies the Logo, Banner and ColorMenu
 * config entries into ViewBag, and the footer gets the value of module 2.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.Mvc;

namespace MireTec.Controllers
{
    public class ControlController : BaseController
    {
        public PartialViewResult Header()
        {
            var config = unitOfWork.ConfigRepository.GetConfigs();
            // A missing key yields an empty string, and a key present more than once makes Single
            // throw.
            ViewBag.Logo = config.Any(c => c.Id == "Logo") ? config.Where(c => c.Id == "Logo").Single().Value : "";
            ViewBag.Banner = config.Any(c => c.Id == "Banner") ? config.Where(c => c.Id == "Banner").Single().Value : "";
            ViewBag.ColorMenu = config.Any(c => c.Id == "ColorMenu") ? config.Where(c => c.Id == "ColorMenu").Single().Value : "";
            return PartialView();
        }

        public PartialViewResult Footer()
        {
            ViewBag.FooterInfo = unitOfWork.ModuleRepository.GetModuleByID(2).Value;
            return PartialView();
        }
    }
}
