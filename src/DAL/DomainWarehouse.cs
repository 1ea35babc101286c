/*
 * A stored domain record with its registration and expiry dates; no relation is mapped for it, so
 * CreateBy and UpdateBy are plain numbers here.
 */
using System;

namespace MireTec.DAL
{
    public partial class DomainWarehouse
    {
        public int Id { get; set; }
        public string DomainName { get; set; }
        public string Name { get; set; }
        public int? Type { get; set; }
        public DateTime? RegisterDate { get; set; }
        public DateTime? ExpiredDate { get; set; }
        public int? Week { get; set; }
        public string Image { get; set; }
        public DateTime? DateCreate { get; set; }
        public int? CreateBy { get; set; }
        public DateTime? DateUpdate { get; set; }
        public int? UpdateBy { get; set; }
    }
}
