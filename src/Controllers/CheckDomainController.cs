/*
 * Serves the domain pages: it lists extensions from the extension repository, checks whether a
 * name is free through an external HTTP lookup, and lists stored warehouse domains. The POST
 * CheckDomain action builds the full name, asks the lookup for a status, asks for whois text only
 * when that status is "True", and returns both as JSON. GetWarehouseDomain and DomainWarehouse
 * read the same warehouse repository and order each type by date, newest first, then by name
 * within each day. DomainWarehouse also cuts that list into pages of 35.
 */
namespace MireTec.Controllers
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Web;
    using System.Web.Mvc;
    using Common;
    using Models;
    using MireTec.DAL;

    public class CheckDomainController : BaseController
    {
        #region CheckDomain

        public ActionResult Index()
        {
            return View();
        }

        public ActionResult CheckDomain()
        {
            // Only extensions flagged Popular are passed to the view; CheckDomainMore passes all
            // of them.
            var result = unitOfWork.ExtensionDomainRepository.GetDomains().Where(a => a.Popular == true);
            return View(result);
        }

        public ActionResult CheckDomainMore(string domainName)
        {
            var result = unitOfWork.ExtensionDomainRepository.GetDomains();
            // A null or empty name becomes "", so the view never receives null.
            ViewBag.DomainName = string.IsNullOrEmpty(domainName) ? "" : domainName.Trim();
            return View(result);
        }

        public ActionResult CheckDomainLeft()
        {
            var result = unitOfWork.ExtensionDomainRepository.GetDomains().Where(a => a.Popular == true);
            return View(result);
        }

        [HttpPost]
        [ValidateInput(false)]
        public ActionResult CheckDomain(string domainformclient, string content)
        {
            string status = "";
            string whois = "";
            // Dots are removed from the extension so it can serve as a key, e.g. "com.vn" gives
            // "comvn", then "comvnlink" and "comvnbox" below.
            string webConten = content.Replace(".", "");
            // The typed name and the extension are joined with a dot, e.g. "shop" and "com.vn"
            // give "shop.com.vn".
            string domain = domainformclient + "." + content;
            string encodedDomain = Uri.EscapeDataString(domain);
            // The same escaped domain is sent twice: Type=1 asks for the status and Type=3 asks
            // for the whois text.
            string statusUrl = String.Format("http://checkdomain.matbao.vn/?domain={0}&Type=1", encodedDomain);
            string whoisUrl = String.Format("http://checkdomain.matbao.vn/?domain={0}&Type=3", encodedDomain);
            status = GetWebContent(statusUrl);
            // Whois is fetched only when the status text is exactly "True". A failed request
            // returns "false", so it skips the whois call and leaves whois empty.
            if (status == "True")
            {
                whois = GetWebContent(whoisUrl);
            }
            CheckDomainModels checkdomain = new CheckDomainModels();
            checkdomain.status = status;
            checkdomain.whois = whois;
            checkdomain.domain = domain;
            checkdomain.content = webConten;
            checkdomain.link = webConten + "link";
            checkdomain.contenshow = webConten + "box";
            // AllowGet lets the JSON result be returned to GET requests as well.
            return Json(checkdomain, JsonRequestBehavior.AllowGet);
        }
        #endregion

        #region GetWebContent

        /// <summary>
        /// GetWebContent
        /// </summary>
        public string GetWebContent(string s)
        {
            // Downloads the response as a string and strips every tab, carriage return and line
            // feed. Any exception yields the lowercase text "false" rather than throwing.
            try
            {
                string rtnvalue = "";
                System.Net.WebClient client = new System.Net.WebClient();
                rtnvalue = client.DownloadString(s);
                return System.Text.RegularExpressions.Regex.Replace(rtnvalue, @"\t|\r|\n", "");
            }
            catch (Exception)
            {
                return "false";
            }

        }
        #endregion

        #region GetWarehouseDomain
        /// <summary>
        /// GetWarehouseDomain
        /// </summary>
        public ActionResult GetWarehouseDomain()
        {
            var registerdomain = new List<DomainWarehouse>();
            var expireddomain = new List<DomainWarehouse>();
            var interexpireddomain = new List<DomainWarehouse>();
            // Domains are ordered newest date first and grouped by short date string. Each group
            // is then sorted by name and appended, so two names registered on one day appear
            // alphabetically under that day.
            var registeredGroups = unitOfWork.DomainWarehouseRepository.GetDomains().Where(a => a.Type == 1).OrderByDescending(a => a.RegisterDate.Value.Date).GroupBy(a => a.RegisterDate.Value.ToShortDateString()).ToList();
            foreach (var group in registeredGroups)
            {
                var domains = new List<DomainWarehouse>();
                for (int j = 0; j < group.ToList().Count(); j++)
                {
                    domains.Add(group.ToList()[j]);
                }
                List<DomainWarehouse> sortedDomains = domains.OrderBy(a => a.DomainName).ToList();
                registerdomain.AddRange(sortedDomains);
            }


            // Type 2 repeats the same steps but keys on ExpiredDate instead of RegisterDate.
            var expiredGroups = unitOfWork.DomainWarehouseRepository.GetDomains().Where(a => a.Type == 2).OrderByDescending(a => a.ExpiredDate.Value.Date).GroupBy(a => a.ExpiredDate.Value.ToShortDateString()).ToList();
            foreach (var group in expiredGroups)
            {
                var domains = new List<DomainWarehouse>();
                for (int j = 0; j < group.ToList().Count(); j++)
                {
                    domains.Add(group.ToList()[j]);
                }
                List<DomainWarehouse> sortedDomains = domains.OrderBy(a => a.DomainName).ToList();
                expireddomain.AddRange(sortedDomains);
            }


            // Type 3 also keys on ExpiredDate and fills the third list.
            var interExpiredGroups = unitOfWork.DomainWarehouseRepository.GetDomains().Where(a => a.Type == 3).OrderByDescending(a => a.ExpiredDate.Value.Date).GroupBy(a => a.ExpiredDate.Value.ToShortDateString()).ToList();
            foreach (var group in interExpiredGroups)
            {
                var domains = new List<DomainWarehouse>();
                for (int j = 0; j < group.ToList().Count(); j++)
                {
                    domains.Add(group.ToList()[j]);
                }
                List<DomainWarehouse> sortedDomains = domains.OrderBy(a => a.DomainName).ToList();
                interexpireddomain.AddRange(sortedDomains);
            }


            ViewBag.RegisterDomain = registerdomain;
            ViewBag.ExpiredDomain = expireddomain;
            ViewBag.InterExpiredDomain = interexpireddomain;
            return View();
        }
        #endregion

        #region DomainWarehouse
        /// <summary>
        /// DomainWarehouse
        /// </summary>
        public ActionResult DomainWarehouse(int type = 1, int? pageIndex = 1)
        {
            // pageIndex is one-based and page is zero-based. When pageIndex is null, page falls
            // back to 0.
            int page = (pageIndex - 1) ?? 0;
            int pageSize = 35;
            var model = new PageModel();
            var registerdomain = new List<DomainWarehouse>();
            // Type 1 groups by RegisterDate. Any other type groups by ExpiredDate, but orders by
            // ExpiredDate only for types 2 and 3 and by RegisterDate otherwise.
            var groups = type == 1 ? unitOfWork.DomainWarehouseRepository.GetDomains().Where(a => a.Type == type).OrderByDescending(a => a.RegisterDate.Value.Date).GroupBy(a => a.RegisterDate.Value.ToShortDateString()).ToList() : unitOfWork.DomainWarehouseRepository.GetDomains().Where(a => a.Type == type).OrderByDescending(a => type == 2 || type == 3 ? a.ExpiredDate.Value.Date : a.RegisterDate.Value.Date).GroupBy(a => a.ExpiredDate.Value.ToShortDateString()).ToList();
            foreach (var group in groups)
            {
                List<DomainWarehouse> domains = new List<DomainWarehouse>();
                for (int j = 0; j < group.ToList().Count(); j++)
                {
                    domains.Add(group.ToList()[j]);
                }
                List<DomainWarehouse> sortedDomains = domains.OrderBy(a => a.DomainName).ToList();
                registerdomain.AddRange(sortedDomains);
            }

            // The page total is computed from the full list before it is sliced.
            model.totalPage = Command.PageTotal(registerdomain.Count(), pageSize);
            if (pageIndex != null)
            {
                // For example, pageIndex 3 gives page 2, so 70 domains are skipped and the next 35
                // are taken.
                registerdomain = registerdomain.Skip(pageSize * page).Take(pageSize).ToList();
            }
            else
            {
                // With no pageIndex, only the first 35 domains are shown.
                registerdomain = registerdomain.Take(pageSize).ToList();
            }

            model.DomainWarehouseI = registerdomain;
            model.domainwarehouseType = type;
            // The model receives the zero-based page, not the requested pageIndex.
            model.pageIndex = page;
            ViewBag.type = type;
            return View(model);
        }
        #endregion

    }
}
