using System;

namespace MireTec.DAL
{
    public partial class SliderPartner
    {
        public int Id { get; set; }
        public string Title { get; set; }
        public string Link { get; set; }
        public string Caption { get; set; }
        public string Image { get; set; }
        public int? Position { get; set; }
        public int? Type { get; set; }
        public DateTime? DatePost { get; set; }
        public DateTime? DateExpire { get; set; }
        public bool? Active { get; set; }
        public DateTime? DateCreate { get; set; }
        public int? CreateBy { get; set; }
        public DateTime? DateUpdate { get; set; }
        public int? UpdateBy { get; set; }
    }
}
