using System;

namespace MireTec.DAL
{
    public partial class User
    {
        public int Id { get; set; }
        public string Username { get; set; }
        public string Password { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Email { get; set; }
        public string Address { get; set; }
        public string PhoneNo { get; set; }
        public string Company { get; set; }
        public int? RoleId { get; set; }
        public bool? IsActive { get; set; }
        public string LanguageAbbreviation { get; set; }
        public int? UserState { get; set; }
        public DateTime? OnlineAt { get; set; }
        public DateTime? LastOnlineAt { get; set; }
        public DateTime? DateCreate { get; set; }
        public int? CreateBy { get; set; }
        public DateTime? DateUpdate { get; set; }
        public int? UpdateBy { get; set; }

        public virtual Role Role { get; set; }
    }
}
