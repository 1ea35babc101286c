/*
 * Category access over GenericRepository: reads return tracked entities, and writes only stage
 * changes in the shared context until Save is called.
 */
using System.Collections.Generic;

namespace MireTec.DAL
{
    public class CategoryRepository : GenericRepository<Category>
    {
        public CategoryRepository(MireTecEntities context)
            : base(context)
        {
        }

        public IEnumerable<Category> GetCategories()
        {
            return All();
        }

        /// <summary>
        /// Null when no row has this id.
        /// </summary>
        public Category GetCategoryByID(int id)
        {
            return Find(id);
        }

        public void InsertCategory(Category category)
        {
            Insert(category);
        }

        public void UpdateCategory(Category category)
        {
            Update(category);
        }

        public void DeleteCategory(int id)
        {
            // Does nothing when no category has this id.
            Delete(id);
        }
    }
}
