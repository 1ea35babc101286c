/*
 * Reads, edits and deletes resize rules; this repository offers no insert.
 */
using System.Collections.Generic;

namespace MireTec.DAL
{
    public class ImageConfigRepository : GenericRepository<ImageConfig>
    {
        public ImageConfigRepository(MireTecEntities context)
            : base(context)
        {
        }

        public IEnumerable<ImageConfig> GetImageConfigs()
        {
            return All();
        }

        public ImageConfig GetImageConfigByID(int id)
        {
            return Find(id);
        }

        public void UpdateImageConfig(ImageConfig imageConfig)
        {
            Update(imageConfig);
        }

        /// <summary>
        /// Deleting the "large" row of a module makes Command.SaveImage keep the upload at its own
        /// size in path.
        /// </summary>
        public void DeleteImageConfig(int id)
        {
            Delete(id);
        }
    }
}
