-- Schema and first data of the MireTec database (SQLite). The start script creates
-- App_Data/MireTec.db from this file when the database is missing.
PRAGMA foreign_keys = ON;

CREATE TABLE Category (
    Id INTEGER PRIMARY KEY AUTOINCREMENT,
    Name TEXT, IdParent INTEGER, Type INTEGER, Sort INTEGER, Active BIT,
    DateCreate DATETIME, DateUpdate DATETIME);

CREATE TABLE ProductType (
    Id INTEGER PRIMARY KEY AUTOINCREMENT,
    Name TEXT, Active BIT, DateCreate DATETIME, DateUpdate DATETIME);

CREATE TABLE Customer (
    Id INTEGER PRIMARY KEY AUTOINCREMENT,
    IdCustomer TEXT, Name TEXT, Email TEXT, Password TEXT, Provider TEXT, ProviderUserId TEXT,
    Active BIT, DateJoin DATETIME);

CREATE TABLE Product (
    Id INTEGER PRIMARY KEY AUTOINCREMENT,
    SerialNumber TEXT, Name TEXT, DomainName TEXT, IdCategory INTEGER, IdCustomer INTEGER,
    Type INTEGER, Price REAL, Summary TEXT, Description TEXT, Quantity INTEGER,
    QuantitySaled INTEGER, Viewer INTEGER, UserId INTEGER, Active BIT, IsHot BIT, IsSale BIT,
    IsNew BIT, IsVip BIT, TopType BIT, IsView BIT, IsDeleted BIT NOT NULL DEFAULT 0, Sort INTEGER,
    BackLink INTEGER, BounceRate INTEGER, GooglePageRank INTEGER, AlexaPageRank INTEGER,
    TopTypeReDay DATETIME, TopTypeExDay DATETIME, VipReDay DATETIME, VipExDay DATETIME,
    HotReDay DATETIME, HotExDay DATETIME,
    DateCreate DATETIME, CreateBy INTEGER, DateUpdate DATETIME, UpdateBy INTEGER);

CREATE TABLE ProductImage (
    Id INTEGER PRIMARY KEY AUTOINCREMENT,
    IdProduct INTEGER, Image TEXT, Active BIT, Avatar BIT, DateCreate DATETIME, DateUpdate DATETIME);

CREATE TABLE Role (
    RoleId INTEGER PRIMARY KEY AUTOINCREMENT,
    Name TEXT, Description TEXT, DateCreate DATETIME, DateUpdate DATETIME, UpdateBy INTEGER);

CREATE TABLE User (
    Id INTEGER PRIMARY KEY AUTOINCREMENT,
    Username TEXT, Password TEXT, FirstName TEXT, LastName TEXT, Email TEXT, Address TEXT,
    PhoneNo TEXT, Company TEXT, RoleId INTEGER, IsActive BIT, LanguageAbbreviation TEXT,
    UserState INTEGER, OnlineAt DATETIME, LastOnlineAt DATETIME,
    DateCreate DATETIME, CreateBy INTEGER, DateUpdate DATETIME, UpdateBy INTEGER);

CREATE TABLE Menu (
    MenuId INTEGER PRIMARY KEY AUTOINCREMENT,
    Name TEXT, Title TEXT, Url TEXT, Icon TEXT, ParentId INTEGER, MenuType INTEGER,
    ShowOrder INTEGER, IsMenu BIT, IsActive BIT, RequiredMenu INTEGER);

CREATE TABLE RoleMenu (
    Id INTEGER PRIMARY KEY AUTOINCREMENT,
    RoleId INTEGER, MenuId INTEGER);

CREATE TABLE Config (
    Id TEXT PRIMARY KEY,
    Value TEXT);

CREATE TABLE Module (
    Id INTEGER PRIMARY KEY,
    Name TEXT, Value TEXT, DateCreate DATETIME, DateUpdate DATETIME);

CREATE TABLE NewsCategory (
    Id INTEGER PRIMARY KEY AUTOINCREMENT,
    Name TEXT, IdParent INTEGER, Sort INTEGER, Active BIT, DateCreate DATETIME, DateUpdate DATETIME);

CREATE TABLE News (
    Id INTEGER PRIMARY KEY AUTOINCREMENT,
    IdCategory INTEGER, Name TEXT, Summary TEXT, Description TEXT, Image TEXT, AttachedFile TEXT,
    Active BIT, IsHot BIT, DateCreate DATETIME, DateUpdate DATETIME);

CREATE TABLE ImageConfig (
    Id INTEGER PRIMARY KEY AUTOINCREMENT,
    Module TEXT, Key TEXT, Width INTEGER, Height INTEGER, IsRatio BIT);

CREATE TABLE SliderPartner (
    Id INTEGER PRIMARY KEY AUTOINCREMENT,
    Title TEXT, Link TEXT, Caption TEXT, Image TEXT, Position INTEGER, Type INTEGER,
    DatePost DATETIME, DateExpire DATETIME, Active BIT,
    DateCreate DATETIME, CreateBy INTEGER, DateUpdate DATETIME, UpdateBy INTEGER);

CREATE TABLE Visitor (
    Id INTEGER PRIMARY KEY AUTOINCREMENT,
    Time DATETIME);

CREATE TABLE DomainWarehouse (
    Id INTEGER PRIMARY KEY AUTOINCREMENT,
    DomainName TEXT, Name TEXT, Type INTEGER, RegisterDate DATETIME, ExpiredDate DATETIME,
    Week INTEGER, Image TEXT, DateCreate DATETIME, CreateBy INTEGER, DateUpdate DATETIME, UpdateBy INTEGER);

CREATE TABLE ExtensionDomain (
    Id INTEGER PRIMARY KEY AUTOINCREMENT,
    Name TEXT, Popular BIT);

-- Site configuration; Server and Port point at the SMTP server that the start script runs.
INSERT INTO Config (Id, Value) VALUES
    ('Title', 'MireTec - Mua bán tên miền, website, giao diện'),
    ('EmailSite', 'lienhe@miretec.local'),
    ('PhoneSite', '0900 000 000'),
    ('SeoDescription', 'Chợ mua bán tên miền đẹp, trang web vàng, giao diện web và tin rao vặt'),
    ('Message', 'Chào mừng bạn đến với MireTec'),
    ('Logo', ''),
    ('Banner', ''),
    ('ColorMenu', '#1e6fb8'),
    ('EmailSend', 'noreply@miretec.local'),
    ('PasswordEmail', ''),
    ('Port', '2525'),
    ('Protocol', 'smtp'),
    ('Server', '127.0.0.1'),
    ('DomainCount', '0'),
    ('WebsiteCount', '0'),
    ('InterfaceCount', '0');

INSERT INTO Module (Id, Name, Value, DateCreate, DateUpdate) VALUES
    (2, 'Thông tin liên hệ', '<p>MireTec - Chợ tên miền và website</p>', '2026-01-01 00:00:00', '2026-01-01 00:00:00'),
    (3, 'Giới thiệu', '<p>Video giới thiệu MireTec</p>', '2026-01-01 00:00:00', '2026-01-01 00:00:00');

INSERT INTO ProductType (Id, Name, Active, DateCreate) VALUES
    (1, 'Tên miền', 1, '2026-01-01 00:00:00'),
    (2, 'Giao diện', 1, '2026-01-01 00:00:00'),
    (3, 'Website', 1, '2026-01-01 00:00:00'),
    (4, 'Rao vặt', 1, '2026-01-01 00:00:00');

INSERT INTO Category (Id, Name, Type, Sort, Active, DateCreate) VALUES
    (1, 'Thương mại điện tử', 1, 1, 1, '2026-01-01 00:00:00'),
    (2, 'Du lịch', 1, 2, 1, '2026-01-01 00:00:00'),
    (3, 'Bất động sản', 1, 3, 1, '2026-01-01 00:00:00');

-- Image sizes by module: "large" sizes the saved upload, the others its copies in a folder of
-- the same name.
INSERT INTO ImageConfig (Module, Key, Width, Height, IsRatio) VALUES
    ('product', 'large', 800, 600, 1), ('product', 'medium', 400, 300, 1), ('product', 'thumb', 150, 100, 1),
    ('logo', 'large', 300, 100, 1), ('logo', 'medium', 200, 70, 0), ('logo', 'thumb', 100, 35, 0),
    ('banner', 'large', 1000, 200, 1), ('banner', 'medium', 500, 100, 0), ('banner', 'thumb', 200, 40, 0),
    ('slider', 'large', 600, 300, 1), ('slider', 'medium', 300, 150, 0), ('slider', 'thumb', 120, 60, 0),
    ('news', 'large', 800, 600, 1), ('news', 'medium', 400, 300, 0), ('news', 'thumb', 150, 100, 0);

INSERT INTO ExtensionDomain (Name, Popular) VALUES
    ('com', 1), ('net', 1), ('vn', 1), ('com.vn', 1),
    ('org', 0), ('info', 0), ('biz', 0), ('net.vn', 0);

-- News categories: 1 news (its children feed the blog column), 2 questions, 3 blog.
INSERT INTO NewsCategory (Id, Name, IdParent, Sort, Active, DateCreate) VALUES
    (1, 'Tin tức', NULL, 1, 1, '2026-01-01 00:00:00'),
    (2, 'Hỏi đáp', NULL, 2, 1, '2026-01-01 00:00:00'),
    (3, 'Blog', NULL, 3, 1, '2026-01-01 00:00:00'),
    (4, 'Kinh nghiệm tên miền', 1, 1, 1, '2026-01-01 00:00:00');

-- Admin menus; a role's menus are the admin pages its users may open (prefix of the path).
-- 7, 10 and 13 are the domain, website and theme menus that carry the new-item counts. Hidden
-- menus (IsMenu 0) grant a whole controller whose pages have menus of their own.
INSERT INTO Menu (MenuId, Name, Title, Url, ParentId, ShowOrder, IsMenu, IsActive, RequiredMenu) VALUES
    (1, 'User', 'Người dùng', '/tenmien/quan-tri/User', NULL, 1, 1, 1, NULL),
    (2, 'Role', 'Phân quyền', '/tenmien/quan-tri/Role', NULL, 2, 1, 1, 1),
    (3, 'Config', 'Cấu hình', '/tenmien/quan-tri/Config', NULL, 3, 1, 1, NULL),
    (4, 'Module', 'Mô-đun', '/tenmien/quan-tri/Module', NULL, 4, 0, 1, NULL),
    (5, 'Customer', 'Khách hàng', '/tenmien/quan-tri/Customer', NULL, 5, 1, 1, NULL),
    (6, 'Category', 'Danh mục', '/tenmien/quan-tri/Category', NULL, 6, 1, 1, NULL),
    (7, 'Domain', 'Tên miền', '/tenmien/quan-tri/Domain', NULL, 7, 1, 1, 6),
    (8, 'ProductType', 'Loại sản phẩm', '/tenmien/quan-tri/ProductType', NULL, 8, 1, 1, NULL),
    (9, 'Product', 'Sản phẩm', '/tenmien/quan-tri/Product', NULL, 9, 1, 1, 8),
    (10, 'Website', 'Website', '/tenmien/quan-tri/Website', NULL, 10, 1, 1, 6),
    (11, 'NewsCategory', 'Danh mục tin', '/tenmien/quan-tri/NewsCategory', NULL, 11, 1, 1, NULL),
    (12, 'News', 'Tin tức', '/tenmien/quan-tri/News', NULL, 12, 1, 1, 11),
    (13, 'Interface', 'Giao diện', '/tenmien/quan-tri/Interface', NULL, 13, 1, 1, 6),
    (14, 'Ads', 'Rao vặt', '/tenmien/quan-tri/Ads', NULL, 14, 1, 1, 6),
    (15, 'SliderPartner', 'Quảng cáo', '/tenmien/quan-tri/SliderPartner', NULL, 15, 1, 1, NULL),
    (16, 'Visitor', 'Thống kê truy cập', '/tenmien/quan-tri/Visitor/Block', NULL, 16, 1, 1, NULL),
    (17, 'Control', 'Thông báo', '/tenmien/quan-tri/Control', NULL, 17, 0, 1, NULL),
    (18, 'LogoBanner', 'Logo và banner', '/tenmien/quan-tri/Module/LogoBanner', NULL, 4, 1, 1, 4),
    (19, 'Footer', 'Chân trang', '/tenmien/quan-tri/Module/Footer', NULL, 4, 1, 1, 4),
    (20, 'Video', 'Video', '/tenmien/quan-tri/Module/Video', NULL, 4, 1, 1, 4),
    (21, 'DomainOther', 'Kho tên miền', '/tenmien/quan-tri/Domain/Other', NULL, 7, 1, 1, 7),
    (22, 'WebsitePageRank', 'Xếp hạng website', '/tenmien/quan-tri/Website/PageRank', NULL, 10, 1, 1, 10);

INSERT INTO Role (RoleId, Name, Description, DateCreate) VALUES
    (1, 'Quản trị', 'Toàn quyền', '2026-01-01 00:00:00');

INSERT INTO RoleMenu (RoleId, MenuId) SELECT 1, MenuId FROM Menu;

-- The administrator: admin / admin123 (the password is stored as Command.EncryptString gives it).
INSERT INTO User (Id, Username, Password, FirstName, LastName, Email, RoleId, IsActive,
        LanguageAbbreviation, UserState, DateCreate, CreateBy) VALUES
    (1, 'admin', 'X4z+ITZeGgJEeSlww8+6RQ==', 'Quản', 'Trị', 'admin@miretec.local', 1, 1, 'vi-VN', 0,
        '2026-01-01 00:00:00', 1);
