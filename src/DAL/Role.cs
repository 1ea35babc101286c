using System;
using System.Collections.Generic;

namespace MireTec.DAL
{
    public partial class Role
    {
        public Role()
        {
            Users = new HashSet<User>();
        }

        public int RoleId { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public DateTime? DateCreate { get; set; }
        public DateTime? DateUpdate { get; set; }
        public int? UpdateBy { get; set; }

        public virtual ICollection<User> Users { get; set; }
    }
}
