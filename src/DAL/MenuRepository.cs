/*
 * Read-only menu access: the full table as an in-memory list, or one entry by its MenuId key.
 */
using System.Collections.Generic;

namespace MireTec.DAL
{
    public class MenuRepository : GenericRepository<Menu>
    {
        public MenuRepository(MireTecEntities context)
            : base(context)
        {
        }

        public IEnumerable<Menu> GetMenus()
        {
            return All();
        }

        public Menu GetMenuByID(int id)
        {
            return Find(id);
        }
    }
}
