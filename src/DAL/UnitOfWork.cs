namespace MireTec.DAL
{
    /// <summary>
    /// One database context for a request; its repositories share it.
    /// </summary>
    public class UnitOfWork
    {
        private readonly MireTecEntities context = new MireTecEntities();

        private CategoryRepository categoryRepository;
        public CategoryRepository CategoryRepository
        {
            get { return categoryRepository ?? (categoryRepository = new CategoryRepository(context)); }
        }

        private ProductRepository productRepository;
        public ProductRepository ProductRepository
        {
            get { return productRepository ?? (productRepository = new ProductRepository(context)); }
        }

        private ProductImageRepository productImageRepository;
        public ProductImageRepository ProductImageRepository
        {
            get { return productImageRepository ?? (productImageRepository = new ProductImageRepository(context)); }
        }

        private ProductTypeRepository productTypeRepository;
        public ProductTypeRepository ProductTypeRepository
        {
            get { return productTypeRepository ?? (productTypeRepository = new ProductTypeRepository(context)); }
        }

        private CustomerRepository customerRepository;
        public CustomerRepository CustomerRepository
        {
            get { return customerRepository ?? (customerRepository = new CustomerRepository(context)); }
        }

        private UserRepository userRepository;
        public UserRepository UserRepository
        {
            get { return userRepository ?? (userRepository = new UserRepository(context)); }
        }

        private RoleRepository roleRepository;
        public RoleRepository RoleRepository
        {
            get { return roleRepository ?? (roleRepository = new RoleRepository(context)); }
        }

        private RoleMenuRepository roleMenuRepository;
        public RoleMenuRepository RoleMenuRepository
        {
            get { return roleMenuRepository ?? (roleMenuRepository = new RoleMenuRepository(context)); }
        }

        private MenuRepository menuRepository;
        public MenuRepository MenuRepository
        {
            get { return menuRepository ?? (menuRepository = new MenuRepository(context)); }
        }

        private ConfigRepository configRepository;
        public ConfigRepository ConfigRepository
        {
            get { return configRepository ?? (configRepository = new ConfigRepository(context)); }
        }

        private ModuleRepository moduleRepository;
        public ModuleRepository ModuleRepository
        {
            get { return moduleRepository ?? (moduleRepository = new ModuleRepository(context)); }
        }

        private NewsRepository newsRepository;
        public NewsRepository NewsRepository
        {
            get { return newsRepository ?? (newsRepository = new NewsRepository(context)); }
        }

        private NewsCategoryRepository newsCategoryRepository;
        public NewsCategoryRepository NewsCategoryRepository
        {
            get { return newsCategoryRepository ?? (newsCategoryRepository = new NewsCategoryRepository(context)); }
        }

        private SliderPartnerRepository sliderPartnerRepository;
        public SliderPartnerRepository SliderPartnerRepository
        {
            get { return sliderPartnerRepository ?? (sliderPartnerRepository = new SliderPartnerRepository(context)); }
        }

        private VisitorRepository visitorRepository;
        public VisitorRepository VisitorRepository
        {
            get { return visitorRepository ?? (visitorRepository = new VisitorRepository(context)); }
        }

        private ImageConfigRepository imageConfigRepository;
        public ImageConfigRepository ImageConfigRepository
        {
            get { return imageConfigRepository ?? (imageConfigRepository = new ImageConfigRepository(context)); }
        }

        private DomainWarehouseRepository domainWarehouseRepository;
        public DomainWarehouseRepository DomainWarehouseRepository
        {
            get { return domainWarehouseRepository ?? (domainWarehouseRepository = new DomainWarehouseRepository(context)); }
        }

        private ExtensionDomainRepository extensionDomainRepository;
        public ExtensionDomainRepository ExtensionDomainRepository
        {
            get { return extensionDomainRepository ?? (extensionDomainRepository = new ExtensionDomainRepository(context)); }
        }
    }
}
