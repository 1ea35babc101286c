/*
 * A domain extension name, with Popular as a flag.
 */
using System;

namespace MireTec.DAL
{
    public partial class ExtensionDomain
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public bool? Popular { get; set; }
    }
}
