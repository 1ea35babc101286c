using System;

namespace MireTec.Models
{
    /// <summary>
    /// One visit (Id, Time) or, for the counter block, the figures of each period.
    /// </summary>
    public class VisitorModel
    {
        public int Id { get; set; }
        public DateTime Time { get; set; }
        public int Online { get; set; }
        public int Total { get; set; }
        public int Today { get; set; }
        public int Yesterday { get; set; }
        public int Thisweek { get; set; }
        public int Lastweek { get; set; }
        public int Thismonth { get; set; }
        public int Lastmonth { get; set; }
    }
}
