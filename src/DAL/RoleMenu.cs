using System;

namespace MireTec.DAL
{
    public partial class RoleMenu
    {
        public int Id { get; set; }
        public int? RoleId { get; set; }
        public int? MenuId { get; set; }
    }
}
