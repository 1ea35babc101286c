/*
 * Holds one product's text, prices and meta data for a single language, identified by the product
 * id and language id pair, with its own deletion flag.
 */
using System.Web;

namespace MireTec.Models
{
    public class ProductLangModel
    {
        public int IdProduct { get; set; }
        public int IdLang { get; set; }
        public string Name { get; set; }
        public string Alias { get; set; }
        public string Summary { get; set; }
        public string Description { get; set; }
        public double Price { get; set; }
        public double VirtualPrice { get; set; }
        public string MetaKeyword { get; set; }
        public string MetaDescription { get; set; }
        public bool IsDeleted { get; set; }
    }
}
