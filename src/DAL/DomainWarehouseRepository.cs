/*
 * CRUD for DomainWarehouse rows; inserts, updates and deletes reach the database only when Save
 * runs on this or any repository sharing the context.
 */
using System.Collections.Generic;

namespace MireTec.DAL
{
    public class DomainWarehouseRepository : GenericRepository<DomainWarehouse>
    {
        public DomainWarehouseRepository(MireTecEntities context)
            : base(context)
        {
        }

        public IEnumerable<DomainWarehouse> GetDomains()
        {
            return All();
        }

        public DomainWarehouse GetDomainByID(int id)
        {
            return Find(id);
        }

        public void InsertDomain(DomainWarehouse domain)
        {
            Insert(domain);
        }

        public void UpdateDomain(DomainWarehouse domain)
        {
            Update(domain);
        }

        /// <summary>
        /// Does nothing when no row has this id.
        /// </summary>
        public void DeleteDomain(int id)
        {
            Delete(id);
        }
    }
}
