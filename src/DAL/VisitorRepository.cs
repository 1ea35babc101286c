using System.Collections.Generic;

namespace MireTec.DAL
{
    public class VisitorRepository : GenericRepository<Visitor>
    {
        public VisitorRepository(MireTecEntities context)
            : base(context)
        {
        }

        public IEnumerable<Visitor> GetVisitors()
        {
            return All();
        }

        public void InsertVisitor(Visitor visitor)
        {
            Insert(visitor);
        }
    }
}
