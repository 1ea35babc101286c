/*
 * Plain data classes: DomainModel carries one domain record's name, price, dates, audit fields and
 * flags, and JsonModel carries an integer result with a message string.
 */
using System;
using System.Web;

namespace MireTec.Areas.Admin.Models
{
    public class DomainModel
    {
        public string Name { get; set; }
        public string DomainName { get; set; }
        public bool CheckCategory { get; set; }
        public int CategoryType { get; set; }
        public double Price { get; set; }
        /// <summary>
        /// Nullable, so a record may lack a registration or expiry date, unlike the non-nullable
        /// DateCreate and DateUpdate.
        /// </summary>
        public DateTime? RegisterDate { get; set; }
        public DateTime? ExpiredDate { get; set; }
        public int Week { get; set; }
        public bool TopType { get; set; }
        public bool IsVip { get; set; }
        public bool IsHot { get; set; }
        public bool IsActive { get; set; }
        public string Description { get; set; }
        public string Summary { get; set; }
        public DateTime DateCreate { get; set; }
        public int CreateBy { get; set; }
        public DateTime DateUpdate { get; set; }
        public int UpdateBy { get; set; }
        public string Image { get; set; }
    }
    public class JsonModel
    {
        public int result { get; set; }
        public string message { get; set; }
    }
}
