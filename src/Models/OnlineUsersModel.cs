/*
 * Carries an online-user count as text plus a list of cache keys.
 */
using System.Collections.Generic;
using System.Web;

namespace MireTec.Models
{
    public class OnlineUsersModel
    {
        public string OnlineUsersCount { get; set; }
        public List<string> AllCacheKeys { get; set; }
    }
}
