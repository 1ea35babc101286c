/*
 * A menu entry with ParentId, ShowOrder and display flags; MireTecEntities maps no relation on
 * ParentId, so children are found by querying ParentId.
 */
using System;

namespace MireTec.DAL
{
    public partial class Menu
    {
        public int MenuId { get; set; }
        public string Name { get; set; }
        public string Title { get; set; }
        public string Url { get; set; }
        public string Icon { get; set; }
        public int? ParentId { get; set; }
        public int? MenuType { get; set; }
        public int? ShowOrder { get; set; }
        public bool? IsMenu { get; set; }
        public bool? IsActive { get; set; }
        public int? RequiredMenu { get; set; }
    }
}
