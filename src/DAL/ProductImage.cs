/*
 * An image of a product, linked by IdProduct with no relation mapped in MireTecEntities.
 */
using System;

namespace MireTec.DAL
{
    public partial class ProductImage
    {
        public int Id { get; set; }
        public int? IdProduct { get; set; }
        public string Image { get; set; }
        public bool? Active { get; set; }
        public bool? Avatar { get; set; }
        public DateTime? DateCreate { get; set; }
        public DateTime? DateUpdate { get; set; }
    }
}
