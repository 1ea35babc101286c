"""Public site, browsing: the pages and blocks of MireTec.Controllers reached through their routes."""
import datetime
import re

from conftest import text, words

NOW = datetime.datetime.now()


def stamp(when=None):
    return (when or NOW).strftime("%Y-%m-%d %H:%M:%S")


def add_category(site, name):
    return site.sql("INSERT INTO Category (Name, Type, Sort, Active, DateCreate) VALUES (?, 1, 99, 1, ?)",
                    (name, stamp()))


def add_product(site, name, type_, cat, domain=None, **cols):
    row = dict(Name=name, DomainName=domain, IdCategory=cat, Type=type_, Price=1000, Viewer=0,
               Active=1, CreateBy=1, DateCreate=stamp(), Summary="Tóm tắt " + name)
    row.update(cols)
    keys = ", ".join(row)
    return site.sql("INSERT INTO Product (%s) VALUES (%s)" % (keys, ", ".join("?" * len(row))),
                    tuple(row.values()))


def add_news(site, cat, name, **cols):
    row = dict(IdCategory=cat, Name=name, Summary="Tóm tắt " + name, Description="<p>Nội dung %s</p>" % name,
               Active=1, IsHot=0, DateCreate=stamp())
    row.update(cols)
    return site.sql("INSERT INTO News (%s) VALUES (%s)" % (", ".join(row), ", ".join("?" * len(row))),
                    tuple(row.values()))


def page(site, path, session=None):
    r = (session or site.session()).get(site.url(path))
    assert r.status_code == 200, (path, r.status_code)
    return r


def top_page(site, pid, type_, size, flag="TopType"):
    """The page of a TopType (or other flag) list (active, of one type, in Id order) that holds product pid."""
    before = site.sql("SELECT COUNT(*) FROM Product WHERE Active = 1 AND %s = 1 AND Type = ? AND IsDeleted = 0"
                      " AND Id < ?" % flag, (type_, pid))[0][0]
    return before // size + 1


def main_html(html):
    """The page's main column, without the layout's side blocks."""
    return html[html.index('class="col-main"'):html.index('class="col-right"')]


def main(html):
    return text(main_html(html))


def test_home_page_gathers_its_blocks_and_pages_the_newest_posts(site):
    cat = add_category(site, "Pb Home")
    for i in range(10):
        add_product(site, "Pb home moi %02d" % i, 1, cat, "pbhome%02d.vn" % i)
    vip = add_product(site, "Pb home vip", 1, cat, "pbhomevip.vn", TopType=1)
    web = add_product(site, "Pb home web", 3, cat, "pbhomeweb.vn", TopType=1)
    add_product(site, "Pb home giao dien", 2, cat)
    r = page(site, "/")
    body = main(r.text)
    for block in ("Tin đăng mới", "Tên miền VIP", "Trang web nổi bật", "Giao diện đẹp", "Giao diện nổi bật",
                  "Tên miền xem nhiều", "Kho tên miền", "Dịch vụ tên miền", "Hỗ trợ trực tuyến"):
        assert block in body
    assert "Pb home giao dien" in body and "Pb home moi 09" in body
    # The VIP domains and the hot websites page with their own numbers.
    vips = main(page(site, "/?pageindexdm=%d" % top_page(site, vip, 1, 15)).text)
    assert "Pb home vip" in vips.split("Tên miền VIP")[1].split("Trang web nổi bật")[0]
    webs = main(page(site, "/?pageindexweb=%d" % top_page(site, web, 3, 8)).text)
    assert "Pb home web" in webs.split("Trang web nổi bật")[1].split("Giao diện đẹp")[0]
    whole = text(r.text)
    for block in ("Kiểm tra tên miền", "Thống kê truy cập", "Mẹo hay", "Chuyên mục"):
        assert block in whole
    # Nine a page, newest first: the first four of the ten added are on page 2.
    assert "Pb home moi 03" not in body.split("Tên miền VIP")[0]
    assert 'href="/?pageIndex=2"' in r.text
    second = main(page(site, "/?pageIndex=2").text).split("Tên miền VIP")[0]
    assert "Pb home moi 03" in second and "Pb home moi 04" not in second


def test_domains_directory_details_and_viewer_count(site):
    cat_x, cat_y = add_category(site, "Pb Ten Mien X"), add_category(site, "Pb Ten Mien Y")
    pid = add_product(site, "Zeta Pb Domain", 1, cat_x, "zetapb.vn", IsHot=1)
    add_product(site, "Alpha Pb Domain", 1, cat_x, "alphapb.vn")
    for i in range(20):
        add_product(site, "Pb page domain %02d" % i, 1, cat_y, "pbpage%02d.vn" % i)

    r = page(site, "/ten-mien-dep")
    assert 'href="/ten-mien-dep-pb-ten-mien-x-%d"' % cat_x in main_html(r.text)
    hot = main(page(site, "/ten-mien-dep?pageIndex=%d" % top_page(site, pid, 1, 12, "IsHot")).text)
    assert "Zeta Pb Domain" in hot.split("Tên miền nổi bật")[1]

    x = main(page(site, "/ten-mien-dep-pb-ten-mien-x-%d" % cat_x).text)
    assert "Zeta Pb Domain" in x and "Pb page domain" not in x
    y = main(page(site, "/ten-mien-dep-pb-ten-mien-y-%d" % cat_y).text)
    assert "Zeta Pb Domain" not in y
    # Letter filter, and 20 a page: the oldest of the 21 in Y is alone on page 2.
    z = main(page(site, "/ten-mien-dep-pb-ten-mien-x-%d?firstchar=Z" % cat_x).text)
    assert "Zeta Pb Domain" in z and "Alpha Pb Domain" not in z
    add_product(site, "Pb page domain 20", 1, cat_y, "pbpage20.vn")
    y1 = page(site, "/ten-mien-dep-pb-ten-mien-y-%d" % cat_y).text
    assert "Pb page domain 00" not in main(y1)
    assert 'href="/ten-mien-dep-pb-ten-mien-y-%d?pageIndex=2"' % cat_y in y1
    y2 = main(page(site, "/ten-mien-dep-pb-ten-mien-y-%d?pageIndex=2" % cat_y).text)
    assert "Pb page domain 00" in y2 and "Pb page domain 01" not in y2

    first, last = site.sql("SELECT FirstName, LastName FROM User WHERE Id = 1")[0]
    d = page(site, "/ten-mien/zeta-pb-domain-%d" % pid).text
    assert "Alpha Pb Domain" in main(d) and "%s %s" % (first, last) in main(d)
    assert 'href="/ten-mien-dep-pb-ten-mien-y-%d"' % cat_y in d  # LeftDirectory
    page(site, "/ten-mien/zeta-pb-domain-%d" % pid)
    assert site.sql("SELECT Viewer FROM Product WHERE Id = ?", (pid,))[0][0] == 2
    # An unknown id is not found, with neither the error page nor the stack trace.
    r = site.get("/ten-mien/khong-co-999999")
    assert r.status_code == 404 and "Xin lỗi" not in r.text and "Exception" not in r.text
    # An id that is no number fails the action's binding: the site's error page, no stack trace.
    r = site.get("/Domain/Details?id=abc")
    assert r.status_code == 500 and "Xin lỗi" in main(r.text) and "Exception" not in r.text


def test_websites_directory_details_and_hot_list(site):
    cat_x, cat_y = add_category(site, "Pb Web X"), add_category(site, "Pb Web Y")
    pid = add_product(site, "Pb Web Shop", 3, cat_x, "pbwebshop.vn", TopType=1)
    ranked = add_product(site, "Pb Web Khac", 3, cat_y, "vnexpress.net")
    add_product(site, "Pb Domain Not Web", 1, cat_x, "pbnotweb.vn")
    r = page(site, "/trang-web-vang?pageIndex=%d" % top_page(site, pid, 3, 8))
    assert "Pb Web Shop" in main(r.text) and 'href="/trang-web-vang-pb-web-x-%d"' % cat_x in main_html(r.text)
    x = main(page(site, "/trang-web-vang-pb-web-x-%d" % cat_x).text)
    assert "Pb Web Shop" in x and "Pb Web Khac" not in x and "Pb Domain Not Web" not in x
    assert "Pb Web Shop" not in main(page(site, "/trang-web-vang-pb-web-x-%d?firstchar=A" % cat_x).text)
    d = page(site, "/trang-web/pb-web-shop-%d" % pid).text
    assert "pbwebshop.vn" in main(d) and 'href="/trang-web-vang-pb-web-y-%d"' % cat_y in d
    assert "Google PageRank: -1 · Alexa Rank: -1" in words(main_html(d))
    assert "Google PageRank: 7 · Alexa Rank: 6" in words(main_html(page(site, "/trang-web/pb-web-khac-%d" % ranked).text))
    assert site.sql("SELECT Viewer FROM Product WHERE Id = ?", (pid,))[0][0] == 1


def test_themes_directory_details_and_blocks(site):
    cat_x, cat_y = add_category(site, "Pb Theme X"), add_category(site, "Pb Theme Y")
    nice = add_product(site, "Pb Theme Nice", 2, cat_x, TopType=1)
    add_product(site, "Pb Theme Hot", 2, cat_y, IsHot=1)
    r = main(page(site, "/giao-dien-dep?pageIndex=%d" % top_page(site, nice, 2, 9)).text)
    assert "Pb Theme Nice" in r.split("Giao diện nổi bật")[0]
    # HotInterface: the first five hot themes.
    hot = site.sql("SELECT Name FROM Product WHERE IsHot = 1 AND Type = 2 AND IsDeleted = 0 ORDER BY Id LIMIT 1")[0][0]
    assert hot in r.split("Giao diện nổi bật")[1]
    x = main(page(site, "/giao-dien-dep-pb-theme-x-%d" % cat_x).text)
    assert "Pb Theme Nice" in x and "Pb Theme Hot" not in x
    d = page(site, "/giao-dien/pb-theme-nice-%d" % nice).text
    assert "Pb Theme Nice" in main(d) and 'href="/giao-dien-dep-pb-theme-y-%d"' % cat_y in d
    assert site.sql("SELECT Viewer FROM Product WHERE Id = ?", (nice,))[0][0] == 1


def test_classified_ads_by_category_and_all(site):
    cat_x, cat_y = add_category(site, "Pb Rao X"), add_category(site, "Pb Rao Y")
    pid = add_product(site, "Pb Rao Ban Xe", 4, cat_x)
    add_product(site, "Pb Rao Khac", 4, cat_y)
    x = page(site, "/tin-rao-vat-pb-rao-x-%d" % cat_x).text
    assert "Pb Rao Ban Xe" in main(x) and "Pb Rao Khac" not in main(x)
    assert 'href="/tin-rao-vat-pb-rao-y-%d"' % cat_y in x  # the ads directory
    every = main(page(site, "/tin-rao-vat-tat-ca-0").text)
    assert "Pb Rao Ban Xe" in every and "Pb Rao Khac" in every
    for i in range(20):
        add_product(site, "Pb rao trang %02d" % i, 4, cat_y)
    assert "Pb Rao Khac" not in main(page(site, "/tin-rao-vat-tat-ca-0").text)
    assert "Pb Rao Khac" in main(page(site, "/tin-rao-vat-tat-ca-0?pageIndex=2").text)
    d = main(page(site, "/tin-rao-vat/pb-rao-ban-xe-%d" % pid).text)
    assert "Tóm tắt Pb Rao Ban Xe" in d
    assert site.sql("SELECT Viewer FROM Product WHERE Id = ?", (pid,))[0][0] == 1
    assert site.get("/tin-rao-vat/khong-co-999999").status_code == 404


def test_domain_warehouse_pages_by_type(site):
    # Dated far ahead so that they open the lists, which run newest date first, then by name.
    for i in range(1, 37):
        site.sql("INSERT INTO DomainWarehouse (DomainName, Name, Type, ExpiredDate) VALUES (?, ?, 2, ?)",
                 ("pb-wh-%02d.com" % i, "Kho %d" % i, "2099-12-31 00:00:00"))
    site.sql("INSERT INTO DomainWarehouse (DomainName, Name, Type, RegisterDate) VALUES (?, ?, 1, ?)",
             ("pb-wh-new.com", "Kho moi", "2099-12-31 00:00:00"))
    p1 = page(site, "/ten-mien-het-han/2/1").text
    assert "pb-wh-35.com" in main(p1) and "pb-wh-36.com" not in main(p1)
    assert 'href="/ten-mien-het-han/2/2"' in p1
    p2 = main(page(site, "/ten-mien-het-han/2/2").text)
    assert "pb-wh-36.com" in p2 and "pb-wh-35.com" not in p2 and "pb-wh-new.com" not in p2
    new = main(page(site, "/ten-mien-moi-dang-ky/1/1").text)
    assert "pb-wh-new.com" in new and "pb-wh-01.com" not in new
    # GetWarehouseDomain on the home page: each list with a link to its pages.
    home = page(site, "/").text
    assert "pb-wh-new.com" in text(home) and "pb-wh-01.com" in text(home)
    assert 'href="/ten-mien-moi-dang-ky/1/1"' in home and 'href="/ten-mien-het-han/2/1"' in home


def test_search_from_the_layout_form(site):
    cat = add_category(site, "Pb Search")
    add_product(site, "Pb Sai Gon Xanh", 1, cat, "pbsaigon.vn")
    add_product(site, "Pb Sai Gon Xanh rao", 4, cat)
    home = page(site, "/").text
    form = re.search(r'<form class="search" action="([^"]+)" method="get">(.*?)</form>', home, re.S)
    assert form.group(1) == "/Module/Search"
    assert all('name="%s"' % f in form.group(2) for f in ("keyword", "type", "pageindex"))
    found = main(page(site, "/Module/Search?keyword=Sài+Gòn+Xanh&type=0&pageindex=1").text)
    assert "Pb Sai Gon Xanh" in found and "Pb Sai Gon Xanh rao" in found
    domains = main(page(site, "/Module/Search?keyword=sài+gòn+xanh&type=1&pageindex=1").text)
    assert "Pb Sai Gon Xanh" in domains and "Pb Sai Gon Xanh rao" not in domains
    assert "Pb Sai Gon Xanh" not in main(page(site, "/Module/Search?keyword=Hà+Nội&type=0").text)
    every = main(page(site, "/Module/Search?keyword=*&type=4&pageindex=1").text)
    assert "Pb Sai Gon Xanh rao" in every


def test_tips_list_details_and_side_column(site):
    cat = site.sql("INSERT INTO NewsCategory (Name, IdParent, Sort, Active) VALUES ('Pb Meo Hay', 1, 9, 1)")
    nid = add_news(site, cat, "Pb Bai Meo", IsHot=1, DateCreate="2099-01-01 00:00:00")
    add_news(site, cat, "Pb Bai An", Active=0)
    r = page(site, "/pb-meo-hay").text
    assert "Pb Bai Meo" in main(r) and "Pb Bai An" not in main(r)
    assert 'href="/pb-meo-hay/pb-bai-meo-%d"' % nid in r
    d = page(site, "/pb-meo-hay/pb-bai-meo-%d" % nid).text
    assert "Nội dung Pb Bai Meo" in main(d)
    # The tips column of every page: the news categories (RenderNewsCat) and the hot tips (BlogLeft).
    side = text(d[d.index('class="col-right"'):])
    assert "Pb Meo Hay" in side and "Pb Bai Meo" in side


def test_visitor_block_counts(site):
    def counts():
        block = text(page(site, "/trang-web-vang").text).split("Thống kê truy cập")[1]
        return {k.strip(): int(v) for k, v in re.findall(r"([^\d:]+): (\d+)", block)}
    before = counts()
    yesterday = (NOW - datetime.timedelta(days=1)).replace(hour=12, minute=0)
    last_month = (NOW.replace(day=1) - datetime.timedelta(days=1)).replace(day=15, hour=12)
    site.sql("INSERT INTO Visitor (Time) VALUES (?), (?), (?)", (stamp(yesterday), stamp(yesterday), stamp(last_month)))
    after = counts()
    assert after["Hôm qua"] == before["Hôm qua"] + 2
    assert after["Tháng trước"] == before["Tháng trước"] + 1
    assert after["Hôm nay"] >= before["Hôm nay"] + 1  # each new session is a visit
    assert after["Tổng cộng"] >= before["Tổng cộng"] + 4
    assert after["Đang trực tuyến"] >= 1


def test_site_blocks_ads_footer_and_header(site):
    now = NOW
    sql = "INSERT INTO SliderPartner (Title, Link, Position, Type, DatePost, DateExpire) VALUES (?, ?, ?, ?, ?, ?)"
    day = datetime.timedelta(days=1)
    site.sql(sql, ("Pb Left Ad", "http://left.example", 1, 1, stamp(now - day), stamp(now + day)))
    site.sql(sql, ("Pb Old Ad", "http://old.example", 1, 1, stamp(now - 3 * day), stamp(now - day)))
    # The admin leaves Type empty.
    site.sql(sql, ("Pb Main Ad", "http://main.example", 2, None, stamp(now - day), stamp(now + day)))
    site.sql(sql, ("Pb Right Ad", "http://right.example", 3, 1, stamp(now - day), stamp(now + day)))
    add_news(site, 2, "Pb cau hoi footer")
    add_news(site, 3, "Pb blog footer")
    old = dict(site.sql("SELECT Id, Value FROM Config WHERE Id IN ('ColorMenu', 'Logo')"))
    site.sql("UPDATE Config SET Value = '#a1b2c3' WHERE Id = 'ColorMenu'")
    site.sql("UPDATE Config SET Value = 'pb-logo.png' WHERE Id = 'Logo'")
    try:
        html = page(site, "/").text
    finally:
        for k, v in old.items():
            site.sql("UPDATE Config SET Value = ? WHERE Id = ?", (v, k))
    assert "background:#a1b2c3" in html and 'src="/Images/Logo/pb-logo.png"' in html
    left = text(html[html.index('class="col-left"'):html.index('class="col-main"')])
    assert "Pb Left Ad" in left and "Pb Old Ad" not in text(html)
    assert "Pb Main Ad" in main(html)
    assert "Pb Right Ad" in text(html[html.index('class="col-right"'):])
    footer = text(html[html.index('class="footer-blocks"'):])
    about = site.sql("SELECT Value FROM Module WHERE Id = 3")[0][0]
    assert text(about).strip() in footer
    question = site.sql("SELECT Name FROM News WHERE IdCategory = 2 ORDER BY Id LIMIT 1")[0][0]
    blog = site.sql("SELECT Name FROM News WHERE IdCategory = 3 ORDER BY Id LIMIT 1")[0][0]
    news_cat = site.sql("SELECT Name FROM NewsCategory WHERE IdParent = 1 ORDER BY Id LIMIT 1")[0][0]
    assert question in footer.split("Hỏi đáp")[1] and blog in footer.split("Blog")[1]
    assert news_cat in footer.split("Blog")[0]


def test_switch_between_mobile_and_desktop(site):
    s = site.session()
    desktop = page(site, "/ten-mien-dep", s).text
    link = re.search(r'href="(/ViewSwitcher/SwitchView\?mobile=True[^"]*)"', desktop).group(1)
    r = s.get(site.url(link.replace("&amp;", "&")))
    assert r.url.endswith("/ten-mien-dep")
    assert "/Content/Site.Mobile.css" in r.text and "Giao diện máy tính" in r.text
    assert "/Content/Site.Mobile.css" in page(site, "/", s).text
    back = re.search(r'href="(/ViewSwitcher/SwitchView\?mobile=False[^"]*)"', r.text).group(1)
    r = s.get(site.url(back.replace("&amp;", "&")))
    assert "/Content/Site.Mobile.css" not in r.text and "Giao diện di động" in r.text


def test_ask_a_question_from_the_tips_pages(site):
    tips = page(site, "/hoi-dap").text
    form = re.search(r'<form class="question" action="([^"]+)" method="post">(.*?)</form>', tips, re.S)
    assert form.group(1) == "/Tip/AddQuestion" and 'name="Name"' in form.group(2)
    r = site.post("/Tip/AddQuestion", data={"Name": "Pb câu hỏi về tên miền?"})
    assert r.status_code == 200
    assert "Đăng câu hỏi thành công" in main(r.text)
    assert site.sql("SELECT IdCategory FROM News WHERE Name = ?", ("Pb câu hỏi về tên miền?",)) == [(2,)]


def test_routes_reach_controller_actions_and_the_warehouse(site):
    # Two- and three-segment controller/action URLs reach the Default route ...
    assert "Kết quả tìm kiếm" in main(page(site, "/Module/Search?keyword=pbroute").text)
    assert "Kết quả tìm kiếm" in main(page(site, "/Module/Search/1?keyword=pbroute").text)
    # ... while {name}/{number}/{page} still reaches the warehouse.
    assert "Tên miền hết hạn" in main(page(site, "/bat-ky/2/1").text)
    assert "Tên miền mới đăng ký" in main(page(site, "/bat-ky/1").text)
