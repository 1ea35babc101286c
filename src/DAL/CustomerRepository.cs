/*
 * Customer access; GetCustomers loads every customer, so lookups by email or IdCustomer run in
 * memory, as CustomerController.Active does.
 */
using System.Collections.Generic;

namespace MireTec.DAL
{
    public class CustomerRepository : GenericRepository<Customer>
    {
        public CustomerRepository(MireTecEntities context)
            : base(context)
        {
        }

        public IEnumerable<Customer> GetCustomers()
        {
            return All();
        }

        public Customer GetCustomerByID(int id)
        {
            return Find(id);
        }

        public void InsertCustomer(Customer customer)
        {
            Insert(customer);
        }

        /// <summary>
        /// Writes every column of the customer, so one bound from a form must carry every field.
        /// </summary>
        public void UpdateCustomer(Customer customer)
        {
            Update(customer);
        }

        public void DeleteCustomer(int id)
        {
            Delete(id);
        }
    }
}
