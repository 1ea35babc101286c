/*
 * CRUD for news categories; reads return tracked entities whose edits are written by the next
 * Save.
 */
using System.Collections.Generic;

namespace MireTec.DAL
{
    public class NewsCategoryRepository : GenericRepository<NewsCategory>
    {
        public NewsCategoryRepository(MireTecEntities context)
            : base(context)
        {
        }

        public IEnumerable<NewsCategory> GetNewsCategories()
        {
            return All();
        }

        public NewsCategory GetNewsCategoryByID(int id)
        {
            return Find(id);
        }

        public void InsertNewsCategory(NewsCategory category)
        {
            Insert(category);
        }

        public void UpdateNewsCategory(NewsCategory category)
        {
            Update(category);
        }

        /// <summary>
        /// Does nothing for an unknown id; the links to articles and child categories are optional,
        /// so EF does not cascade this delete to them.
        /// </summary>
        public void DeleteNewsCategory(int id)
        {
            Delete(id);
        }
    }
}
