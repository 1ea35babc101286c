/*
 * Holds one domain's name, type, registration and expiry dates and audit fields, copied field by
 * field from a DomainWarehouse record.
 */
using System;
using MireTec.DAL;

namespace MireTec.Models
{
    public class OtherDomain
    {
        public int Id { get; set; }
        public string DomainName { get; set; }
        public int? Type { get; set; }
        public DateTime? RegisterDate { get; set; }
        public DateTime? ExpiredDate { get; set; }
        public DateTime? DateCreate { get; set; }
        public int? CreateBy { get; set; }
        public DateTime? DateUpdate { get; set; }
        public int? UpdateBy { get; set; }

        public OtherDomain()
        {
        }

        /// <summary>
        /// Copies all nine fields one to one, nullable values included, so a null expiry or creator
        /// stays null. A null domain argument throws NullReferenceException on the first access.
        /// </summary>
        public OtherDomain(DomainWarehouse domain)
        {
            Id = domain.Id;
            DomainName = domain.DomainName;
            Type = domain.Type;
            RegisterDate = domain.RegisterDate;
            ExpiredDate = domain.ExpiredDate;
            DateCreate = domain.DateCreate;
            CreateBy = domain.CreateBy;
            DateUpdate = domain.DateUpdate;
            UpdateBy = domain.UpdateBy;
        }
    }
}
