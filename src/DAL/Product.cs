/*
 * A product row, linked by IdCategory, IdCustomer and Type to Category, Customer and ProductType;
 * none of these has a navigation property here.
 */
using System;

namespace MireTec.DAL
{
    public partial class Product
    {
        public int Id { get; set; }
        public string SerialNumber { get; set; }
        public string Name { get; set; }
        public string DomainName { get; set; }
        public int? IdCategory { get; set; }
        /// <summary>
        /// References Customer.Id, the integer key, not Customer.IdCustomer.
        /// </summary>
        public int? IdCustomer { get; set; }
        /// <summary>
        /// Foreign key to ProductType.Id, per the mapping in MireTecEntities.
        /// </summary>
        public int? Type { get; set; }
        public double? Price { get; set; }
        public string Summary { get; set; }
        public string Description { get; set; }
        public int? Quantity { get; set; }
        public int? QuantitySaled { get; set; }
        public int? Viewer { get; set; }
        /// <summary>
        /// UserId, CreateBy and UpdateBy have no relation mapped in MireTecEntities, so EF treats
        /// them as plain numbers.
        /// </summary>
        public int? UserId { get; set; }
        public bool? Active { get; set; }
        public bool? IsHot { get; set; }
        public bool? IsSale { get; set; }
        public bool? IsNew { get; set; }
        public bool? IsVip { get; set; }
        public bool? TopType { get; set; }
        public bool? IsView { get; set; }
        /// <summary>
        /// Soft-delete flag, and unlike the other flags not nullable: ProductRepository.GetProducts
        /// skips rows set to true, while GetProductByID still finds them.
        /// </summary>
        public bool IsDeleted { get; set; }
        public int? Sort { get; set; }
        public int? BackLink { get; set; }
        public int? BounceRate { get; set; }
        public int? GooglePageRank { get; set; }
        public int? AlexaPageRank { get; set; }
        public DateTime? TopTypeReDay { get; set; }
        public DateTime? TopTypeExDay { get; set; }
        public DateTime? VipReDay { get; set; }
        public DateTime? VipExDay { get; set; }
        public DateTime? HotReDay { get; set; }
        public DateTime? HotExDay { get; set; }
        public DateTime? DateCreate { get; set; }
        public int? CreateBy { get; set; }
        public DateTime? DateUpdate { get; set; }
        public int? UpdateBy { get; set; }
    }
}
