using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;

namespace MireTec.DAL
{
    /// <summary>
    /// Shared work of the repositories. Every repository of one UnitOfWork holds the same context,
    /// so Save on any of them writes all pending changes.
    /// </summary>
    public class GenericRepository<TEntity> where TEntity : class
    {
        protected readonly MireTecEntities context;
        protected readonly DbSet<TEntity> dbSet;

        public GenericRepository(MireTecEntities context)
        {
            this.context = context;
            dbSet = context.Set<TEntity>();
        }

        /// <summary>
        /// The table as a list in memory, without the rows already removed in this unit.
        /// </summary>
        protected List<TEntity> All()
        {
            return dbSet.ToList().Where(e => context.Entry(e).State != EntityState.Deleted).ToList();
        }

        protected TEntity Find(object id)
        {
            return dbSet.Find(id);
        }

        protected void Insert(TEntity entity)
        {
            dbSet.Add(entity);
        }

        /// <summary>
        /// Also takes an entity bound from a form: it is attached and all its columns written.
        /// </summary>
        protected void Update(TEntity entity)
        {
            if (context.Entry(entity).State == EntityState.Detached)
            {
                dbSet.Attach(entity);
            }
            context.Entry(entity).State = EntityState.Modified;
        }

        protected void Delete(object id)
        {
            var entity = dbSet.Find(id);
            if (entity != null)
            {
                dbSet.Remove(entity);
            }
        }

        protected void Delete(IEnumerable<TEntity> entities)
        {
            dbSet.RemoveRange(entities.ToList());
        }

        public void Save()
        {
            context.SaveChanges();
        }
    }
}
