/*
 * Reads and rewrites site settings; nothing here inserts or deletes a setting.
 */
using System.Collections.Generic;

namespace MireTec.DAL
{
    public class ConfigRepository : GenericRepository<Config>
    {
        public ConfigRepository(MireTecEntities context)
            : base(context)
        {
        }

        public IEnumerable<Config> GetConfigs()
        {
            return All();
        }

        public void UpdateConfig(Config config)
        {
            Update(config);
        }

        /// <summary>
        /// Marks each given row modified so one Save writes them all; an empty list changes
        /// nothing.
        /// </summary>
        public void UpdateConfig(IEnumerable<Config> configs)
        {
            foreach (var config in configs)
            {
                Update(config);
            }
        }
    }
}
