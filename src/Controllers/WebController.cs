/*
 * Serves the web-directory pages: a category listing, product details with related products and a
 * view counter, a category listing paged and filtered by first letter, a side menu of active
 * categories, and a paged list of featured entries. Every product query is limited to the single
 * product type held in a field. Two actions return external ranking numbers as plain text. One
 * reads a country rank from a remote XML feed; the other requests a toolbar rank using a checksum
 * that ComputeHash and Mix derive from the URL. Both return -1 when the lookup fails.
 */
using MireTec.DAL;
using MireTec.Models;
using System;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.Mvc;
using MireTec.Common;
using System.Xml;
using System.Xml.Linq;
using System.Net;
using System.IO;

namespace MireTec.Controllers
{
    public class WebController : BaseController
    {
        /// <summary>
        /// Product type matched by every product query in this controller.
        /// </summary>
        private int type = 3;
        public ActionResult Index(int? pageIndex)
        {
            var model = unitOfWork.CategoryRepository.GetCategories();
            ViewBag.pageindex = pageIndex;
           
            return View(model);
        }
        /// <summary>
        /// Returns 404 for an unknown id. Otherwise it shows the creator's full name, or an empty
        /// string if no user matches, and increments and saves the view count on every request.
        /// </summary>
        public ActionResult Details(int id)
        {
            var model = unitOfWork.ProductRepository.GetProductByID(id);
            if (model == null) { return HttpNotFound(); }
            User user = unitOfWork.UserRepository.GetUsers().SingleOrDefault(c => c.Id == model.CreateBy);
            ViewBag.FullName = user == null ? "" : string.Format("{0} {1}", user.FirstName, user.LastName);

            // Related lists hold up to 4 hot entries and up to 15 other entries from the same
            // category and type, excluding this product. Where and Take are deferred, so these
            // queries run only when the view enumerates them.
            ViewBag.cateProductHot = unitOfWork.ProductRepository.GetProducts().Where(a => a.IdCategory == model.IdCategory && a.Type == type && a.IsHot == true && a.Id != model.Id).Take(4);
            ViewBag.cateProduct = unitOfWork.ProductRepository.GetProducts().Where(a => a.IdCategory == model.IdCategory && a.Type == type && a.Id != model.Id).Take(15);
            model.Viewer = model.Viewer + 1;
            unitOfWork.ProductRepository.UpdateProduct(model);
            unitOfWork.ProductRepository.Save();
            return View(model);
        }
        /// <summary>
        /// pageIndex is one-based and stored zero-based in the model; the whole category is loaded
        /// and filtered in memory before paging.
        /// </summary>
        public ViewResult DirectoryWeb(int catid, int? pageIndex, string firstchar)
        {
            int index = (pageIndex ?? 1) - 1;
            int pageSize = 10;
            PageModel page = new PageModel();
            var products = unitOfWork.ProductRepository.GetProducts()
                .Where(a => a.Type == type && a.IdCategory == catid)
                .OrderByDescending(a => a.Id).ToList();
            if (!string.IsNullOrEmpty(firstchar))
            {
                // The uppercased first character is compared with firstchar exactly as given, so
                // "A" matches names starting with a or A, while "a" matches nothing.
                products = products.Where(a => a.Name.Substring(0, 1).ToUpper() == firstchar).ToList();
            }
            // The page total is computed after the letter filter and before paging.
            page.totalPage = Command.PageTotal(products.Count, pageSize);
          
            if (pageIndex != null)
            {
               
                // For example, pageIndex 3 gives index 2, skipping 20 rows and taking rows 21 to
                // 30.
                products = products.Skip(pageSize * index).Take(pageSize).ToList();
            }
            else
            {
                products = products.Take(pageSize).ToList();
            }
            page.products = products;
            page.pageIndex = index;
            page.category = unitOfWork.CategoryRepository.GetCategoryByID(catid);
            page.firstChar = firstchar;

            return View(page);
          
        }
        /// <summary>
        /// Only active categories, ordered by their Sort value.
        /// </summary>
        public PartialViewResult LeftDirectory()
        {
            var model = unitOfWork.CategoryRepository.GetCategories().Where(c => c.Active == true);
            
            var leftcate = model.OrderBy(c => c.Sort);
            
            return PartialView(leftcate);
        }
        /// <summary>
        /// Featured entries are capped at 100 before paging into pages of 8; a missing page number
        /// or page 1 shows the first 8.
        /// </summary>
        public PartialViewResult HotWeb(int? pageIndex)
        {
           
            int index = (pageIndex ?? 1) - 1;
            int pageSize = 8;
            PageModel page = new PageModel();
            var products = unitOfWork.ProductRepository.GetProducts().Where(a => a.Active == true && a.Type == type && a.TopType == true).Take(100);
            page.totalPage = Command.PageTotal(products.Count(), pageSize);
            if (!pageIndex.HasValue || index == 0)
            {
                products = products.Take(pageSize).ToList();
            }
            else
            {
                 products = products.Skip(pageSize * index).Take(pageSize).ToList();
            }
            page.productI = products;
            page.pageIndex = index;
            return PartialView(page);
        }
        public ActionResult PageRankGoogle(string domain)
        {
            int rank = GetPageRank(domain);
            return Content(rank.ToString());
        }
        public ActionResult PageRankAlexe(string domain)
        {
            int rank = GetAlexaRank(domain);
            return Content(rank.ToString());
        }
        /// <summary>
        /// Loads the remote XML with DTD processing ignored and takes the RANK attribute of the
        /// first COUNTRY element.
        /// </summary>
        private int GetAlexaRank(string domain)
        {
            var rank = 0;
            try
            {
                string url = string.Format("http://data.alexa.com/data?cli=10&dat=snbamz&url={0}", domain);
                XDocument xmlDoc;
                var settings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Ignore };
                using (XmlReader reader = XmlReader.Create(url, settings))
                {
                    xmlDoc = XDocument.Load(reader);
                }

                var EstValue = xmlDoc
                    .Descendants("POPULARITY")
                    .Select(node => node.Attribute("TEXT").Value)
                    .FirstOrDefault();


                var siteRank = xmlDoc
                    .Descendants("COUNTRY")
                    .Select(node => node.Attribute("RANK").Value)
                    .FirstOrDefault();
                // A missing or non-numeric rank yields -1, the same value as any thrown failure
                // below, such as a network error or a missing attribute.
                if (!int.TryParse(siteRank, out rank))
                {
                    rank = -1;
                }
            }
            catch (Exception)
            {
                return -1;
            }
            return rank;
        }
        /// <summary>
        /// The query carries a checksum of the URL as given plus its encoded form. The reply must
        /// split on ':' into exactly three parts, and the third part is the rank: "x:y:5" gives 5.
        /// Any other reply keeps -1, and exceptions are swallowed.
        /// </summary>
        public static int GetPageRank(string url)
        {
            int rank = -1;
            try
            {

                url = string.Format("http://toolbarqueries.google.com/tbr?client=navclient-auto&features=Rank&ch={0}&q=info:{1}",
                  ComputeHash(url),
                  UrlEncode(url));
                HttpWebRequest req = (HttpWebRequest)WebRequest.Create(url);
                string response;
                using (WebResponse res = req.GetResponse())
                using (StreamReader sr = new StreamReader(res.GetResponseStream()))
                    response = sr.ReadToEnd();
                string[] responseArray = response.Split(':');
                if (responseArray.Length == 3)
                    rank = int.Parse(responseArray[2]);
            }
            catch (Exception) { }
            return rank;
        }
        /// <summary>
        /// Keeps ASCII letters, digits and ()*-_.!, turns spaces into '+', and writes every other
        /// character as '%' plus two hex digits of its low byte: '/' becomes %2F and ':' becomes
        /// %3A.
        /// </summary>
        private static string UrlEncode(string url)
        {
            StringBuilder builder = new StringBuilder();
            foreach (char c in url)
            {
                if (
                  (c >= 'a' && c <= 'z') ||
                  (c >= 'A' && c <= 'Z') ||
                  (c >= '0' && c <= '9')
                  )
                {
                    builder.Append(c);
                }
                else if (c == ' ')
                {
                    builder.Append('+');
                }
                else if ("()*-_.!".IndexOf(c) >= 0)
                {
                    builder.Append(c);
                }
                else
                {
                    builder.AppendFormat("%{0:X2}", (byte)c);
                }

            }
            return builder.ToString();
        }
        /// <summary>
        /// Hashes "info:" plus the URL. Each full block of 12 characters is packed into a, b and c,
        /// four characters per word with shifts of 0, 8, 16 and 24, and then mixed. The result is
        /// "6" followed by the decimal value of the final c.
        /// </summary>
        private static string ComputeHash(string url)
        {

            uint a;
            uint b;
            uint c = 0xE6359A60;
            int k = 0;
            int length;
            url = string.Format("info:{0}",
              url);
            a = b = 0x9e3779b9;
            // On exit, length holds the 0 to 11 leftover characters and k points at the first of
            // them.
            for (length = url.Length; length >= 12; length -= 12)
            {
                a += (uint)url[k] +
                ((uint)url[k + 1] << 8) +
                ((uint)url[k + 2] << 16) +
                ((uint)url[k + 3] << 24);
                b += (uint)url[k + 4] +
                ((uint)url[k + 5] << 8) +
                ((uint)url[k + 6] << 16) +
                ((uint)url[k + 7] << 24);
                c += (uint)url[k + 8] +
                ((uint)url[k + 9] << 8) +
                ((uint)url[k + 10] << 16) +
                ((uint)url[k + 11] << 24);
                Mix(ref a, ref b, ref c);
                k += 12;
            }


            // The total length of the prefixed string goes into c. The tail below starts c's bytes
            // at shift 8, leaving the low byte for this length.
            c += (uint)url.Length;

            // Each case falls through to the next lower case, so every leftover character is
            // added. For "info:a.com", which has length 10, the loop never runs, and cases 10 down
            // to 1 fill a, b and c.
            switch (length)
            {
                case 11:
                    c += (uint)url[k + 10] << 24; goto case 10;
                case 10:
                    c += (uint)url[k + 9] << 16; goto case 9;
                case 9:
                    c += (uint)url[k + 8] << 8; goto case 8;
                case 8:
                    b += (uint)url[k + 7] << 24; goto case 7;
                case 7:
                    b += (uint)url[k + 6] << 16; goto case 6;
                case 6:
                    b += (uint)url[k + 5] << 8; goto case 5;
                case 5:
                    b += url[k + 4]; goto case 4;
                case 4:
                    a += (uint)url[k + 3] << 24; goto case 3;
                case 3:
                    a += (uint)url[k + 2] << 16; goto case 2;
                case 2:
                    a += (uint)url[k + 1] << 8; goto case 1;
                case 1:
                    a += url[k + 0];
                    break;
            }
            Mix(ref a, ref b, ref c);
            return string.Format("6{0}", c);

        }
        /// <summary>
        /// Nine rounds of subtraction and xor-shift. Each one folds two of the words into the
        /// third, and uint arithmetic wraps modulo 2^32 in the default unchecked context.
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
