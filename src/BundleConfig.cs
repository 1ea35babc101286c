/*
 * Declares the script and style bundles that views load by virtual path. In optimized builds each
 * bundle is served as one combined, minified file; otherwise its files are linked one by one.
 */
using System.Web;
using System.Web.Optimization;

namespace MireTec
{
    public class BundleConfig
    {
        // For more information on Bundling, visit http://go.microsoft.com/fwlink/?LinkID=254725
        public static void RegisterBundles(BundleCollection bundles)
        {
            // Holds only the cookie plugin, not jQuery itself, which has to be on the page before
            // this bundle.
            bundles.Add(new ScriptBundle("~/bundles/jquery").Include(
                        "~/Scripts/Core/jquery.cookie.js"));

            // {version} matches the version part of the file name, so an upgraded file is picked
            // up without editing this path.
            bundles.Add(new ScriptBundle("~/bundles/jqueryui").Include(
                        "~/Scripts/Core/jquery-ui-{version}.js"));

            // The trailing * takes every file whose name starts with these prefixes.
            bundles.Add(new ScriptBundle("~/bundles/jqueryval").Include(
                        "~/Scripts/Core/jquery.unobtrusive*",
                        "~/Scripts/Core/jquery.validate*"));

            // Use the development version of Modernizr to develop with and learn from. Then, when you're
            // ready for production, use the build tool at http://modernizr.com to pick only the tests you need.
            bundles.Add(new ScriptBundle("~/bundles/modernizr").Include(
                        "~/Scripts/Core/modernizr-*"));

            // Files load in the listed order: dataTables.bootstrap.js must follow
            // jquery.dataTables.js, which it extends, and admin.js runs after all the libraries
            // listed before it.
            bundles.Add(new ScriptBundle("~/bundles/admin").Include(
            "~/Areas/Admin/Scripts/seldavel-base.js",
            "~/Areas/Admin/Scripts/theme_edit.js",
             "~/Scripts/Core/bootstrap.js",
            "~/Areas/Admin/Scripts/themes/js/jquery.dataTables.js",
            "~/Areas/Admin/Scripts/themes/js/dataTables.bootstrap.js",

            "~/Scripts/ckeditor/ckeditor.js",

            "~/Areas/Admin/Scripts/themes/js/admin.js"));



            bundles.Add(new StyleBundle("~/Content/css").Include("~/Content/site.css"));

            // jquery.ui.theme.css is listed last, so its rules follow the widget styles in the
            // combined file.
            bundles.Add(new StyleBundle("~/Content/themes/base/css").Include(
                        "~/Content/themes/base/jquery.ui.core.css",
                        "~/Content/themes/base/jquery.ui.resizable.css",
                        "~/Content/themes/base/jquery.ui.selectable.css",
                        "~/Content/themes/base/jquery.ui.accordion.css",
                        "~/Content/themes/base/jquery.ui.autocomplete.css",
                        "~/Content/themes/base/jquery.ui.button.css",
                        "~/Content/themes/base/jquery.ui.dialog.css",
                        "~/Content/themes/base/jquery.ui.slider.css",
                        "~/Content/themes/base/jquery.ui.tabs.css",
                        "~/Content/themes/base/jquery.ui.datepicker.css",
                        "~/Content/themes/base/jquery.ui.progressbar.css",
                        "~/Content/themes/base/jquery.ui.theme.css"));
        }
    }
}
