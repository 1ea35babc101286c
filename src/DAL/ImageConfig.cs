/*
 * A resize rule that Command.SaveImage applies to uploads of Module, saving into folder Key.
 */
using System;

namespace MireTec.DAL
{
    public partial class ImageConfig
    {
        public int Id { get; set; }
        public string Module { get; set; }
        public string Key { get; set; }
        public int? Width { get; set; }
        public int? Height { get; set; }
        public bool? IsRatio { get; set; }
    }
}
