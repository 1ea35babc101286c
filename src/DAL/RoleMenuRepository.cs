using System.Collections.Generic;
using System.Linq;

namespace MireTec.DAL
{
    public class RoleMenuRepository : GenericRepository<RoleMenu>
    {
        public RoleMenuRepository(MireTecEntities context)
            : base(context)
        {
        }

        public IEnumerable<RoleMenu> GetRoleMenus()
        {
            return All();
        }

        public IEnumerable<RoleMenu> GetRoleMenus(int roleId)
        {
            return All().Where(m => m.RoleId == roleId).ToList();
        }

        public void InsertRoleMenu(RoleMenu roleMenu)
        {
            Insert(roleMenu);
        }

        public void DeleteRoleMenuByRole(int roleId)
        {
            Delete(GetRoleMenus(roleId));
        }
    }
}
