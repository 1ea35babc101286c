/*
 * Pairs an integer value with its display text for one option.
 */
using System.Web;


namespace MireTec.Models
{
    public class SelectListModels
    {
        public int value { get; set; }
        public string text { get; set; }
    }
}
