/*
 * Serves the tips and questions section from the News tables: a paged list per category chosen by
 * its URL-friendly name, a detail page, a sidebar of hot items, nested category lists, and a form
 * post that adds a question to category 2. The question post redirects to Index using that
 * category's friendly name.
 */
namespace MireTec.Controllers
{
    using System;
    using System.Linq;
    using System.Web;
    using System.Web.Mvc;
    using MireTec.Models;
    using MireTec.DAL;
    using System.Data;
    using System.Data.Entity;
    using System.Data.SqlClient;
    using MireTec.Common;



    public class TipController : BaseController
    {
        public ActionResult Index(string name, int? pageIndex)
        {
            int pageSize = 20;
            var iPage = pageIndex - 1 ?? 0;
            // The category is matched by comparing the toFriendly form (length argument 100) of
            // its name with the URL segment. Only active items that have a description are listed.
            var Result = unitOfWork.NewsRepository.GetNews().Where(a => a.Active == true && MireTec.Extention.Strings.toFriendly(a.NewsCategory.Name, 100) == name && a.Description != null);

            var modelP = new PageModel
            {
                totalPage = Command.PageTotal(Result.Count(), pageSize)
            };

            // Paging works as in the search action: pageIndex 2 skips 20 and takes 20. The total
            // page count uses the unpaged count.
            if (pageIndex != null)
            {
                Result = Result.Skip(pageSize * iPage).Take(pageSize);
            }
            else
            {
                Result = Result.Take(pageSize);
            }

            modelP.NewI = Result;

            modelP.pageIndex = iPage;
            // SingleOrDefault gives null when no category matches and throws when two categories
            // share the same friendly name.
            modelP.NewsCategoty = unitOfWork.NewsCategoryRepository.GetNewsCategories().Where(a => MireTec.Extention.Strings.toFriendly(a.Name, 100) == name).SingleOrDefault();

            return View(modelP);
        }


        public ActionResult Details(int id)
        {

            var Result = unitOfWork.NewsRepository.GetNewsByID(id);
            // An unknown id returns 404 instead of an empty view.
            if (Result == null) { return HttpNotFound(); }
            return View(Result);
        }

        public ActionResult BlogLeft()
        {          
            // Collects the ids of active direct children of category 1 as strings. The next query
            // compares IdCategory in the same string form.
            var subCategory = unitOfWork.NewsCategoryRepository.GetNewsCategories().Where(a => a.IdParent == 1 && a.Active == true).Select(a => a.Id.ToString()).ToArray();
            // Shows the six newest active hot items from those categories.
            var Result = unitOfWork.NewsRepository.GetNews().Where(a => a.Active == true && a.IsHot == true && subCategory.Contains(a.IdCategory.ToString())).OrderByDescending(a=>a.DateCreate).Take(6);
            return View(Result);
        }

        [HttpPost]
        public ActionResult AddQuestion(string Name )
        {
           var question = new News();
           // Every posted question is stored as a News item in category 2, stamped with the
           // server's local time.
           question.IdCategory = 2;        
           question.Name=Name;
           question.DateCreate = DateTime.Now;
           unitOfWork.NewsRepository.InsertNews(question);
           unitOfWork.NewsRepository.Save();
           TempData["success"] = "Đăng câu hỏi thành công, chúng tôi sẽ có đâu trả lời sớm nhất có thể";
           // Redirects to the category-2 listing by its friendly name. This throws if category 2
           // does not exist.
           return RedirectToAction("Index", new { name = MireTec.Extention.Strings.toFriendly(unitOfWork.NewsCategoryRepository.GetNewsCategoryByID(2).Name, 100) });
        }

        public ActionResult RenderNewsCat(int id)
        {
            // Lists the direct children of the given category in ascending Sort order.
            var modelNC = unitOfWork.NewsCategoryRepository.GetNewsCategories().Where(a => a.IdParent == id).OrderBy(a => a.Sort);
            return View(modelNC);
        }


    }
}
