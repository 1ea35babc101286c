/*
 * Article access; both list reads load the whole table, so the category filter runs in memory.
 */
using System.Collections.Generic;
using System.Linq;

namespace MireTec.DAL
{
    public class NewsRepository : GenericRepository<News>
    {
        public NewsRepository(MireTecEntities context)
            : base(context)
        {
        }

        public IEnumerable<News> GetNews()
        {
            return All();
        }

        public IEnumerable<News> GetNews(int cateId)
        {
            // Only articles whose IdCategory equals cateId; an article with a null IdCategory
            // never matches, and rows removed in this unit are already left out by All.
            return All().Where(n => n.IdCategory == cateId).ToList();
        }

        public News GetNewsByID(int id)
        {
            return Find(id);
        }

        public void InsertNews(News news)
        {
            Insert(news);
        }

        public void UpdateNews(News news)
        {
            Update(news);
        }

        public void DeleteNews(int id)
        {
            Delete(id);
        }
    }
}
