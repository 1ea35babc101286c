/*
 * A news article; NewsCategory is its category through IdCategory, and a null IdCategory leaves it
 * without one.
 */
using System;

namespace MireTec.DAL
{
    public partial class News
    {
        public int Id { get; set; }
        public int? IdCategory { get; set; }
        public string Name { get; set; }
        public string Summary { get; set; }
        public string Description { get; set; }
        public string Image { get; set; }
        public string AttachedFile { get; set; }
        public bool? Active { get; set; }
        public bool? IsHot { get; set; }
        public DateTime? DateCreate { get; set; }
        public DateTime? DateUpdate { get; set; }

        /// <summary>
        /// Virtual so EF can load the category lazily when proxies are enabled.
        /// </summary>
        public virtual NewsCategory NewsCategory { get; set; }
    }
}
