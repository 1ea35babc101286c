using System;

namespace MireTec.DAL
{
    public partial class Visitor
    {
        public int Id { get; set; }
        public DateTime? Time { get; set; }
    }
}
