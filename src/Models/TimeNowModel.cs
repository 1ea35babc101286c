/*
 * Holds today's date with day text and integer week and month boundaries; nothing here computes or
 * checks them.
 */
using System;
using System.Web;

namespace MireTec.Models
{
    public class TimeNowModel
    {
        public string DayOfWeek { get; set; }
        public string Day { get; set; }
        public DateTime Today { get; set; }
        public int  FirstDaythisWeek { get; set; }
        public int LastDaythisWeek { get; set; }
        public int FirstDaythisMonth { get; set; }
        public int LastDaythisMonth { get; set; }
    }
  
}
