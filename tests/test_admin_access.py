"""Admin area: login, rights, users, roles, customers, site settings, modules, slider partners and
visitor statistics, driven through the running site."""
import datetime
import html
import os
import re
import struct

from conftest import forged, mails, png, text, token, uid

ADMIN = "/tenmien/quan-tri"


def png_size(path):
    with open(path, "rb") as f:
        return struct.unpack(">II", f.read(24)[16:24])


def expected_size(image, row):
    """The size Command.SaveImage gives an image of size `image` for an ImageConfig row."""
    (w, h), (width, height, ratio) = image, row
    if ratio:
        scale = min(width / w, height / h)
        return max(1, round(w * scale)), max(1, round(h * scale))
    return width, height


def create_user(site, admin, role_id, password="matkhau1"):
    name = "u" + uid()
    tok = token(admin, site, ADMIN + "/User/Create")
    r = admin.post(site.url(ADMIN + "/User/Create"), data={
        "__RequestVerificationToken": tok, "Username": name, "Password": password, "FirstName": "Văn",
        "LastName": "Thử", "Email": name + "@example.com", "Address": "Hà Nội", "PhoneNo": "0901",
        "Company": "MireTec", "Role": str(role_id)})
    assert r.json() == {"result": True, "alert": "Cập nhật thông tin thành công", "html": None}
    return name, site.sql("SELECT Id FROM User WHERE Username = ?", (name,))[0][0]


def create_role(site, admin, menus):
    name = "Quyền " + uid()
    r = admin.post(site.url(ADMIN + "/Role/Create"), data={"Name": name})
    assert r.json() == ADMIN + "/Role"
    role_id = site.sql("SELECT RoleId FROM Role WHERE Name = ?", (name,))[0][0]
    if menus:
        r = admin.post(site.url(ADMIN + "/Role/AssignFunction"),
                       data={"roleid": role_id, "funcids": menus, "description": "Thử"})
        assert r.json() == ["success", ""]
    return name, role_id


def test_login_logout_and_forgotten_password(site, admin):
    r = site.post(ADMIN, data={"Username": "admin", "Password": "sai"})
    assert "Tên Đăng Nhập hoặc Mật Khẩu Không Đúng" in text(r.text)

    _, role_id = create_role(site, admin, "3_")
    name, user_id = create_user(site, admin, role_id)
    s = site.login(name, "matkhau1")
    r = s.get(site.url(ADMIN + "/Home"))
    assert r.url.endswith("/Home") and name in text(r.text)
    assert s.cookies.get("MireTec_culture") == "vi-VN"
    assert site.sql("SELECT UserState FROM User WHERE Id = ?", (user_id,)) == [(1,)]
    r = s.get(site.url(ADMIN + "/Login/Logout"))
    assert 'name="Password"' in r.text
    assert site.sql("SELECT UserState FROM User WHERE Id = ?", (user_id,)) == [(0,)]

    r = site.post(ADMIN + "/Login/ForgotPass", data={"email": "khong-co-" + uid() + "@example.com"})
    assert "Email bạn vừa nhập không có trong hệ thống." in text(r.text)

    old = site.sql("SELECT Password FROM User WHERE Id = ?", (user_id,))[0][0]
    assert 'name="email"' in site.get(ADMIN + "/Login/ForgotPass").text
    site.post(ADMIN + "/Login/ForgotPass", data={"email": name + "@example.com"})
    sent = [body for to, body in mails(site) if "Tài khoản: %s<" % name in body]
    assert len(sent) == 1
    new_password = re.search(r"Mật khẩu mới: (\w+)<", sent[0]).group(1)
    assert site.sql("SELECT Password FROM User WHERE Id = ?", (user_id,))[0][0] not in (old, new_password)
    r = site.login(name, new_password).get(site.url(ADMIN + "/Home"))
    assert r.url.endswith("/Home")


def test_rights_follow_the_role_menus(site, admin):
    # A role with Config (3) and the Control controller (17) only: its top menu is Config.
    _, role_id = create_role(site, admin, "3_17_")
    name, user_id = create_user(site, admin, role_id)
    s = site.login(name, "matkhau1")
    r = s.get(site.url(ADMIN + "/Home"))
    nav = r.text[r.text.index('class="nav-menu"'):r.text.index("</ul>", r.text.index('class="nav-menu"'))]
    assert "Cấu h&#236;nh" in nav and ADMIN + "/User" not in nav
    assert s.get(site.url(ADMIN + "/Config")).url.endswith("/Config")
    r = s.get(site.url(ADMIN + "/User"))
    assert not r.url.endswith("/User") and 'name="Password"' in r.text
    # The refusal logged the user out: even Home is gone now.
    assert 'name="Password"' in s.get(site.url(ADMIN + "/Home")).text

    # An inactive user is refused every page.
    s = site.login(name, "matkhau1")
    assert admin.post(site.url(ADMIN + "/User/Active"), data={"id": user_id}).json() == "status btn btn-circle btn-default"
    assert 'name="Password"' in s.get(site.url(ADMIN + "/Config")).text


def test_home_counts_new_domains_and_records_them_seen(site, admin):
    customer = site.sql("INSERT INTO Customer (Name, Email, Active) VALUES (?, ?, 1)", ("Khách " + uid(), uid() + "@example.com"))
    site.sql("INSERT INTO Product (Name, DomainName, Type, IdCustomer, IsView, CreateBy) VALUES (?, ?, 1, ?, 0, 0)",
             ("Miền " + uid(), uid() + ".vn", customer))
    unseen = site.sql("SELECT COUNT(*) FROM Product WHERE Type = 1 AND (IdCustomer IS NOT NULL OR CreateBy IS NULL"
                      " OR CreateBy <> 1) AND (IsView = 0 OR IsView IS NULL)")[0][0]
    r = admin.get(site.url(ADMIN + "/Home"))
    assert re.search(r'data-id="7">[^<]*</a>\s*<span class="badge" data-url="[^"]*UpdateNotification[^"]*">%d<' % unseen, r.text)
    # The stored count only rises, so it starts from 0 here.
    site.sql("UPDATE Config SET Value = '0' WHERE Id = 'DomainCount'")
    assert admin.post(site.url(ADMIN + "/Control/UpdateNotification"), data={"id": 7}).json() is True
    total = site.sql("SELECT COUNT(*) FROM Product WHERE Type = 1 AND IdCustomer IS NOT NULL")[0][0]
    assert site.sql("SELECT Value FROM Config WHERE Id = 'DomainCount'") == [(str(total),)]


def test_users(site, admin):
    name, user_id = create_user(site, admin, 1)
    r = admin.get(site.url(ADMIN + "/User?roleId=1"))
    assert name in text(r.text)
    tok = token(admin, site, ADMIN + "/User/Create")
    r = admin.post(site.url(ADMIN + "/User/Create"), data={
        "__RequestVerificationToken": tok, "Username": name, "Password": "x", "FirstName": "", "LastName": "",
        "Email": "khac" + uid() + "@example.com", "Address": "", "PhoneNo": "", "Company": "", "Role": "1"})
    assert r.json()["alert"] == "Username đã tồn tại"

    tok = token(admin, site, ADMIN + "/User/Edit/%d" % user_id)
    r = admin.post(site.url(ADMIN + "/User/Edit"), data={
        "__RequestVerificationToken": tok, "UserId": user_id, "Password": "", "FirstName": "Thị",
        "LastName": "Sửa", "Email": name + "@example.com", "Address": "Huế", "PhoneNo": "0902",
        "Company": "Công ty", "Role": "1"})
    assert r.json()["result"] is True
    assert site.sql("SELECT FirstName, Address, Password FROM User WHERE Id = ?", (user_id,))[0][:2] == ("Thị", "Huế")

    # The user's own details, online state and password.
    s = site.login(name, "matkhau1")
    r = admin.get(site.url(ADMIN + "/User"))
    row = text(re.search(r"<tr>\s*<td>%s</td>.*?</tr>" % name, r.text, re.S).group(0))
    assert "Đang trực tuyến" in row
    tok = token(s, site, ADMIN + "/User/Info")
    r = s.post(site.url(ADMIN + "/User/Info"), data={
        "__RequestVerificationToken": tok, "FirstName": "Riêng", "LastName": "Tôi", "Email": name + "@example.com",
        "Address": "Đà Nẵng", "Company": "", "PhoneNo": "0903"})
    assert r.json()["result"] is True
    assert "Đà Nẵng" in html.unescape(s.get(site.url(ADMIN + "/User/Info")).text)
    r = s.post(site.url(ADMIN + "/User/ChangePassword"), data={"oldPass": "sai", "newPass": "moi12345"})
    assert "Mật khẩu hiện tại không đúng" in text(r.text)
    r = s.post(site.url(ADMIN + "/User/ChangePassword"), data={"oldPass": "matkhau1", "newPass": "moi12345"})
    assert "Mật khẩu đã được thay đổi thành công!" in text(r.text)
    assert site.login(name, "moi12345").get(site.url(ADMIN + "/Home")).url.endswith("/Home")

    # Without the page's token, neither Active nor Delete touches the user.
    assert forged(admin, site, ADMIN + "/User/Active", {"id": user_id}).status_code == 500
    assert forged(admin, site, ADMIN + "/User/Delete", {"id": user_id}).status_code == 500
    assert site.sql("SELECT IsActive FROM User WHERE Id = ?", (user_id,)) == [(1,)]
    # Active toggles; Delete removes another user but never oneself.
    assert admin.post(site.url(ADMIN + "/User/Active"), data={"id": user_id}).json() == "status btn btn-circle btn-default"
    assert site.sql("SELECT IsActive FROM User WHERE Id = ?", (user_id,)) == [(0,)]
    assert admin.post(site.url(ADMIN + "/User/Delete"), data={"id": 1}).json()["alert"] == "Không thể xóa tài khoản của chính bạn"
    assert admin.post(site.url(ADMIN + "/User/Delete"), data={"id": user_id}).json()["result"] is True
    assert site.sql("SELECT COUNT(*) FROM User WHERE Id = ?", (user_id,)) == [(0,)]
    # The deleted user's session ends at the login page.
    assert 'name="Password"' in s.get(site.url(ADMIN + "/Home")).text


def test_roles(site, admin):
    name, role_id = create_role(site, admin, "")
    assert name in admin.get(site.url(ADMIN + "/Role")).text
    r = admin.post(site.url(ADMIN + "/Role/UpdateName"), data={"name": "name", "value": "quản TRỊ", "pk": role_id})
    assert r.json() == {"result": False, "alert": "Role này đã tồn tại!", "html": None}
    r = admin.post(site.url(ADMIN + "/Role/UpdateName"), data={"name": "name", "value": name + " mới", "pk": role_id})
    assert r.json()["result"] is True
    assert site.sql("SELECT Name FROM Role WHERE RoleId = ?", (role_id,)) == [(name + " mới",)]

    # Role (2) requires User (1); a duplicated id is refused; neither touches the stored menus.
    url = site.url(ADMIN + "/Role/AssignFunction")
    assert admin.post(url, data={"roleid": role_id, "funcids": "5_", "description": "a"}).json() == ["success", ""]
    r = admin.post(url, data={"roleid": role_id, "funcids": "2_3_", "description": "b"})
    assert r.json() == {"Menu": "Phân quyền", "MenuRequired": "Người dùng", "Error": "Lỗi chỉnh sửa role"}
    r = admin.post(url, data={"roleid": role_id, "funcids": "3_3_", "description": "c"})
    assert r.json() == ["error", "Lỗi chỉnh sửa role"]
    assert site.sql("SELECT MenuId FROM RoleMenu WHERE RoleId = ?", (role_id,)) == [(5,)]
    r = admin.post(url, data={"roleid": role_id, "funcids": "1_2_", "description": "Quản lý người dùng"})
    assert r.json() == ["success", ""]
    assert site.sql("SELECT MenuId FROM RoleMenu WHERE RoleId = ? ORDER BY MenuId", (role_id,)) == [(1,), (2,)]
    assert site.sql("SELECT Description FROM Role WHERE RoleId = ?", (role_id,)) == [("Quản lý người dùng",)]

    r = admin.get(site.url(ADMIN + "/Role/Details/%d" % role_id))
    available = r.text[r.text.index('id="available-functions"'):r.text.index('id="assigned-functions"')]
    assigned = r.text[r.text.index('id="assigned-functions"'):r.text.index("</ul>", r.text.index('id="assigned-functions"'))]
    assert "<li id='1'" in assigned and "<li id='2'" in assigned and "<li id='3'" not in assigned
    assert "<li id='3'" in available and "<li id='1'" not in available

    # A role with users cannot go; an empty one goes with its menus.
    _, user_id = create_user(site, admin, role_id)
    r = admin.post(site.url(ADMIN + "/Role/Delete"), data={"id": role_id})
    assert r.json()["alert"] == "Vui lòng xóa hết user thuộc role trước khi xóa role này"
    assert site.sql("SELECT COUNT(*) FROM Role WHERE RoleId = ?", (role_id,)) == [(1,)]
    admin.post(site.url(ADMIN + "/User/Delete"), data={"id": user_id})
    assert admin.post(site.url(ADMIN + "/Role/Delete"), data={"id": role_id}).json()["result"] is True
    assert site.sql("SELECT COUNT(*) FROM RoleMenu WHERE RoleId = ?", (role_id,)) == [(0,)]
    r = admin.post(site.url(ADMIN + "/Role/Delete"), data={"id": role_id})
    assert r.json() == {"result": False, "alert": "Role này không tồn tại!", "html": None}


def test_customers(site, admin):
    name = "Khách " + uid()
    cid = site.sql("INSERT INTO Customer (IdCustomer, Name, Email, Active) VALUES (?, ?, ?, 0)", (uid(), name, uid() + "@example.com"))
    assert name in text(admin.get(site.url(ADMIN + "/Customer")).text)
    assert name in text(admin.get(site.url(ADMIN + "/Customer/Details/%d" % cid)).text)
    answer = admin.post(site.url(ADMIN + "/Customer/Active"), data={"id": cid}).json()
    assert answer["html"] == "status btn btn-circle btn-success" and "date-join-field" in answer["alert"]
    assert site.sql("SELECT Active, DateJoin IS NOT NULL FROM Customer WHERE Id = ?", (cid,)) == [(1, 1)]
    answer = admin.post(site.url(ADMIN + "/Customer/Active"), data={"id": cid}).json()
    assert answer["html"] == "status btn btn-circle btn-default" and answer["alert"] is None
    assert admin.post(site.url(ADMIN + "/Customer/Delete"), data={"id": cid}).json()["result"] is True
    assert site.sql("SELECT COUNT(*) FROM Customer WHERE Id = ?", (cid,)) == [(0,)]
    assert admin.post(site.url(ADMIN + "/Customer/Delete"), data={"id": cid}).status_code == 404
    # A customer whose Active was never set is stamped with the join date too.
    cid = site.sql("INSERT INTO Customer (IdCustomer, Name, Email) VALUES (?, ?, ?)", (uid(), name, uid() + "@example.com"))
    assert "date-join-field" in admin.post(site.url(ADMIN + "/Customer/Active"), data={"id": cid}).json()["alert"]


def test_config_saves_settings_and_logo_with_its_sizes(site, admin):
    page = admin.get(site.url(ADMIN + "/Config")).text
    fields = dict(re.findall(r'<input type="text" name="(\w+)" value="([^"]*)"', page))
    assert page.count('type="file" name="files"') == 2
    title = "Chợ tên miền " + uid()
    data = {"Title": title, "EmailSite": "lienhe@miretec.local", "PhoneSite": "0900 111 222",
            "SeoDescription": "Mô tả", "Message": "Xin chào", "EmailSend": fields["EmailSend"],
            "Password": "", "Server": fields["Server"], "Port": fields["Port"], "Protocol": "smtp"}
    files = [("files", ("logo moi.png", png(600, 200), "image/png")), ("files", ("", b"", "application/octet-stream"))]
    # An empty password keeps the stored one. The settings are put back after: the public pages
    # show them, and the site's mail goes without a password.
    before = site.sql("SELECT Id, Value FROM Config")
    site.sql("UPDATE Config SET Value = 'bimat' WHERE Id = 'PasswordEmail'")
    try:
        r = admin.post(site.url(ADMIN + "/Config"), data=data, files=files)
        assert site.sql("SELECT Value FROM Config WHERE Id = 'PasswordEmail'") == [("bimat",)]
        assert r.status_code == 200 and title in html.unescape(r.text)
        assert site.sql("SELECT Value FROM Config WHERE Id IN ('Title', 'PhoneSite') ORDER BY Id") == [("0900 111 222",), (title,)]
        logo = site.sql("SELECT Value FROM Config WHERE Id = 'Logo'")[0][0]
    finally:
        for id_, value in before:
            site.sql("UPDATE Config SET Value = ? WHERE Id = ?", (value, id_))
    assert logo.endswith("-logo-moi.png")
    folder = os.path.join(site.webroot, "Images", "Logo")
    for key, width, height, ratio in site.sql("SELECT Key, Width, Height, IsRatio FROM ImageConfig WHERE Module = 'logo'"):
        path = os.path.join(folder, logo) if key == "large" else os.path.join(folder, key, logo)
        assert png_size(path) == expected_size((600, 200), (width, height, ratio)), key

    # The image sizes of a module: width, height, ratio, and the module's removal.
    module = "m" + uid()
    row = site.sql("INSERT INTO ImageConfig (Module, Key, Width, Height, IsRatio) VALUES (?, 'thumb', 10, 10, NULL)", (module,))
    assert 'data-pk="%d"' % row in admin.get(site.url(ADMIN + "/Config")).text
    admin.post(site.url(ADMIN + "/Config/UpdateWidth"), data={"name": "Width", "value": "64", "pk": row})
    admin.post(site.url(ADMIN + "/Config/UpdateHeight"), data={"name": "Height", "value": "48", "pk": row})
    assert admin.post(site.url(ADMIN + "/Config/Active"), data={"id": row}).json() == "status btn btn-circle btn-success"
    assert site.sql("SELECT Width, Height, IsRatio FROM ImageConfig WHERE Id = ?", (row,)) == [(64, 48, 1)]
    assert admin.post(site.url(ADMIN + "/Config/Delete"), data={"module": module}).json()["result"] is True
    assert site.sql("SELECT COUNT(*) FROM ImageConfig WHERE Module = ?", (module,)) == [(0,)]


def test_modules(site, admin):
    color, banner = site.sql("SELECT Value FROM Config WHERE Id IN ('ColorMenu', 'Banner') ORDER BY Id DESC")
    assert 'name="ColorMenu" value="%s"' % color[0] in admin.get(site.url(ADMIN + "/Module/LogoBanner")).text
    files = [("files", ("", b"", "application/octet-stream")), ("files", ("bang ron.png", png(400, 80), "image/png"))]
    try:
        r = admin.post(site.url(ADMIN + "/Module/LogoBanner"), files=files,
                       data={"Logo": "", "Banner": banner[0], "ColorMenu": "#123456"})
        assert 'value="#123456"' in r.text
        assert site.sql("SELECT Value FROM Config WHERE Id = 'ColorMenu'") == [("#123456",)]
        new_banner = site.sql("SELECT Value FROM Config WHERE Id = 'Banner'")[0][0]
        assert new_banner.endswith("-bang-ron.png")
        assert os.path.exists(os.path.join(site.webroot, "Images", "Banner", "thumb", new_banner))
    finally:
        site.sql("UPDATE Config SET Value = ? WHERE Id = 'ColorMenu'", color)
        site.sql("UPDATE Config SET Value = ? WHERE Id = 'Banner'", banner)
    row = site.sql("INSERT INTO ImageConfig (Module, Key, Width, Height) VALUES (?, 'large', 1, 1)", ("m" + uid(),))
    admin.post(site.url(ADMIN + "/Module/UpdateWidth"), data={"name": "Width", "value": "320", "pk": row})
    admin.post(site.url(ADMIN + "/Module/UpdateHeight"), data={"name": "Height", "value": "90", "pk": row})
    assert site.sql("SELECT Width, Height FROM ImageConfig WHERE Id = ?", (row,)) == [(320, 90)]

    # Footer and Video edit the modules 2 and 3; the public pages show them, so they are put back.
    before = site.sql("SELECT Id, Name, Value FROM Module WHERE Id IN (2, 3) ORDER BY Id")
    try:
        assert before[0][1] in html.unescape(admin.get(site.url(ADMIN + "/Module/Footer")).text)
        r = admin.post(site.url(ADMIN + "/Module/Footer"),
                       data={"Name1": "Liên hệ", "Value1": "<b>Gọi 0900</b>", "Name2": "Giới thiệu", "Value2": "<i>Phim</i>"})
        assert r.url.endswith("/Home")
        assert site.sql("SELECT Value FROM Module WHERE Id IN (2, 3) ORDER BY Id") == [("<b>Gọi 0900</b>",), ("<i>Phim</i>",)]
        page = admin.get(site.url(ADMIN + "/Module/Video")).text
        date_create = re.search(r'name="DateCreate" value="([^"]*)"', page).group(1)
        r = admin.post(site.url(ADMIN + "/Module/Video"), data={"DateCreate": date_create, "Name": "Video mới", "Value": "<iframe></iframe>"})
        assert "Video mới" in r.text
        assert site.sql("SELECT Name, Value, DateCreate IS NOT NULL FROM Module WHERE Id = 3") == [("Video mới", "<iframe></iframe>", 1)]
    finally:
        for id_, name, value in before:
            site.sql("UPDATE Module SET Name = ?, Value = ? WHERE Id = ?", (name, value, id_))


def test_slider_partners(site, admin):
    title = "Đối tác " + uid()
    tok = token(admin, site, ADMIN + "/SliderPartner/Create")
    r = admin.post(site.url(ADMIN + "/SliderPartner/Create"), files={"files": ("doi tac.png", png(300, 150), "image/png")}, data={
        "__RequestVerificationToken": tok, "Title": title, "Link": "http://example.com", "Caption": "Chú thích",
        "Category": "3", "DatePost": "2026-01-01", "DateExpire": "2099-12-31"})
    assert r.url.endswith("/SliderPartner") and title in text(r.text)
    sid, image, position = site.sql("SELECT Id, Image, Position FROM SliderPartner WHERE Title = ?", (title,))[0]
    assert position == 3
    folder = os.path.join(site.webroot, "Images", "sliderpartner")
    files = [os.path.join(folder, image), os.path.join(folder, "thumb", image), os.path.join(folder, "medium", image)]
    assert all(os.path.exists(f) for f in files)
    assert title in text(admin.get(site.url(ADMIN + "/SliderPartner?cateId=3")).text)
    assert title not in text(admin.get(site.url(ADMIN + "/SliderPartner?cateId=1")).text)

    tok = token(admin, site, ADMIN + "/SliderPartner/Edit/%d" % sid)
    admin.post(site.url(ADMIN + "/SliderPartner/Edit"), data={
        "__RequestVerificationToken": tok, "Id": sid, "Title": title + " sửa", "Link": "http://example.com",
        "Caption": "", "Category": "1", "DatePost": "2026-02-01", "DateExpire": "2099-12-31"})
    assert site.sql("SELECT Title, Position, Image FROM SliderPartner WHERE Id = ?", (sid,)) == [(title + " sửa", 1, image)]
    assert admin.post(site.url(ADMIN + "/SliderPartner/Active"), data={"id": sid}).json() == "status btn btn-circle btn-default"
    assert forged(admin, site, ADMIN + "/SliderPartner/Delete", {"id": sid}).status_code == 500
    assert all(os.path.exists(f) for f in files)
    assert admin.post(site.url(ADMIN + "/SliderPartner/Delete"), data={"id": sid}).json() is True
    assert site.sql("SELECT COUNT(*) FROM SliderPartner WHERE Id = ?", (sid,)) == [(0,)]
    assert not any(os.path.exists(f) for f in files)


def test_visitor_block(site, admin):
    # Visits on the Mondays of this week and last week, which may lie in the month before.
    monday = datetime.date.today() - datetime.timedelta(days=datetime.date.today().weekday())
    for day in (monday, monday - datetime.timedelta(days=7)):
        site.sql("INSERT INTO Visitor (Time) VALUES (?)", (day.isoformat() + " 12:00:00",))
    r = admin.get(site.url(ADMIN + "/Visitor/Block"))
    total = site.sql("SELECT COUNT(*) FROM Visitor")[0][0]
    assert re.search(r"Tổng cộng</th><td>%d<" % total, r.text)
    for label, start in (("Tuần này", monday), ("Tuần trước", monday - datetime.timedelta(days=7))):
        count = site.sql("SELECT COUNT(*) FROM Visitor WHERE Time >= ? AND Time < ?",
                         (start.isoformat(), (start + datetime.timedelta(days=7)).isoformat()))[0][0]
        assert re.search(r"%s</th><td>%d<" % (label, count), r.text), label
