using System.Collections.Generic;

namespace MireTec.DAL
{
    public class RoleRepository : GenericRepository<Role>
    {
        public RoleRepository(MireTecEntities context)
            : base(context)
        {
        }

        public IEnumerable<Role> GetRoles()
        {
            return All();
        }

        public Role GetRoleByID(int id)
        {
            return Find(id);
        }

        public void InsertRole(Role role)
        {
            Insert(role);
        }

        public void UpdateRole(Role role)
        {
            Update(role);
        }

        public void DeleteRole(int id)
        {
            Delete(id);
        }
    }
}
