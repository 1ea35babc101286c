/*
 * Property bag with no logic that carries paging and filter values alongside product, news,
 * category and warehouse data for one request; unset reference and nullable members stay null and
 * plain ints stay zero.
 */
using MireTec.DAL;
using System.Collections.Generic;
using System.Web;


namespace MireTec.Models
{
    public class PageModel
    {
        public int? pageIndex { get; set; }
        public int totalPage { get; set; }
        public string firstChar { get; set; }
        public int? type { get; set; }
        public string keyword { get; set; }

        /// <summary>
        /// Products can be held as a lazy sequence here or as a materialized list below; the two
        /// are independent and nothing keeps them in sync.
        /// </summary>
        public IEnumerable<Product> productI { get; set; }

        public List<Product> products { get; set; }

        public Category category { get; set; }

        public List<News> News { get; set; }
        public IEnumerable<News> NewI { get; set; }
        public NewsCategory NewsCategoty { get; set; }

        public IEnumerable<DomainWarehouse> DomainWarehouseI { get; set; }

        public int domainwarehouseType { get; set; }
    }
}
