/*
 * Carries an operation's success flag, an alert message and an HTML fragment.
 */
using System.Web;

namespace MireTec.Models
{
    public class AlertModel
    {
        public bool result { get; set; }
        public string alert { get; set; }
        public string html { get; set; }
    }
}
