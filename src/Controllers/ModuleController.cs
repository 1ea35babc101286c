/*
 * Serves the site's shared page blocks and small tools: time-limited partner slots, the footer, a
 * paged product search, and two remote ranking lookups. Every data action reads through the
 * inherited unitOfWork repositories. The ranking POST actions call GetPageRank and GetAlexaRank,
 * and both turn any failure into -1. GetPageRank builds its query string from ComputeHash, which
 * runs the "info:"-prefixed address through Mix, and from UrlEncode.
 */
namespace MireTec.Controllers
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Web;
    using System.Web.Mvc;
    using MireTec.DAL;
    using System.Dynamic;
    using System.Xml.Linq;
    using MireTec.Common;
    using MireTec.Models;
    using System.Net;
    using System.IO;
    using System.Text;

    public class ModuleController : BaseController
    {
        public PartialViewResult LeftAds()
        {
            // Keeps only slot-1 entries whose window includes the current moment (both ends
            // inclusive) and shows at most four of them, in repository order.
            var model = unitOfWork.SliderPartnerRepository.GetSliderPartners().Where(a => a.Position == 1 && a.DatePost <= DateTime.Now && a.DateExpire >= DateTime.Now).Take(4);
            return PartialView(model);
        }
 
        public PartialViewResult MainAds()
        {
            // Slot 2 caps at five.
            var model = unitOfWork.SliderPartnerRepository.GetSliderPartners().Where(a => a.Position == 2 && a.DatePost <= DateTime.Now && a.DateExpire >= DateTime.Now).Take(5);
            return PartialView(model);
        }

        public PartialViewResult RightAds()
        {
            // Same window test as the other slots, for position 3, capped at five.
            var model = unitOfWork.SliderPartnerRepository.GetSliderPartners().Where(a => a.Position == 3 && a.DatePost <= DateTime.Now && a.DateExpire >= DateTime.Now).Take(5);
            return PartialView(model);
        }

        public PartialViewResult LeftMenu()
        {
            return PartialView();
        }


        /// <summary>
        /// Filters the whole product list in memory and then pages it. The result is a PageModel
        /// holding one page of products plus the paging and filter state the view needs to build
        /// its links.
        /// </summary>
        public ActionResult Search(string keyword, int? type, int? pageindex)
        {
            int pageSize = 20;
            // A lone "*" becomes an empty keyword. Contains("") is always true, so every product
            // then matches the name test.
            if (keyword == "*")
            {
                keyword = "";
            }
            // Converts the 1-based pageindex to a 0-based index. For example, pageindex 3 gives
            // iPage 2, and a missing pageindex gives 0.
            var iPage = pageindex - 1 ?? 0;
            var friendkeyword = Command.toFriendlyForsearch(keyword).ToLower();
            // && binds tighter than ||. A product therefore matches on its normalised name alone,
            // or on its domain name only when Type is 1 or 3.
            List<Product> model = unitOfWork.ProductRepository.GetProducts().Where(a => Command.toFriendlyForsearch(a.Name.ToLower()).Contains(friendkeyword) || (a.Type == 1 || a.Type == 3) && a.DomainName.ToLower().Contains(friendkeyword)).ToList();
            if (type != null)
            {
                // A null or zero type keeps all types in repository order. Only a concrete type
                // also sorts the results newest Id first.
                if (type != 0)
                {
                    model = model.Where(a => a.Type == type).OrderByDescending(a => a.Id).ToList();                   
                }
            }         
            // The page count comes from the full filtered count, before any Skip or Take. For
            // example, 45 matches at 20 per page give the total that Command.PageTotal returns for
            // (45, 20).
            var modelP = new PageModel
            {
                totalPage = Command.PageTotal(model.Count(), pageSize)
            };

            if (pageindex != null)
            {
                // Page 3 skips 40 items and takes the next 20. Without a page index the first 20
                // are returned.
                model = model.Skip(pageSize * iPage).Take(pageSize).ToList();
            }
            else
            {
                model = model.Take(pageSize).ToList();
            }

            modelP.productI = model;
            modelP.pageIndex = iPage;
            modelP.type = type;
            modelP.keyword=keyword ?? "";
    

            return View(modelP);
        }

        public ActionResult Footer()
        {
            // The model is module 2; module 3 goes to the view through ViewBag.result2.
            Module contact = unitOfWork.ModuleRepository.GetModuleByID(2);
            Module about = unitOfWork.ModuleRepository.GetModuleByID(3);

            // Items count as category 3 when they sit directly in it or in one of its direct
            // children. Each list is capped at six.
            var blogNews = unitOfWork.NewsRepository.GetNews().Where(a => a.NewsCategory.IdParent == 3 || a.IdCategory == 3).Take(6);
            var newsCategories = unitOfWork.NewsCategoryRepository.GetNewsCategories().Where(a => a.IdParent == 1).Take(6);
            var questions = unitOfWork.NewsRepository.GetNews().Where(a => a.NewsCategory.IdParent == 2 || a.IdCategory == 2).Take(6);
           
            ViewBag.result2 = about;
            // Note the pairing of names and data: resultabout carries the category-3 items,
            // resultblog the child categories of 1, and resultquestion the category-2 items.
            ViewBag.resultabout = blogNews;
            ViewBag.resultblog = newsCategories;
            ViewBag.resultquestion = questions;
            return View(contact);
        }



        public ActionResult Online()
        {
            return View();
        }

        public ActionResult PageRank()
        {
            return View();
        }
        public ActionResult Domain()
        {
            return View();
        }

        [HttpPost]
        public ActionResult PageRank(string domain)
        {
            // Both lookups run one after the other on the request thread and each returns -1 on
            // failure.
            var pageRank = GetPageRank(domain);
            var alexaRank = GetAlexaRank(domain);
            TempData["dataG"] = pageRank;
            TempData["dataA"] = alexaRank;
            TempData["data1"] = domain;
           
            // TempData survives exactly one redirect, so the GET PageRank view can read the two
            // ranks and the domain once after this redirect.
            return RedirectToAction("PageRank", "Module");
        }


        public ActionResult PageRankAlexe()
        {

            return View();
        }

        [HttpPost]
        public ActionResult PageRankAlexe(string domain)
        {           
            var alexaRank = GetAlexaRank(domain);
            // The rank is converted to a string before being passed, so the view receives it as a
            // string model.
            return View((object)alexaRank.ToString());

        }


        private int GetAlexaRank(string domain)
        {


            int rank = 0;
            try
            {
                // The domain goes into the query string as given, without encoding.
                var url = string.Format("http://data.alexa.com/data?cli=10&dat=snbamz&url={0}", domain);
                XDocument xdoc = XDocument.Load(url);
                var nodes = xdoc.Descendants("POPULARITY").Select(node => node.Attribute("TEXT").Value).FirstOrDefault();
                var countryNode = xdoc.Descendants("COUNTRY").Select(node => node.Attribute("RANK").Value).FirstOrDefault();
                // The result is the RANK attribute of the first COUNTRY element. A missing element
                // or a non-numeric value gives -1.
                if (!Int32.TryParse(countryNode, out rank)) rank = -1;
            }
            catch (Exception)
            {
                // Any load or parse error also gives -1, so callers cannot tell a failure apart
                // from an unranked reply.
                return -1;
            }

            return rank;


        }

        public static int GetPageRank(string url)
        {
            int result = -1;
            try
            {
                // Builds the request from the hash of the raw address and the encoded address.
                url = String.Format("http://toolbarqueries.google.com/tbr?client=navclient-auto&features=Rank&ch={0}&q=info:{1}", ComputeHash(url), UrlEncode(url));
                HttpWebRequest req = (HttpWebRequest)HttpWebRequest.Create(url);
                string response;
                using (WebResponse res = req.GetResponse())
                using (StreamReader stream = new StreamReader(res.GetResponseStream()))
                    response = stream.ReadToEnd();

                // Only a reply that splits on ':' into exactly three parts is used, and its third
                // part is parsed. Any other shape leaves -1, and a parse error falls into the
                // catch, which also leaves -1.
                var responseArray = response.Split(':');
                if (responseArray.Length == 3)
                    result = Int32.Parse(responseArray[2]);
            }
            catch (Exception)
            {

            }
            return result;

        }

        private static string UrlEncode(string url)
        {
            StringBuilder builder = new StringBuilder();
            foreach (char ch in url)
            {
                // Letters, digits and the characters ()*-_. and ! pass through unchanged, and a
                // space becomes '+'. Anything else becomes %XX from the character's low 8 bits;
                // for example, ':' becomes %3A and '/' becomes %2F.
                if (ch >= 'a' && ch <= 'z' || ch >= 'A' && ch <= 'Z' || ch >= '0' && ch <= '9')
                    builder.Append(ch);
                else if (ch == ' ')
                    builder.Append('+');
                else if ("()*-_.!".IndexOf(ch) >= 0)
                    builder.Append(ch);
                else
                    builder.AppendFormat("%{0:X2}", (byte)ch);
            }
            return builder.ToString();
        }

        private static string ComputeHash(string url)
        {
            uint a, b, c;
            a = b = 0x9E3779B9;
            c = 0xE6359A60;

            // The hash covers "info:" plus the address, matching the q= part of the request.
            url = String.Format("info:{0}", url);

            int k = 0, len = url.Length;
            // Consumes 12 characters per round. Each group of four characters is added to a, b or
            // c little-endian, with the character at offset 0 in the lowest position. Characters
            // are 16-bit, so values above 255 spill into the next shifted position.
            while (len >= 12)
            {
                a += (uint)(url[k + 0] + (url[k + 1] << 8) + (url[k + 2] << 16) + (url[k + 3] << 24));
                b += (uint)(url[k + 4] + (url[k + 5] << 8) + (url[k + 6] << 16) + (url[k + 7] << 24));
                c += (uint)(url[k + 8] + (url[k + 9] << 8) + (url[k + 10] << 16) + (url[k + 11] << 24));

                Mix(ref a, ref b, ref c);
                k += 12;
                len -= 12;
            }
            // Adds the total length, not the remainder. For "info:a.com", which has 10 characters,
            // the loop never runs and c gains 10.
            c += (uint)url.Length;
            // Each case adds one trailing character and then falls through to the smaller cases.
            // For 10 leftover characters, characters 9 and 8 go into c, characters 7 to 4 into b,
            // and characters 3 to 0 into a.
            switch (len)
            {
                case 11:
                    c += (uint)((url[k + 10]) << 24);
                    goto case 10;
                case 10:
                    c += (uint)((url[k + 9]) << 16);
                    goto case 9;
                case 9:
                    c += (uint)((url[k + 8]) << 8);
                    goto case 8;
                /* the first byte of c is reserved for the length */
                case 8:
                    b += (uint)((url[k + 7]) << 24);
                    goto case 7;
                case 7:
                    b += (uint)((url[k + 6]) << 16);
                    goto case 6;
                case 6:
                    b += (uint)((url[k + 5]) << 8);
                    goto case 5;
                case 5:
                    b += url[k + 4];
                    goto case 4;
                case 4:
                    a += (uint)(url[k + 3] << 24);
                    goto case 3;
                case 3:
                    a += (uint)(url[k + 2] << 16);
                    goto case 2;
                case 2:
                    a += (uint)(url[k + 1] << 8);
                    goto case 1;
                case 1:
                    a += url[k + 0];
                    break;
                default:
                    break;
            }

            // One final mix after the tail. The decimal value of c, with a leading "6", is the
            // result.
            Mix(ref a, ref b, ref c);

            // push an '6' in front of the hash to mimic Google page ranking request with hash
            return String.Format("6{0}", c);
        }
        

        /// <summary>
        /// Nine subtract and xor-shift steps spread every bit of each word into the others. This
        /// relies on C#'s default unchecked uint arithmetic wrapping around instead of throwing.
        /// </summary>
        private static void Mix(ref uint a, ref uint b, ref uint c)
        {
            a -= b; a -= c; a ^= (c >> 13);
            b -= c; b -= a; b ^= (a << 8);
            c -= a; c -= b; c ^= (b >> 13);
            a -= b; a -= c; a ^= (c >> 12);
            b -= c; b -= a; b ^= (a << 16);
            c -= a; c -= b; c ^= (b >> 5);
            a -= b; a -= c; a ^= (c >> 3);
            b -= c; b -= a; b ^= (a << 10);
            c -= a; c -= b; c ^= (b >> 15);
        }


    }
}
