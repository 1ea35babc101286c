/*
 * Snapshot of a Product entity's identity, stock counts, flags and timestamps, filled once by the
 * constructor. After that it no longer tracks the entity.
 */
using System;
using System.Web;
using MireTec.DAL;

namespace MireTec.Models
{
    public class ProductModel
    {
        public int Id { get; set; }
        public string SerialNumber { get; set; }
        public int? IdCategory { get; set; }
        public int? Quantity { get; set; }
        public int? QuantitySaled { get; set; }
        public int? Viewer { get; set; }
        public int? UserId { get; set; }
        public bool? Active { get; set; }
        public bool? IsHot { get; set; }
        public bool? IsSale { get; set; }
        public bool? IsNew { get; set; }
        public DateTime? DateCreate { get; set; }
        public DateTime? DateUpdate { get; set; }
        public bool IsDeleted { get; set; }

        /// <summary>
        /// The product argument must not be null, since the first member access would throw.
        /// Nullable columns pass through unchanged, so a missing flag or date stays null rather
        /// than defaulting.
        /// </summary>
        public ProductModel(Product product)
        {
            this.Id = product.Id;
            this.SerialNumber = product.SerialNumber;
            this.IdCategory = product.IdCategory;
            this.Quantity = product.Quantity;
            this.QuantitySaled = product.QuantitySaled;
            this.Viewer = product.Viewer;
            this.UserId = product.UserId;
            this.Active = product.Active;
            this.IsHot = product.IsHot;
            this.IsSale = product.IsSale;
            this.IsNew = product.IsNew;
            this.DateCreate = product.DateCreate;
            this.DateUpdate = product.DateUpdate;
            this.IsDeleted = product.IsDeleted;
        }
    }
}
