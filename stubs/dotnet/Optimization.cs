// Stand-in for System.Web.Optimization (Microsoft.AspNet.Web.Optimization), which no registry
// serves here. It keeps the members that BundleConfig, BundleMobileConfig and the layouts call:
// bundles are collected at start, and Scripts.Render / Styles.Render write one tag for each file
// on disk that the bundle's patterns match ({version} and * as in the original), in the order the
// patterns were given. Files are not joined or minified.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;
using System.Web.Hosting;

namespace System.Web.Optimization
{
    public class Bundle
    {
        private readonly List<string> patterns = new List<string>();

        public Bundle(string virtualPath)
        {
            Path = virtualPath;
        }

        public string Path { get; private set; }

        public Bundle Include(params string[] virtualPaths)
        {
            patterns.AddRange(virtualPaths);
            return this;
        }

        /// <summary>
        /// The application-relative paths of the files that the patterns match.
        /// </summary>
        public IEnumerable<string> Files()
        {
            foreach (var pattern in patterns)
            {
                int slash = pattern.LastIndexOf('/');
                string folder = pattern.Substring(0, slash + 1);
                string physical = HostingEnvironment.MapPath(folder);
                if (physical == null || !Directory.Exists(physical))
                {
                    continue;
                }
                var regex = new Regex("^" + Regex.Escape(pattern.Substring(slash + 1))
                    .Replace(Regex.Escape("{version}"), @"\d+(\.\d+)*(-[a-z0-9]+)?")
                    .Replace(@"\*", ".*") + "$", RegexOptions.IgnoreCase);
                foreach (var file in Directory.GetFiles(physical).Select(f => System.IO.Path.GetFileName(f)).OrderBy(f => f))
                {
                    if (regex.IsMatch(file))
                    {
                        yield return folder + file;
                    }
                }
            }
        }
    }

    public class ScriptBundle : Bundle
    {
        public ScriptBundle(string virtualPath) : base(virtualPath) { }
    }

    public class StyleBundle : Bundle
    {
        public StyleBundle(string virtualPath) : base(virtualPath) { }
    }

    public class BundleCollection : List<Bundle>
    {
        public Bundle GetBundleFor(string virtualPath)
        {
            return this.FirstOrDefault(b => string.Equals(b.Path, virtualPath, StringComparison.OrdinalIgnoreCase));
        }
    }

    public static class BundleTable
    {
        private static readonly BundleCollection bundles = new BundleCollection();

        public static BundleCollection Bundles
        {
            get { return bundles; }
        }
    }

    internal static class TagWriter
    {
        /// <summary>
        /// A path that names no bundle is written as it is.
        /// </summary>
        public static IHtmlString Render(string format, string[] paths)
        {
            var html = new StringBuilder();
            foreach (var path in paths)
            {
                var bundle = BundleTable.Bundles.GetBundleFor(path);
                var files = bundle == null ? new[] { path } : bundle.Files();
                foreach (var file in files)
                {
                    html.AppendFormat(format, HttpUtility.HtmlAttributeEncode(VirtualPathUtility.ToAbsolute(file)));
                    html.Append("\n");
                }
            }
            return new HtmlString(html.ToString());
        }
    }

    public static class Scripts
    {
        public static IHtmlString Render(params string[] paths)
        {
            return TagWriter.Render("<script src=\"{0}\"></script>", paths);
        }
    }

    public static class Styles
    {
        public static IHtmlString Render(params string[] paths)
        {
            return TagWriter.Render("<link href=\"{0}\" rel=\"stylesheet\"/>", paths);
        }
    }
}
