/*
 * Product access with soft delete: list reads hide IsDeleted rows, while GetProductByID and
 * DeleteProduct work on any row.
 */
using System.Collections.Generic;
using System.Linq;

namespace MireTec.DAL
{
    public class ProductRepository : GenericRepository<Product>
    {
        public ProductRepository(MireTecEntities context)
            : base(context)
        {
        }

        /// <summary>
        /// The products not soft-deleted.
        /// </summary>
        public IEnumerable<Product> GetProducts()
        {
            return All().Where(p => !p.IsDeleted).ToList();
        }

        public IEnumerable<Product> GetProducts(int cateId)
        {
            // Keeps only exact IdCategory matches from the list without soft-deleted rows; a null
            // IdCategory never matches.
            return GetProducts().Where(p => p.IdCategory == cateId).ToList();
        }

        public Product GetProductByID(int id)
        {
            return Find(id);
        }

        public void InsertProduct(Product product)
        {
            Insert(product);
        }

        public void UpdateProduct(Product product)
        {
            Update(product);
        }

        public void DeleteProduct(int id)
        {
            // Removes the row itself instead of setting IsDeleted; an unknown id does nothing.
            Delete(id);
        }
    }
}
