/*
 * Base for controllers: each instance creates its own UnitOfWork and reports async support as
 * disabled.
 */
using MireTec.DAL;
using System.Web;
using System.Web.Mvc;

namespace MireTec.Controllers
{
    public class BaseController : Controller
    {
        public UnitOfWork unitOfWork = new UnitOfWork();

        protected override void ExecuteCore()
        {
            base.ExecuteCore();
        }

        /// <summary>
        /// Empty override, so nothing runs before actions here.
        /// </summary>
        protected override void OnActionExecuting(ActionExecutingContext filterContext)
        {
        }

        protected override bool DisableAsyncSupport
        {
            get { return true; }
        }
    }
}
