/*
 * CRUD for product types; changes are staged in the shared context and written by Save.
 */
using System.Collections.Generic;

namespace MireTec.DAL
{
    public class ProductTypeRepository : GenericRepository<ProductType>
    {
        public ProductTypeRepository(MireTecEntities context)
            : base(context)
        {
        }

        public IEnumerable<ProductType> GetProductTypes()
        {
            return All();
        }

        public ProductType GetProductTypeById(int id)
        {
            return Find(id);
        }

        public void InsertProductType(ProductType type)
        {
            Insert(type);
        }

        public void UpdateProductType(ProductType type)
        {
            Update(type);
        }

        /// <summary>
        /// Does nothing for an unknown id; the optional link means EF does not cascade the delete
        /// to products.
        /// </summary>
        public void DeleteProductType(int id)
        {
            Delete(id);
        }
    }
}
