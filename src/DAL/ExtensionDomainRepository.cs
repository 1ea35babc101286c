/*
 * Read-only access to extensions: the whole table comes back as an in-memory list, with no insert,
 * update or delete offered.
 */
using System.Collections.Generic;

namespace MireTec.DAL
{
    public class ExtensionDomainRepository : GenericRepository<ExtensionDomain>
    {
        public ExtensionDomainRepository(MireTecEntities context)
            : base(context)
        {
        }

        public IEnumerable<ExtensionDomain> GetDomains()
        {
            return All();
        }
    }
}
