from conftest import text


def test_home_page_renders_with_header_and_footer(site):
    r = site.get("/")
    assert r.status_code == 200
    page = text(r.text)
    assert "Tên miền đẹp" in page
    assert "MireTec - Chợ tên miền và website" in page


def test_admin_login_page_renders(site):
    r = site.get("/tenmien/quan-tri")
    assert r.status_code == 200
    assert 'name="Username"' in r.text and 'name="Password"' in r.text


def test_admin_logs_in_and_reaches_admin_home(site):
    s = site.login()
    r = s.get(site.url("/tenmien/quan-tri/Home"))
    assert r.url.endswith("/tenmien/quan-tri/Home")
    page = text(r.text)
    assert "Trang quản trị" in page and "Đăng xuất" in page


def test_wrong_password_shows_login_failure(site):
    r = site.post("/tenmien/quan-tri", data={"Username": "admin", "Password": "wrong"})
    assert "Tên Đăng Nhập hoặc Mật Khẩu Không Đúng" in text(r.text)
    r = site.get("/tenmien/quan-tri/Home")
    assert "/tenmien/quan-tri" in r.url and 'name="Password"' in r.text
