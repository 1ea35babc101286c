/*
 * A category row; its Products are the products whose IdCategory holds this Id, as MireTecEntities
 * maps them.
 */
using System;
using System.Collections.Generic;

namespace MireTec.DAL
{
    public partial class Category
    {
        public Category()
        {
            // Never null, so code can add to or count the Products of a category that is not yet
            // saved.
            Products = new HashSet<Product>();
        }

        public int Id { get; set; }
        public string Name { get; set; }
        public int? IdParent { get; set; }
        public int? Type { get; set; }
        public int? Sort { get; set; }
        public bool? Active { get; set; }
        public DateTime? DateCreate { get; set; }
        public DateTime? DateUpdate { get; set; }

        public virtual ICollection<Product> Products { get; set; }
    }
}
