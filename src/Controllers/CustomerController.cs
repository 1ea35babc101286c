namespace MireTec.Controllers
{
    using System;
    using System.Linq;
    using System.Web.Mvc;
    using MireTec.DAL;

    /// <summary>
    /// The public side of the customers: the activation link of the mail that
    /// DomainController sends to a new customer.
    /// </summary>
    public class CustomerController : BaseController
    {
        /// <summary>
        /// Activates the never-activated customer whose IdCustomer is code, as the admin does:
        /// Active and the join date. A locked or already active account is left as it is.
        /// </summary>
        public ActionResult Active(string code)
        {
            var customer = unitOfWork.CustomerRepository.GetCustomers().SingleOrDefault(c => code != null && c.IdCustomer == code);
            if (customer != null && customer.DateJoin == null && customer.Active == false)
            {
                customer.Active = true;
                customer.DateJoin = DateTime.Now;
                unitOfWork.CustomerRepository.UpdateCustomer(customer);
                unitOfWork.CustomerRepository.Save();
                ViewBag.Message = "Tài khoản " + customer.Email + " đã được kích hoạt. Bạn có thể tiếp tục đăng tin.";
            }
            else
            {
                ViewBag.Message = "Mã kích hoạt không đúng hoặc tài khoản đã được kích hoạt.";
            }
            return View();
        }
    }
}
