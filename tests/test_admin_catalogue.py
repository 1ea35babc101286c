"""Admin area, catalogue: domains and the domain warehouse, websites, themes, ads, products,
product types, categories, news categories and news."""
import html
import os
import re

from conftest import forged, png, token, uid, words

A = "/tenmien/quan-tri"


def raw(r):
    """The page with its entities decoded, for names shown in input values."""
    return html.unescape(r.text)


def hidden(page):
    """The hidden fields of a form page, as the browser posts them."""
    fields = {}
    for tag in re.findall(r'<input [^>]*type="hidden"[^>]*>', page):
        value = re.search(r'value="([^"]*)"', tag)
        fields[re.search(r'name="(\w+)"', tag).group(1)] = html.unescape(value.group(1)) if value else ""
    return fields


def post(admin, site, path, data, **kwargs):
    return admin.post(site.url(path), data=data, **kwargs)


def domain_form(tok, **fields):
    """The Create form of Admin/Domain as the browser posts it (every field, some empty)."""
    form = {"__RequestVerificationToken": tok, "Name": "", "DomainName": "", "Category": "1", "Price": "0",
            "Summary": "", "Description": "", "DomainName1": "", "Category1": "1", "RegisterDate": "",
            "ExpiredDate": "", "ExpiredDate1": "", "Week1": ""}
    form.update(fields)
    return form


def product_row(site, pid):
    cols = ("Name", "DomainName", "Type", "IdCategory", "Price", "Active", "IsVip", "TopType", "IsHot",
            "IsDeleted", "Sort", "IsView", "Description", "GooglePageRank", "AlexaPageRank")
    row = site.sql("SELECT %s FROM Product WHERE Id = ?" % ", ".join(cols), (pid,))[0]
    return dict(zip(cols, row))


def sizes(folder, image):
    """The original, thumb and medium copies of an uploaded image."""
    return [os.path.join(folder, d, image) for d in ("", "thumb", "medium")]


def product_id(site, name, ptype):
    return site.sql("SELECT Id FROM Product WHERE DomainName = ? AND Type = ?", (name, ptype))[0][0]


def test_domain_create_list_edit_toggle_date_and_delete(site, admin):
    name, other = "dm%s.com" % uid(), "dm%s.vn" % uid()
    tok = token(admin, site, A + "/Domain/Create")
    r = post(admin, site, A + "/Domain/Create",
             domain_form(tok, Name="Tên miền đẹp", DomainName=name, Category="2", Price="1,500,000",
                         TopType="on", Active="on"),
             files={"files": ("logo.png", png(), "image/png")})
    assert r.url.endswith(A + "/Domain")
    assert name in words(r.text)
    pid = product_id(site, name, 1)
    row = product_row(site, pid)
    assert (row["Name"], row["IdCategory"], row["Price"], row["TopType"], row["IsVip"], row["Active"]) == \
        ("Tên miền đẹp", 2, 1500000, 1, 0, 1)
    image = site.sql("SELECT Image FROM ProductImage WHERE IdProduct = ?", (pid,))[0][0]
    assert os.path.exists(os.path.join(site.webroot, "Images", "domain", str(pid), "thumb", image))
    # Filters: category and fee type.
    assert name in words(admin.get(site.url(A + "/Domain/Index?cateId=2&feetype=toptype")).text)
    assert name not in words(admin.get(site.url(A + "/Domain/Index?cateId=2&feetype=vip")).text)
    assert name not in words(admin.get(site.url(A + "/Domain/Index?cateId=1")).text)

    # Edit: the format check, then a new name and image.
    tok = token(admin, site, A + "/Domain/Edit/%d" % pid)
    form = {"__RequestVerificationToken": tok, "Id": str(pid), "DomainName": "bad name", "Name": "Mới",
            "Category": "3", "Price": "200", "Summary": "", "Description": ""}
    r = post(admin, site, A + "/Domain/Edit", form)
    assert "Lỗi định dạng tên miền bad name" in words(r.text)
    form["DomainName"] = other
    r = post(admin, site, A + "/Domain/Edit", form, files={"files": ("new.png", png(), "image/png")})
    assert other in words(r.text)
    row = product_row(site, pid)
    assert (row["DomainName"], row["IdCategory"], row["Price"]) == (other, 3, 200)
    new_image = site.sql("SELECT Image FROM ProductImage WHERE IdProduct = ?", (pid,))
    assert len(new_image) == 1 and new_image[0][0] != image and new_image[0][0].endswith("-new.png")

    # Toggles, sort and the fee dates.
    assert admin.post(site.url(A + "/Domain/IsVip/%d" % pid)).json() == "IsVip btn btn-circle btn-danger"
    assert admin.post(site.url(A + "/Domain/TopType/%d" % pid)).json() == "TopType btn btn-circle btn-default"
    assert admin.post(site.url(A + "/Domain/IsHot/%d" % pid)).json() == "IsHot btn btn-circle btn-warning"
    assert admin.post(site.url(A + "/Domain/Active/%d" % pid)).json() == "status btn btn-circle btn-default"
    admin.post(site.url(A + "/Domain/SaveSort"), data={"id": pid, "sort": 7})
    row = product_row(site, pid)
    assert (row["IsVip"], row["TopType"], row["IsHot"], row["Active"], row["Sort"]) == (1, 0, 1, 0, 7)
    r = admin.post(site.url(A + "/Domain/UpdateDate"),
                   data={"productId": pid, "regDate": "2026-03-01", "expDate": "2026-04-30", "type": 2})
    assert r.json() is True
    assert site.sql("SELECT date(VipReDay), date(VipExDay) FROM Product WHERE Id = ?", (pid,)) == \
        [("2026-03-01", "2026-04-30")]

    assert admin.post(site.url(A + "/Domain/Delete/%d" % pid)).json() is True
    assert site.sql("SELECT COUNT(*) FROM Product WHERE Id = ?", (pid,)) == [(0,)]
    assert site.sql("SELECT COUNT(*) FROM ProductImage WHERE IdProduct = ?", (pid,)) == [(0,)]


def test_domain_details_and_is_view_mark_customer_domains_viewed(site, admin):
    names = ["kh%s.com" % uid() for _ in range(2)]
    ids = [site.sql("INSERT INTO Product (DomainName, Name, Type, IdCustomer, IsDeleted, CreateBy) "
                    "VALUES (?, 'Khách gửi', 1, 1, 0, 0)", (name,)) for name in names]
    assert "Có tên miền mới" in words(admin.get(site.url(A + "/Domain/Index")).text)
    r = admin.get(site.url(A + "/Domain/Details/%d" % ids[0]))
    assert names[0] in words(r.text)
    assert [product_row(site, i)["IsView"] for i in ids] == [1, None]
    assert admin.post(site.url(A + "/Domain/IsView"), data={"isView": "true"}).json()["alert"] == "Đã xem"
    assert product_row(site, ids[1])["IsView"] == 1
    assert "Có tên miền mới" not in words(admin.get(site.url(A + "/Domain/Index")).text)


def test_domain_create_refuses_duplicate_and_malformed_names(site, admin):
    tag = uid()
    taken = "dup%s.com" % tag
    create = A + "/Domain/Create"
    r = post(admin, site, create, domain_form(token(admin, site, create), Name="a", DomainName=taken))
    assert r.url.endswith(A + "/Domain")

    # One domain: already a product, then a malformed name; nothing new is stored.
    r = post(admin, site, create, domain_form(token(admin, site, create), Name="b", DomainName=taken))
    assert "Đã tồn tại tên miền: %s" % taken in words(r.text)
    r = post(admin, site, create, domain_form(token(admin, site, create), Name="c", DomainName="x_%s" % tag))
    assert "Lỗi định dạng tên miền: x_%s" % tag in words(r.text)
    assert site.sql("SELECT COUNT(*) FROM Product WHERE DomainName LIKE ?", ("%" + tag + "%",)) == [(1,)]

    # Several domains into the warehouse.
    many = ["w1%s.com" % tag, "w2%s.net" % tag]
    form = dict(CheckCategory="on", Name="Kho", Category1="3", ExpiredDate1="2026-05-01", Week1="2")
    r = post(admin, site, create, domain_form(token(admin, site, create), DomainName1="\r\n".join(many), **form))
    assert r.url.endswith(A + "/Domain/Other")
    assert site.sql("SELECT DomainName, Type, date(ExpiredDate), Week FROM DomainWarehouse "
                    "WHERE DomainName LIKE ? ORDER BY DomainName", ("%" + tag + "%",)) == \
        [(many[0], 3, "2026-05-01", 2), (many[1], 3, "2026-05-01", 2)]
    for lines, message in [([many[0] + "x", " " + many[0] + "x"], "Nhập trùng dữ liệu! Vui lòng kiểm tra lại"),
                           (["ok%s.com" % tag, "bad!%s" % tag], "Lỗi định dạng tên miền: bad!%s" % tag),
                           (["new%s.com" % tag, many[1]], "Đã tồn tại tên miền: %s" % many[1])]:
        r = post(admin, site, create, domain_form(token(admin, site, create), DomainName1="\r\n".join(lines), **form))
        page = words(r.text)
        assert message in page, message
        assert 'name="CheckCategory" id="CheckCategory" checked="checked"' in r.text
    assert site.sql("SELECT COUNT(*) FROM DomainWarehouse WHERE DomainName LIKE ?", ("%" + tag + "%",)) == [(2,)]


def warehouse(admin, site, **params):
    query = dict(sEcho="3", iDisplayStart=0, iDisplayLength=10, sSearch="", sSearch_2="", iSortCol_0=0,
                 sSortDir_0="asc")
    query.update(params)
    answer = admin.get(site.url(A + "/Domain/AjaxHandler"), params=query).json()
    assert answer["sEcho"] == "3"
    return answer


def test_domain_warehouse_list_edit_and_delete(site, admin):
    tag = uid()
    names = ["p1%s.com" % tag, "p2%s.com" % tag, "q%s.vn" % tag, "r%s.net" % tag]
    rows = zip(names, (1, 1, 2, 3), ("2026-01-01", "2026-01-02", "2026-01-03", "2026-01-04"))
    ids = [site.sql("INSERT INTO DomainWarehouse (DomainName, Name, Type, RegisterDate, ExpiredDate, Week, "
                    "DateCreate) VALUES (?, 'Kho', ?, ?, ?, 3, ?)",
                    (name, t, day if t == 1 else None, day if t != 1 else None, day + " 10:00:00"))
           for name, t, day in rows]
    assert "Kho tên miền" in words(admin.get(site.url(A + "/Domain/Other")).text)

    # Search, newest first; paging; the type filter; sorting by name.
    answer = warehouse(admin, site, sSearch=tag)
    assert answer["iTotalDisplayRecords"] == 4 and answer["iTotalRecords"] >= 4
    assert [re.sub("<[^>]+>", "", r[1]) for r in answer["aaData"]] == names[::-1]
    assert answer["aaData"][0][4] == "T3/01/2026" and answer["aaData"][3][3] == "01/01/2026"
    page = warehouse(admin, site, sSearch=tag, iDisplayStart=1, iDisplayLength=2)
    assert [r[0] for r in page["aaData"]] == [r[0] for r in answer["aaData"][1:3]]
    assert page["iTotalDisplayRecords"] == 4
    typed = warehouse(admin, site, sSearch=tag, sSearch_2="1")
    assert typed["iTotalDisplayRecords"] == 2 and all(r[2] == "Tên miền mới đăng ký" for r in typed["aaData"])
    assert warehouse(admin, site, sSearch="03/01/2026")["iTotalDisplayRecords"] >= 1
    by_name = warehouse(admin, site, sSearch=tag, iSortCol_0=1, sSortDir_0="asc")
    assert [re.sub("<[^>]+>", "", r[1]) for r in by_name["aaData"]] == names

    # EditOther: the format check, then a new name and date.
    path = A + "/Domain/EditOther/%d" % ids[2]
    form = {"__RequestVerificationToken": token(admin, site, path), "Id": ids[2], "DomainName": "no dot",
            "Name": "Kho", "ExpiredDate": "2026-06-15"}
    assert "Lỗi định dạng tên miền no dot" in words(post(admin, site, A + "/Domain/EditOther", form).text)
    form["DomainName"] = "qq%s.vn" % tag
    r = post(admin, site, A + "/Domain/EditOther", form)
    assert r.url.endswith(A + "/Domain/Other")
    assert site.sql("SELECT DomainName, date(ExpiredDate) FROM DomainWarehouse WHERE Id = ?", (ids[2],)) == \
        [("qq%s.vn" % tag, "2026-06-15")]

    # Deletes: one, several checked ("|"-joined), and one with its image.
    assert admin.post(site.url(A + "/Domain/DeleteDomain"), data={"id": ids[0]}).json()["result"] is True
    assert admin.post(site.url(A + "/Domain/DeleteDomainChecked"),
                      data={"idData": "%d|%d" % (ids[1], ids[2])}).json()["result"] is True
    assert admin.post(site.url(A + "/Domain/DeleteDomainImage/%d" % ids[3])).json() is True
    assert warehouse(admin, site, sSearch=tag)["iTotalDisplayRecords"] == 0


def test_website_create_list_edit_and_page_rank(site, admin):
    name = "web%s.com" % uid()
    create = A + "/Website/Create"
    form = {"__RequestVerificationToken": token(admin, site, create), "DomainName": name, "Name": "Trang web",
            "Category": "1", "Price": "0", "BackLink": "12", "BounceRate": "40", "Summary": "", "Description": "",
            "Active": "on", "IsHot": "on"}
    r = post(admin, site, create, form)
    # The list shows websites (Type 3), so a website created here appears in it.
    assert r.url.endswith(A + "/Website") and name in words(r.text)
    pid = product_id(site, name, 3)
    row = product_row(site, pid)
    assert (row["Active"], row["IsHot"], row["IsVip"]) == (1, 1, 0)
    assert name in words(admin.get(site.url(A + "/Website/Index?feetype=hot")).text)
    form["__RequestVerificationToken"] = token(admin, site, create)
    assert "Đã tồn tại tên trang web: %s" % name in words(post(admin, site, create, form).text)
    assert site.sql("SELECT COUNT(*) FROM Product WHERE DomainName = ?", (name,)) == [(1,)]

    edit = {"__RequestVerificationToken": token(admin, site, A + "/Website/Edit/%d" % pid), "Id": pid,
            "DomainName": "sai", "Name": "Trang web 2", "Category": "2", "Price": "10", "Summary": "",
            "Description": ""}
    assert "Lỗi định dạng tên trang web: sai" in words(post(admin, site, A + "/Website/Edit", edit).text)
    edit["DomainName"] = name
    assert name in words(post(admin, site, A + "/Website/Edit", edit).text)
    assert product_row(site, pid)["Name"] == "Trang web 2"

    # One round of the page-rank update, with every other website already in idList.
    assert name in words(admin.get(site.url(A + "/Website/PageRank")).text)
    others = [i for (i,) in site.sql("SELECT Id FROM Product WHERE Type = 3 AND Id <> ?", (pid,))]
    id_list = "|" + "".join("%d|" % i for i in others)
    answer = admin.post(site.url(A + "/Website/PageRank"),
                        data={"optionType": 3, "idList": id_list, "countTimer": 0}).json()
    assert answer == {"result": 1, "message": id_list + "%d|" % pid}
    google = int(site.get("/Web/PageRankGoogle", params={"domain": name}).text.strip())
    alexa = int(site.get("/Web/PageRankAlexe", params={"domain": name}).text.strip())
    row = product_row(site, pid)
    assert (row["GooglePageRank"], row["AlexaPageRank"]) == (google, alexa)
    answer = admin.post(site.url(A + "/Website/PageRank"),
                        data={"optionType": 3, "idList": answer["message"], "countTimer": 1}).json()
    assert answer["result"] == 2

    # Without the page's token, neither a toggle nor Delete touches the website.
    assert forged(admin, site, A + "/Website/IsHot/%d" % pid).status_code == 500
    assert forged(admin, site, A + "/Website/Delete/%d" % pid).status_code == 500
    assert product_row(site, pid)["IsHot"] == 1


def test_interface_create_list_toggle_and_delete(site, admin):
    name = "Giao diện %s" % uid()
    create = A + "/Interface/Create"
    r = post(admin, site, create, {"__RequestVerificationToken": token(admin, site, create), "Name": name,
                                   "Category": "3", "Price": "500,000", "Summary": "s", "Description": "d",
                                   "IsVip": "on"},
             files={"files": ("theme.png", png(), "image/png")})
    # The list shows themes (Type 2), so a theme created here appears in it.
    assert r.url.endswith(A + "/Interface") and name in words(r.text)
    pid = site.sql("SELECT Id FROM Product WHERE Name = ? AND Type = 2", (name,))[0][0]
    assert name in words(admin.get(site.url(A + "/Interface/Index?cateId=3&feetype=vip")).text)
    image = site.sql("SELECT Image FROM ProductImage WHERE IdProduct = ?", (pid,))[0][0]
    theme = os.path.join(site.webroot, "Images", "interface", str(pid))
    assert os.path.exists(os.path.join(theme, image))
    assert admin.get(site.url(A + "/Interface/DeleteProductImage?productId=%d" % pid)).status_code == 404
    assert forged(admin, site, A + "/Interface/Edit", {"Id": pid, "Name": "x", "Category": "1", "Price": "7",
                                                     "Summary": "", "Description": ""}).status_code == 500
    assert os.path.exists(os.path.join(theme, image)) and product_row(site, pid)["Name"] == name
    r = post(admin, site, A + "/Interface/Edit", {"Id": pid, "Name": name + " mới", "Category": "1", "Price": "7",
                                                  "Summary": "", "Description": ""})
    assert name + " mới" in words(r.text)
    assert admin.post(site.url(A + "/Interface/IsVip/%d" % pid)).json() == "IsVip btn btn-circle btn-default"
    assert product_row(site, pid)["IsVip"] == 0
    assert admin.post(site.url(A + "/Interface/Delete/%d" % pid)).json() is True
    assert site.sql("SELECT COUNT(*) FROM Product WHERE Id = ?", (pid,)) == [(0,)]
    assert not any(os.path.exists(f) for f in sizes(theme, image))


def test_ads_create_list_edit_and_delete(site, admin):
    name = "Rao vặt %s" % uid()
    create = A + "/Ads/Create"
    r = post(admin, site, create, {"__RequestVerificationToken": token(admin, site, create), "Name": name,
                                   "Category": "2", "Summary": "Bán", "Description": "Chi tiết", "Active": "on"})
    assert r.url.endswith(A + "/Ads") and name in words(r.text)
    pid = site.sql("SELECT Id FROM Product WHERE Name = ? AND Type = 4", (name,))[0][0]
    assert name not in words(admin.get(site.url(A + "/Ads/Index?cateId=1")).text)
    edit = A + "/Ads/Edit/%d" % pid
    r = post(admin, site, A + "/Ads/Edit", {"__RequestVerificationToken": token(admin, site, edit), "Id": pid,
                                            "Name": name + " sửa", "Category": "1", "Summary": "", "Description": ""})
    assert name + " sửa" in words(r.text)
    assert product_row(site, pid)["IdCategory"] == 1
    assert admin.post(site.url(A + "/Ads/TopType/%d" % pid)).json() == "TopType btn btn-circle btn-info"
    assert admin.get(site.url(A + "/Ads/DeleteProductImage?productId=%d" % pid)).status_code == 404
    assert forged(admin, site, A + "/Ads/Delete/%d" % pid).status_code == 500
    assert site.sql("SELECT COUNT(*) FROM Product WHERE Id = ?", (pid,)) == [(1,)]
    assert admin.post(site.url(A + "/Ads/Delete/%d" % pid)).json() is True
    assert site.sql("SELECT COUNT(*) FROM Product WHERE Id = ?", (pid,)) == [(0,)]


def test_product_create_edit_images_and_soft_delete(site, admin):
    name = "Gạo %s" % uid()
    fields = {"GiongLua": "IR50404", "VungTrong": "Mekong", "DoAm": "14%", "TiLeTam": "5%", "BaoBi": "50kg",
              "TachMau": "Có", "Price": "12000", "DacTinh": "Hạt dài"}
    r = admin.post(site.url(A + "/Product/Create"), allow_redirects=False,
                   data=dict(fields, Name=name, SerialNumber="SP1", Summary="", Category="2", ProductType="2",
                             IsNew="true"))
    pid = site.sql("SELECT Id FROM Product WHERE Name = ?", (name,))[0][0]
    assert r.status_code == 302 and r.headers["Location"] == A + "/Product/Edit/%d#Image" % pid
    row = product_row(site, pid)
    assert (row["Type"], row["IdCategory"], row["Active"], row["IsHot"], row["IsDeleted"]) == (2, 2, 1, 1, 0)
    assert row["Description"] == "IR50404|Mekong|14%|5%|50kg|Có|12000|Hạt dài"
    r = admin.get(site.url(A + "/Product/Edit/%d" % pid))
    page = raw(r)
    for field, value in fields.items():
        assert 'name="%s" value="%s"' % (field, value) in page or \
            (field == "DacTinh" and ">Hạt dài</textarea>" in page), field
    assert name in words(admin.get(site.url(A + "/Product/Index?cateId=2")).text)

    # Several images at once, the main photo, one image deleted.
    r = admin.post(site.url(A + "/Product/Upload/%d" % pid),
                   files=[("files", ("a.png", png(), "image/png")), ("files", ("b.png", png(), "image/png"))])
    assert r.json() is True
    images = site.sql("SELECT Id, Image FROM ProductImage WHERE IdProduct = ? ORDER BY Id", (pid,))
    assert len(images) == 2
    folder = os.path.join(site.webroot, "Images", "Product", str(pid))
    assert all(os.path.exists(os.path.join(folder, i)) for _, i in images)
    assert admin.post(site.url(A + "/Product/IsAvatar"), data={"id": images[1][0], "preId": 0}).json() == images[1][0]
    assert "Ảnh đại diện" in words(admin.get(site.url(A + "/Product/Edit/%d" % pid)).text)
    assert admin.post(site.url(A + "/Product/DeleteImageById/%d" % images[0][0])).json() is True
    assert site.sql("SELECT Id, Avatar FROM ProductImage WHERE IdProduct = ?", (pid,)) == [(images[1][0], 1)]
    assert not any(os.path.exists(f) for f in sizes(folder, images[0][1]))

    # Edit splits the fields back and packs them again.
    r = admin.get(site.url(A + "/Product/Edit/%d" % pid))
    r = admin.post(site.url(A + "/Product/Edit"),
                   data=dict(hidden(r.text), **dict(fields, Name=name, SerialNumber="SP1", DoAm="13%", Category="2",
                                                    ProductType="2", Summary="")))
    assert name in words(r.text)
    assert product_row(site, pid)["Description"] == "IR50404|Mekong|13%|5%|50kg|Có|12000|Hạt dài"

    assert admin.post(site.url(A + "/Product/IsHot/%d" % pid)).json() == "IsHot btn btn-circle btn-default"
    assert admin.get(site.url(A + "/Product/DeleteProductImage?productId=%d" % pid)).status_code == 404
    assert os.path.exists(os.path.join(folder, images[1][1]))
    assert admin.post(site.url(A + "/Product/Delete/%d" % pid)).json() is True
    # Soft delete: the row stays, marked deleted, and leaves the list; its images go.
    assert product_row(site, pid)["IsDeleted"] == 1
    assert site.sql("SELECT COUNT(*) FROM ProductImage WHERE IdProduct = ?", (pid,)) == [(0,)]
    assert not os.path.exists(os.path.join(folder, images[1][1]))
    assert name not in words(admin.get(site.url(A + "/Product/Index")).text)


def test_product_type_create_rename_and_delete_refused_while_used(site, admin):
    name = "Loại %s" % uid()
    r = admin.post(site.url(A + "/ProductType/Create"), data={"Name": name})
    assert 'value="%s"' % name in raw(r)
    tid = site.sql("SELECT Id FROM ProductType WHERE Name = ?", (name,))[0][0]
    assert admin.post(site.url(A + "/ProductType/UpdateName"),
                      data={"name": "Name", "value": name + " 2", "pk": tid}).json() is True
    assert admin.post(site.url(A + "/ProductType/Active/%d" % tid)).json() == "status btn btn-circle btn-default"
    pid = site.sql("INSERT INTO Product (Name, Type, IsDeleted) VALUES ('sp', ?, 0)", (tid,))
    answer = admin.post(site.url(A + "/ProductType/Delete/%d" % tid)).json()
    assert answer == {"result": False, "alert": "Vui lòng xóa hết sản phẩm thuộc loại sản phẩm này", "html": None}
    admin.post(site.url(A + "/Product/Delete/%d" % pid))
    assert admin.post(site.url(A + "/ProductType/Delete/%d" % tid)).json()["result"] is True
    assert site.sql("SELECT COUNT(*) FROM ProductType WHERE Id = ?", (tid,)) == [(0,)]


def test_category_create_sort_rename_and_delete_refused_while_used(site, admin):
    tag = uid()
    names = ["Danh mục %s %d" % (tag, i) for i in (1, 2)]
    for name in names:
        admin.post(site.url(A + "/Category/Create"), data={"Name": name})
    ids = [site.sql("SELECT Id FROM Category WHERE Name = ?", (n,))[0][0] for n in names]
    # Positions no other category holds, so that the swap finds exactly these two.
    for i, sort in zip(ids, (9001, 9002)):
        site.sql("UPDATE Category SET Sort = ? WHERE Id = ?", (sort, i))
    page = raw(admin.get(site.url(A + "/Category/Index")))
    assert page.index(names[0]) < page.index(names[1])
    assert admin.post(site.url(A + "/Category/Sort"), data={"id": ids[0], "num": 9002, "pid": ""}).json() is True
    assert site.sql("SELECT Id, Sort FROM Category WHERE Id IN (?, ?) ORDER BY Id", ids) == \
        [(ids[0], 9002), (ids[1], 9001)]
    page = raw(admin.get(site.url(A + "/Category/Index")))
    assert page.index(names[1]) < page.index(names[0])

    answer = admin.post(site.url(A + "/Category/UpdateName"),
                        data={"name": "Name", "value": names[1].upper(), "pk": ids[0]}).json()
    assert answer["result"] is False and answer["alert"] == "Danh mục này đã tồn tại!"
    answer = admin.post(site.url(A + "/Category/UpdateName"),
                        data={"name": "Name", "value": names[0] + " mới", "pk": ids[0]}).json()
    assert answer["result"] is True
    assert site.sql("SELECT Name FROM Category WHERE Id = ?", (ids[0],)) == [(names[0] + " mới",)]
    assert admin.post(site.url(A + "/Category/Active/%d" % ids[0])).json() == "status btn btn-circle btn-default"
    assert admin.post(site.url(A + "/Category/GetCategoryTypes")).json()[0] == {"value": 1, "text": "Tên miền"}

    pid = site.sql("INSERT INTO Product (Name, IdCategory, Type, IsDeleted) VALUES ('sp', ?, 4, 0)", (ids[1],))
    answer = admin.post(site.url(A + "/Category/Delete/%d" % ids[1])).json()
    assert answer["result"] is False
    assert answer["alert"] == "Vui lòng xóa hết sản phẩm thuộc danh mục trước khi xóa danh mục này"
    admin.post(site.url(A + "/Product/Delete/%d" % pid))
    for i in ids:
        assert admin.post(site.url(A + "/Category/Delete/%d" % i)).json()["result"] is True
    assert site.sql("SELECT COUNT(*) FROM Category WHERE Id IN (?, ?)", ids) == [(0,)]


def test_news_category_create_sort_rename_and_delete_refused_while_used(site, admin):
    tag = uid()
    parent = "Chuyên mục %s" % tag
    admin.post(site.url(A + "/NewsCategory/Create"), data={"Name": parent, "NewsCategory": "-1"})
    pid = site.sql("SELECT Id FROM NewsCategory WHERE Name = ? AND IdParent IS NULL", (parent,))[0][0]
    children = ["Con %s %d" % (tag, i) for i in (1, 2)]
    for child in children:
        admin.post(site.url(A + "/NewsCategory/Create"), data={"Name": child, "NewsCategory": str(pid)})
    rows = site.sql("SELECT Id, Sort FROM NewsCategory WHERE IdParent = ? ORDER BY Id", (pid,))
    assert [s for _, s in rows] == [1, 2]
    ids = [i for i, _ in rows]
    page = raw(admin.get(site.url(A + "/NewsCategory/Index?cateId=%d" % pid)))
    assert children[0] in page and children[1] in page
    assert parent in raw(admin.get(site.url(A + "/NewsCategory/Index")))

    assert admin.post(site.url(A + "/NewsCategory/Sort"), data={"id": ids[1], "num": 1, "pid": pid}).json() is True
    assert site.sql("SELECT Id, Sort FROM NewsCategory WHERE IdParent = ? ORDER BY Id", (pid,)) == \
        [(ids[0], 2), (ids[1], 1)]

    answer = admin.post(site.url(A + "/NewsCategory/UpdateName"),
                        data={"name": "Name", "value": children[0], "pk": ids[1]}).json()
    assert answer["result"] is False and answer["alert"] == "Danh mục này đã tồn tại!"
    assert admin.post(site.url(A + "/NewsCategory/Active/%d" % ids[1])).json() == "status btn btn-circle btn-default"

    # Refused while it has children, or news.
    answer = admin.post(site.url(A + "/NewsCategory/Delete/%d" % pid)).json()
    assert answer["result"] is False
    assert answer["alert"] == "Vui lòng xóa hết danh mục con trước khi xóa danh mục này"
    news = site.sql("INSERT INTO News (IdCategory, Name, Active) VALUES (?, 'Tin', 1)", (ids[0],))
    answer = admin.post(site.url(A + "/NewsCategory/Delete/%d" % ids[0])).json()
    assert answer["result"] is False
    assert answer["alert"] == "Vui lòng xóa hết tin tức thuộc danh mục trước khi xóa danh mục này"
    assert admin.post(site.url(A + "/News/Delete/%d" % news)).json() is True
    for i in ids + [pid]:
        assert admin.post(site.url(A + "/NewsCategory/Delete/%d" % i)).json()["result"] is True
    assert site.sql("SELECT COUNT(*) FROM NewsCategory WHERE Name LIKE ?", ("%" + tag + "%",)) == [(0,)]


def test_news_create_edit_toggle_tips_page_and_delete(site, admin):
    tag = uid()
    category, name = "Meo %s" % tag, "Tin %s" % tag
    admin.post(site.url(A + "/NewsCategory/Create"), data={"Name": category, "NewsCategory": "-1"})
    cid = site.sql("SELECT Id FROM NewsCategory WHERE Name = ?", (category,))[0][0]
    r = admin.post(site.url(A + "/News/Create"),
                   data={"Name": name, "IdCategory": cid, "Summary": "Tóm tắt", "Description": "<p>Nội dung</p>",
                         "IsHot": "true"},
                   files=[("files", ("anh.png", png(), "image/png")), ("files", ("dau.txt", b"xyz", "text/plain"))])
    assert r.url.endswith(A + "/News") and name in words(r.text)
    nid, image, active, hot = site.sql("SELECT Id, Image, Active, IsHot FROM News WHERE Name = ?", (name,))[0]
    assert (active, hot) == (1, 1) and image.endswith("-anh.png")
    images = sizes(os.path.join(site.webroot, "Images", "news"), image)
    assert all(os.path.exists(f) for f in images)
    link = re.search(r'href="(/Files/news/%d/dau\.txt)"' % nid, admin.get(site.url(A + "/News/Edit/%d" % nid)).text)
    assert site.get(link.group(1)).text == "xyz"
    assert name in words(admin.get(site.url(A + "/News/Index?newsCateId=%d" % cid)).text)
    # Active news shows on the public tips page of its category.
    assert name in words(site.get("/meo-%s" % tag).text)

    r = admin.get(site.url(A + "/News/Edit/%d" % nid))
    form = dict(hidden(r.text), Name=name + " sửa", IdCategory=cid, Summary="", Description="<p>Mới</p>")
    r = admin.post(site.url(A + "/News/Edit"), data=form,
                   files=[("files", ("", b"", "application/octet-stream")), ("files", ("tai-lieu.txt", b"abc", "text/plain"))])
    assert name + " sửa" in words(r.text)
    assert site.sql("SELECT Image, AttachedFile, Active, IsHot FROM News WHERE Id = ?", (nid,)) == \
        [(image, "tai-lieu.txt", 1, None)]
    assert os.path.exists(os.path.join(site.webroot, "Files", "news", str(nid), "tai-lieu.txt"))

    assert admin.post(site.url(A + "/News/IsHot/%d" % nid)).json() == "IsHot btn btn-circle btn-warning"
    assert admin.post(site.url(A + "/News/Active/%d" % nid)).json() == "status btn btn-circle btn-default"
    assert name not in words(site.get("/meo-%s" % tag).text)
    assert admin.post(site.url(A + "/News/Delete/%d" % nid)).json() is True
    assert site.sql("SELECT COUNT(*) FROM News WHERE Id = ?", (nid,)) == [(0,)]
    assert not any(os.path.exists(f) for f in images + [os.path.join(site.webroot, "Files", "news", str(nid), "tai-lieu.txt")])
    admin.post(site.url(A + "/NewsCategory/Delete/%d" % cid))
