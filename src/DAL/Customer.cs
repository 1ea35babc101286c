/*
 * A customer account; its Products are the products whose IdCustomer holds this row's integer Id,
 * not the string IdCustomer that CustomerController.Active matches.
 */
using System;
using System.Collections.Generic;

namespace MireTec.DAL
{
    public partial class Customer
    {
        public Customer()
        {
            Products = new HashSet<Product>();
        }

        public int Id { get; set; }
        public string IdCustomer { get; set; }
        public string Name { get; set; }
        public string Email { get; set; }
        public string Password { get; set; }
        public string Provider { get; set; }
        public string ProviderUserId { get; set; }
        /// <summary>
        /// CustomerController.Active treats Active false with a null DateJoin as never activated.
        /// </summary>
        public bool? Active { get; set; }
        public DateTime? DateJoin { get; set; }

        public virtual ICollection<Product> Products { get; set; }
    }
}
