/*
 * Module access by id only; nothing here lists all modules or deletes one.
 */
using System.Collections.Generic;

namespace MireTec.DAL
{
    public class ModuleRepository : GenericRepository<Module>
    {
        public ModuleRepository(MireTecEntities context)
            : base(context)
        {
        }

        public Module GetModuleByID(int id)
        {
            return Find(id);
        }

        /// <summary>
        /// Id must already be set, as MireTecEntities turns off generated keys for Module.
        /// </summary>
        public void InsertModule(Module module)
        {
            Insert(module);
        }

        public void UpdateModule(Module module)
        {
            Update(module);
        }
    }
}
