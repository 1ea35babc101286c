/*
 * EF6 context with one DbSet per table; OnModelCreating sets the table names and the optional
 * links between products, users, news and their parents. The static setup runs once, before the
 * first instance is made, and covers every instance.
 */
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity;
using System.Data.Entity.Infrastructure.Interception;
using System.Data.Entity.ModelConfiguration.Conventions;

namespace MireTec.DAL
{
    /// <summary>
    /// The site's database (connection string "MireTecEntities"); the tables come from
    /// App_Data/MireTec.sql, so EF neither creates nor migrates them.
    /// </summary>
    public class MireTecEntities : DbContext
    {
        static MireTecEntities()
        {
            Database.SetInitializer<MireTecEntities>(null);
            // Interceptors are global to the AppDomain, so registering it in the static
            // constructor keeps each new instance from adding it again.
            DbInterception.Add(new SqliteLastRowsAffectedInterceptor());
        }

        /// <summary>
        /// The "name=" form makes EF take the connection string of that name from the config and
        /// throw if it is absent.
        /// </summary>
        public MireTecEntities()
            : base("name=MireTecEntities")
        {
        }

        public DbSet<Category> Categories { get; set; }
        public DbSet<Config> Configs { get; set; }
        public DbSet<Customer> Customers { get; set; }
        public DbSet<DomainWarehouse> DomainWarehouses { get; set; }
        public DbSet<ExtensionDomain> ExtensionDomains { get; set; }
        public DbSet<ImageConfig> ImageConfigs { get; set; }
        public DbSet<Menu> Menus { get; set; }
        public DbSet<Module> Modules { get; set; }
        public DbSet<News> News { get; set; }
        public DbSet<NewsCategory> NewsCategories { get; set; }
        public DbSet<Product> Products { get; set; }
        public DbSet<ProductImage> ProductImages { get; set; }
        public DbSet<ProductType> ProductTypes { get; set; }
        public DbSet<Role> Roles { get; set; }
        public DbSet<RoleMenu> RoleMenus { get; set; }
        public DbSet<SliderPartner> SliderPartners { get; set; }
        public DbSet<User> Users { get; set; }
        public DbSet<Visitor> Visitors { get; set; }

        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
            // Tables take the class name as it is, e.g. Category rather than Categories.
            modelBuilder.Conventions.Remove<PluralizingTableNameConvention>();
            // Module ids are not generated by the database, so InsertModule needs Id set by the
            // caller; two modules with one Id fail at Save.
            modelBuilder.Entity<Module>().Property(m => m.Id).HasDatabaseGeneratedOption(DatabaseGeneratedOption.None);
            // Product has no navigation back; the link is optional, so Product.IdCategory may be
            // null and EF's convention adds no cascade delete.
            modelBuilder.Entity<Category>().HasMany(c => c.Products).WithOptional().HasForeignKey(p => p.IdCategory);
            modelBuilder.Entity<Customer>().HasMany(c => c.Products).WithOptional().HasForeignKey(p => p.IdCustomer);
            modelBuilder.Entity<ProductType>().HasMany(t => t.Products).WithOptional().HasForeignKey(p => p.Type);
            modelBuilder.Entity<Role>().HasMany(r => r.Users).WithOptional(u => u.Role).HasForeignKey(u => u.RoleId);
            modelBuilder.Entity<NewsCategory>().HasMany(c => c.News).WithOptional(n => n.NewsCategory).HasForeignKey(n => n.IdCategory);
            // Self-reference: NewsCategory1 holds the categories whose IdParent is this Id.
            modelBuilder.Entity<NewsCategory>().HasMany(c => c.NewsCategory1).WithOptional().HasForeignKey(c => c.IdParent);
        }
    }
}
