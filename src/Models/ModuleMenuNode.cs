/*
 * Represents one menu entry, linked to its parent entry through ParentId, with extra fields for
 * display state and rendered HTML.
 */
using System;
using System.Web;
using MireTec.DAL;

namespace MireTec.Models
{
    public class ModuleMenuNode
    {
        public int MenuId { get; set; }
        public string Name { get; set; }
        public string Title { get; set; }
        public string Url { get; set; }
        public string Icon { get; set; }
        public int? ParentId { get; set; }
        public int? MenuType { get; set; }
        public int ShowOrder { get; set; }
        public bool Enabled { get; set; }
        public string InnerHtml { get; set; }
        public DateTime DateCreate { get; set; }
        public int CreateBy { get; set; }
        public DateTime DateUpdate { get; set; }
        public int UpdateBy { get; set; }

        public ModuleMenuNode()
        {
        }

        /// <summary>
        /// Copies the identity, link and hierarchy fields from a Menu. ShowOrder and the audit
        /// dates and user ids keep their defaults, Enabled starts false and InnerHtml starts empty,
        /// so callers set these afterwards.
        /// </summary>
        public ModuleMenuNode(Menu m)
        {
            MenuId = m.MenuId;
            Name = m.Name;
            Title = m.Title;
            Url = m.Url;
            Icon = m.Icon;
            ParentId = m.ParentId;
            MenuType = m.MenuType;
            Enabled = false;
            InnerHtml = string.Empty;
        }
    }
}
