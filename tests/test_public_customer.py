"""Public site: posting an item as a customer, the activation mail, drafts, the domain check and
the page-rank lookups (answered by the stand-in proxy, stubs/lookup-proxy/data.json)."""
import re
import uuid

from conftest import mails, text, uid, words

ADD = "/them-bai-dang"


def post_item(site, s, **fields):
    """Posts the CustomerAddDomain form as its script does, then shows the page it reloads."""
    data = dict(Type="1", IdCategory="1", Name="Tên miền đẹp", Price="1,500,000", Summary="Mô tả")
    data.update(fields)
    answer = s.post(site.url(ADD), data=data)
    assert answer.status_code == 200
    return text(s.get(site.url(ADD)).text)


def products(site, domain):
    return site.sql("SELECT IdCustomer, Price, Active FROM Product WHERE DomainName = ?", (domain,))


def activation_link(site, address):
    for to, body in mails(site):
        if to == address:
            return re.search(r'href="([^"]+)"', body).group(1)
    return None


def test_add_domain_page_has_the_form_the_action_reads(site):
    r = site.get(ADD)
    assert r.status_code == 200
    for name in ("DomainName", "Name", "Price", "Email", "Password", "Type", "IdCategory", "Summary"):
        assert 'name="%s"' % name in r.text
    assert "Du lịch" in text(r.text)


def test_new_customer_posts_gets_mail_and_activates(site):
    address = "new" + uid() + "@example.com"
    first, second = "a" + uid() + ".com", "b" + uid() + ".com"
    s = site.session()
    page = post_item(site, s, DomainName=first, Email=address, Password="matkhau1")
    assert "Đăng Ký tài khoản tại trang web của chúng tôi Thành Công" in page
    (customer_id, name, active, joined), = site.sql(
        "SELECT Id, Name, Active, DateJoin FROM Customer WHERE Email = ?", (address,))
    assert (name, active, joined) == (address, 0, None)
    assert products(site, first) == [(customer_id, 1500000.0, 1)]

    # Not yet activated: a second post is refused.
    page = post_item(site, site.session(), DomainName=second, Email=address, Password="matkhau1")
    assert "chỉ được phép đăng 1 bài" in page
    assert products(site, second) == []

    link = activation_link(site, address)
    assert link and "/Customer/Active?code=" in link
    page = text(site.session().get(link).text)
    assert "đã được kích hoạt" in page
    (active, joined), = site.sql("SELECT Active, DateJoin FROM Customer WHERE Id = ?", (customer_id,))
    assert active == 1 and joined is not None

    # Active now: the account posts, and the session carries it to the next post without a login.
    s = site.session()
    page = post_item(site, s, DomainName=second, Email=address, Password="matkhau1")
    assert "Bạn đã đăng tin thành công." in page
    third = "c" + uid() + ".com"
    page = post_item(site, s, DomainName=third, Email="", Password="")
    assert "Bạn đã đăng tin thành công." in page
    assert products(site, second)[0][0] == customer_id and products(site, third)[0][0] == customer_id

    # The link works once: the account is no longer a never-activated one.
    assert "Mã kích hoạt không đúng" in text(site.session().get(link).text)


def test_post_refused_for_locked_unactivated_wrong_password_and_blank(site):
    # A password as the site stores it, taken from an account created through the action.
    seed = "seed" + uid() + "@example.com"
    post_item(site, site.session(), DomainName="s" + uid() + ".com", Email=seed, Password="matkhau2")
    (password,), = site.sql("SELECT Password FROM Customer WHERE Email = ?", (seed,))

    locked = "locked" + uid() + "@example.com"
    site.sql("INSERT INTO Customer (IdCustomer, Name, Email, Password, Active, DateJoin) VALUES (?, ?, ?, ?, 0, ?)",
             (str(uuid.uuid4()), locked, locked, password, "2026-01-01 00:00:00"))
    domain = "l" + uid() + ".com"
    assert "Tài khoản bạn đã bị khóa" in post_item(site, site.session(), DomainName=domain, Email=locked, Password="matkhau2")

    assert "Email hoặc mật khẩu bạn nhập không đúng" in post_item(
        site, site.session(), DomainName=domain, Email=seed, Password="sai")
    assert "Vui lòng nhập đầy đủ thông tin!" in post_item(site, site.session(), DomainName=domain, Email=seed, Password="")
    assert "Vui lòng nhập đầy đủ thông tin!" in post_item(site, site.session(), DomainName=domain, Email="", Password="x")
    assert products(site, domain) == []

    # Never activated and nothing posted yet: its first post goes through, the second does not.
    waiting = "wait" + uid() + "@example.com"
    site.sql("INSERT INTO Customer (IdCustomer, Name, Email, Password, Active) VALUES (?, ?, ?, ?, 0)",
             (str(uuid.uuid4()), waiting, waiting, password))
    assert "Bạn đã đăng tin thành công." in post_item(site, site.session(), DomainName=domain, Email=waiting, Password="matkhau2")
    other = "w" + uid() + ".com"
    assert "chỉ được phép đăng 1 bài" in post_item(site, site.session(), DomainName=other, Email=waiting, Password="matkhau2")
    assert len(products(site, domain)) == 1 and products(site, other) == []
    # The login check behind the form is no action of its own.
    assert site.get("/Domain/Customerlogin", params={"email": seed, "password": "matkhau2"}).status_code == 404


def test_domain_format_and_already_posted_checks(site):
    address = "fmt" + uid() + "@example.com"
    assert "Lỗi định dạng tên miền!" in post_item(site, site.session(), DomainName="khong hop le", Email=address, Password="x")
    assert site.sql("SELECT Id FROM Customer WHERE Email = ?", (address,)) == []

    domain = "dup" + uid() + ".vn"
    post_item(site, site.session(), DomainName=domain, Email=address, Password="x")
    page = post_item(site, site.session(), DomainName=domain, Email="o" + uid() + "@example.com", Password="x")
    assert "Tên miền bạn đã được đăng từ trước" in page
    assert len(products(site, domain)) == 1


def test_draft_is_kept_for_the_post_form(site):
    s = site.session()
    domain = "draft" + uid() + ".net"
    r = s.post(site.url("/Domain/AddDrafts"), data={"DomainName": domain, "Name": "Bản nháp", "Price": "900000",
                                                    "Type": "1", "IdCategory": "2", "Summary": "Ghi chú nháp"})
    assert "Hãy đăng ký thành viên để đăng bán tên miền của bạn" in text(r.text)
    page = s.get(site.url(ADD)).text
    assert 'value="%s"' % domain in page and "Ghi chú nháp" in text(page)
    assert re.search(r'<option value="2" selected', page)
    assert products(site, domain) == []


def test_check_domain_taken_and_free(site):
    page = site.get("/CheckDomain/Index").text
    assert 'name="domainformclient"' in page and 'id="comvnbox"' in page and 'id="netvnbox"' not in page
    more = site.get("/kiem-tra-nhieu-ten-mien-hon?domainName=vnexpress").text
    assert 'id="netvnbox"' in more and 'value="vnexpress"' in more

    taken = site.post("/CheckDomain/CheckDomain", data={"domainformclient": "vnexpress", "content": "net"}).json()
    assert taken["status"] == "True" and "Registrar:" in taken["whois"]
    assert (taken["domain"], taken["content"], taken["link"], taken["contenshow"]) == (
        "vnexpress.net", "net", "netlink", "netbox")
    name = "free" + uid()
    free = site.post("/CheckDomain/CheckDomain", data={"domainformclient": name, "content": "com.vn"}).json()
    assert (free["status"], free["whois"], free["domain"], free["content"]) == ("False", "", name + ".com.vn", "comvn")


def test_page_rank_known_and_unknown(site):
    s = site.session()
    page = words(s.post(site.url("/Module/PageRank"), data={"domain": "vnexpress.net"}).text)
    assert "Google PageRank của vnexpress.net: 7" in page and "Alexa Rank của vnexpress.net: 6" in page
    unknown = "none" + uid() + ".net"
    page = words(s.post(site.url("/Module/PageRank"), data={"domain": unknown}).text)
    assert "Google PageRank của %s: -1" % unknown in page and "Alexa Rank của %s: -1" % unknown in page

    alexa = re.search(r'<a href="([^"]+)">Kiểm tra Alexa Rank</a>', site.get("/").text).group(1)
    assert "Alexa Rank của matbao.vn: 310" in words(site.post(alexa, data={"domain": "matbao.vn"}).text)
    assert site.get("/Web/PageRankGoogle?domain=matbao.vn").text == "5"
    assert site.get("/Web/PageRankAlexe?domain=google.com").text == "1"
    assert site.get("/Web/PageRankGoogle?domain=" + unknown).text == "-1"
    assert site.get("/Web/PageRankAlexe?domain=" + unknown).text == "-1"
