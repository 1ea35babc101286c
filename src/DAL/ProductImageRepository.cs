/*
 * Product image access; images are looked up by product in memory after loading the whole table.
 */
using System.Collections.Generic;
using System.Linq;

namespace MireTec.DAL
{
    public class ProductImageRepository : GenericRepository<ProductImage>
    {
        public ProductImageRepository(MireTecEntities context)
            : base(context)
        {
        }

        public IEnumerable<ProductImage> GetProductImagesByProductId(int productId)
        {
            // Empty list when the product has no images; rows already removed in this unit are
            // left out.
            return All().Where(i => i.IdProduct == productId).ToList();
        }

        public ProductImage GetProductImageByID(int id)
        {
            return Find(id);
        }

        public void InsertProductImage(ProductImage image)
        {
            Insert(image);
        }

        public void UpdateProductImage(ProductImage image)
        {
            Update(image);
        }

        public void DeleteProductImage(int id)
        {
            Delete(id);
        }

        /// <summary>
        /// Marks every given image deleted; the rows leave the database at Save, and image files on
        /// disk are not touched here.
        /// </summary>
        public void DeleteProductImage(IEnumerable<ProductImage> images)
        {
            Delete(images);
        }
    }
}
