/*
 * Provides the admin pages for customers: a list with the newest joins first, a details view, and
 * two POST endpoints. One endpoint switches a customer's activation and the other deletes a
 * customer. Both return an AlertModel as JSON that the page uses to restyle a status button or
 * show a message. Data goes through the UnitOfWork's customer and product repositories, and Save
 * is called after each change.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using MireTec.DAL;
using MireTec.Models;

namespace MireTec.Areas.Admin.Controllers
{
    public class CustomerController : BaseController
    {
        private UnitOfWork unitOfWork;

        public CustomerController() : this(new UnitOfWork()) {}

        public CustomerController(UnitOfWork uow)
        {
            unitOfWork = uow;
        }

        public ActionResult Index()
        {
            // Customers are sorted by DateJoin newest first, with ties broken by Active
            // descending.
            var customers = unitOfWork.CustomerRepository.GetCustomers()
                .OrderByDescending(c => c.DateJoin).ThenByDescending(c => c.Active);
            return View(customers);
        }

        public ActionResult Details(int id)
        {
            // The repository result goes to the view as is, including when no customer has this
            // id.
            var customer = unitOfWork.CustomerRepository.GetCustomerByID(id);
            return View(customer);
        }

        [HttpPost]
        public ActionResult Active(int id)
        {
            
            var customer = unitOfWork.CustomerRepository.GetCustomerByID(id);
            if (customer == null)
            {
                return HttpNotFound();
            }
            AlertModel alert;
            // First activation applies to a customer with no DateJoin who is not yet active. It
            // sets Active and stamps DateJoin with the current time, and the alert carries that
            // date inside a span for the page to show.
            if (customer.DateJoin == null && customer.Active != true)
            {
                customer.Active = true;
                customer.DateJoin = DateTime.Now;
                unitOfWork.CustomerRepository.UpdateCustomer(customer);
                unitOfWork.CustomerRepository.Save();
                if ((bool)customer.Active)
                {
                    alert = new AlertModel()
                    {
                        result = true,
                        alert =
                            "<span class='date-join-field'>" + customer.DateJoin.Value.ToShortDateString() + "</span>",
                        html = "status btn btn-circle btn-success"
                    };
                }
                else
                {
                    alert = new AlertModel()
                    {
                        result = false,
                        html = "status btn btn-circle btn-default"
                    };
                }
            }
            else
            {
                // Any other case toggles without touching DateJoin: null becomes true, true
                // becomes false, false becomes true.
                customer.Active = customer.Active == null ? true : !customer.Active;
                unitOfWork.CustomerRepository.UpdateCustomer(customer);
                unitOfWork.CustomerRepository.Save();
               
                // The result flag and button classes follow the new state: green for active,
                // default for inactive.
                if ((bool)customer.Active)
                {
                    alert = new AlertModel()
                    {
                        result = true,
                        html = "status btn btn-circle btn-success"
                    };
                }
                else
                {
                    alert = new AlertModel()
                    {
                        result = false,
                        html = "status btn btn-circle btn-default"
                    };
                }
                
            }
            // AllowGet only permits a JSON response to a GET; this action itself still accepts
            // POST only.
            return Json(alert, JsonRequestBehavior.AllowGet);
        }

        [HttpPost]
        public ActionResult Delete(int id)
        {
            var alert = new AlertModel();
            var customer = unitOfWork.CustomerRepository.GetCustomerByID(id);
            if (customer == null)
            {
                return HttpNotFound();
            }
            // Enumerating the customer's Products navigation decides whether to walk the product
            // repository for this customer's id before deleting.
            if (customer.Products.ToList().Count > 0)
            {
                var productsOfCustomer = unitOfWork.ProductRepository.GetProducts()
                    .Where(p => p.IdCustomer == id);
                foreach (var product in productsOfCustomer)
                {
                    unitOfWork.ProductRepository.GetProductByID(product.Id);
                    unitOfWork.ProductRepository.Save();
                }
            }
            // The customer is removed and saved after the product loop, and the reply always
            // carries result true.
            unitOfWork.CustomerRepository.DeleteCustomer(id);
            unitOfWork.CustomerRepository.Save();
            alert.result = true;
            // A fixed success message is shown to the admin.
            alert.alert = "Thành công";
            return Json(alert, JsonRequestBehavior.AllowGet);
        }

        
    }
}
