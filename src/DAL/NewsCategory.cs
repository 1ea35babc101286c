/*
 * A news category that owns its articles and its child categories, both linked by foreign key in
 * MireTecEntities.
 */
using System;
using System.Collections.Generic;

namespace MireTec.DAL
{
    public partial class NewsCategory
    {
        public NewsCategory()
        {
            News = new HashSet<News>();
            NewsCategory1 = new HashSet<NewsCategory>();
        }

        public int Id { get; set; }
        public string Name { get; set; }
        public int? IdParent { get; set; }
        public int? Sort { get; set; }
        public bool? Active { get; set; }
        public DateTime? DateCreate { get; set; }
        public DateTime? DateUpdate { get; set; }

        public virtual ICollection<News> News { get; set; }
        /// <summary>
        /// Children: the categories whose IdParent equals this Id, as mapped in MireTecEntities.
        /// </summary>
        public virtual ICollection<NewsCategory> NewsCategory1 { get; set; }
    }
}
