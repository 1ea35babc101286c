/*
 * A named value row whose integer Id is set by the caller, not the database.
 */
using System;

namespace MireTec.DAL
{
    public partial class Module
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string Value { get; set; }
        public DateTime? DateCreate { get; set; }
        public DateTime? DateUpdate { get; set; }
    }
}
