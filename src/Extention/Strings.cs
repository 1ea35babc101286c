using System.Text;
using System.Text.RegularExpressions;
using MireTec.Common;

namespace MireTec.Extention
{
    public static class Strings
    {
        /// <summary>
        /// The URL slug of a name: no accents, lower case, words joined by hyphens, at most
        /// maxLength characters; e.g. "Tên miền đẹp" gives "ten-mien-dep".
        /// </summary>
        public static string toFriendly(string text, int maxLength)
        {
            var slug = Command.toFriendlyForsearch(text).ToLowerInvariant();
            slug = Regex.Replace(slug, "[^a-z0-9]+", "-").Trim('-');
            if (slug.Length > maxLength)
            {
                slug = slug.Substring(0, maxLength).TrimEnd('-');
            }
            return slug;
        }
    }
}
