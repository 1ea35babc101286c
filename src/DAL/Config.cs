/*
 * A setting row keyed by its string Id, such as "Port", which Command.SendEmail reads.
 */
using System;

namespace MireTec.DAL
{
    public partial class Config
    {
        public string Id { get; set; }
        public string Value { get; set; }
    }
}
