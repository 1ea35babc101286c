using System.Web;
using Newtonsoft.Json;

namespace MireTec.Models
{
	/// <summary>
	/// Lower-case names match the JSON field names of the social-login profile, so Newtonsoft.Json
	/// maps them without attributes.
	/// </summary>
	public class FacebookUserModel
	{
		public string id { get; set; }
        public string email { get; set; }
        public string first_name { get; set; }
        public string last_name { get; set; }
        public string gender { get; set; }
        public string locale { get; set; }
        public string link { get; set; }
        public string username { get; set; }
        /// <summary>
        /// timezone is a double, so a fractional offset in the JSON, such as 5.5, fits.
        /// </summary>
        public double timezone { get; set; }
    }
}
