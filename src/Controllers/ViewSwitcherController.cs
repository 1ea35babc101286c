/*
 * Lets a visitor force the mobile or desktop view, clearing the override when the choice matches
 * the detected device, then redirects back.
 */
using System.Web.Mvc;
using System.Web.WebPages;

namespace MireTec.Controllers {
    public class ViewSwitcherController : Controller
    {
        public RedirectResult SwitchView(bool mobile, string returnUrl)
        {
            if (Request.Browser.IsMobileDevice == mobile)
            { BrowserHelpers.ClearOverriddenBrowser(this.HttpContext); }
            else
            { BrowserHelpers.SetOverriddenBrowser(this.HttpContext, mobile ? BrowserOverride.Mobile : BrowserOverride.Desktop); }
            // Empty or non-local return addresses fall back to the site root.
            if (!Url.IsLocalUrl(returnUrl))
            { returnUrl = "~/"; }
            return Redirect(returnUrl);
        }
    }
}
