/*
 * Admin actions for roles: listing, creating, renaming and deleting them, and choosing which menus
 * each role may use. Every action works through the one unitOfWork held by the controller, reading
 * and writing through its RoleRepository, RoleMenuRepository and MenuRepository. Details splits
 * the active menus into those not yet linked to the role and those linked to it. It turns each set
 * into HTML list markup with GetTreeView and hands both strings to the view. AssignFunction first
 * runs CheckRequiredMethod on the posted menu ids, then replaces the role's menu links and stores
 * the role description. It answers with JSON in two different shapes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using MireTec.DAL;
using MireTec.Models;
using System.Text;
using MireTec.Common;
using RenroBex.iCare.UI.Model;
namespace MireTec.Areas.Admin.Controllers
{
    public class RoleController : BaseController
    {
        /// <summary>
        /// Every action reaches its repositories through this one instance, so in Delete and
        /// AssignFunction the changes made through RoleMenuRepository come before a single Save
        /// called on RoleRepository.
        /// </summary>
        private UnitOfWork unitOfWork;

        /// <summary>
        /// Builds its own UnitOfWork; the other constructor takes one from the caller instead.
        /// </summary>
        public RoleController()
            : this(new UnitOfWork())
        {
        }

        public RoleController(UnitOfWork uow)
        {
            unitOfWork = uow;
        }

        public ActionResult Index()
        {
            var roles = unitOfWork.RoleRepository.GetRoles();

            return View(roles);

        }

        /// <summary>
        /// Stores a new role with only a name and a creation time from the posted form. It answers
        /// with a path as a JSON string instead of a redirect, which leaves navigation to the
        /// client that posted.
        /// </summary>
        [HttpPost]
        public JsonResult Create(FormCollection form)
        {
            Role r = new Role();
            r.Name = form["Name"];
            r.DateCreate = DateTime.Now;
            unitOfWork.RoleRepository.InsertRole(r);
            unitOfWork.RoleRepository.Save();
            return Json("/tenmien/quan-tri/Role");
        }

        /// <summary>
        /// Renames role pk to the trimmed value and answers with an AlertModel in both outcomes.
        /// The name check ignores case and skips the role being renamed. So role 4 named Admin may
        /// become ADMIN, but admin is refused when another role is already called Admin.
        /// </summary>
        [HttpPost]
        public JsonResult UpdateName(FormCollection form)
        {
            var name = form["name"].Trim();
            var value = form["value"].Trim();
            // int.Parse throws if pk is missing or not a number, and nothing here catches that.
            var pk = int.Parse(form["pk"]);
            bool checkExits = unitOfWork.RoleRepository.GetRoles().Any(r => r.Name.ToLower() == value.ToLower() && r.RoleId != pk);
            if (checkExits)
            {
                var alert = new AlertModel { result = false, alert = "Role này đã tồn tại!" };
                return Json(alert, JsonRequestBehavior.AllowGet);
            }
            Role role = unitOfWork.RoleRepository.GetRoleByID(pk);
            role.Name = value;
            role.DateUpdate = DateTime.Now;
            // The updater id comes from the UserModel kept in Session under User; the cast needs a
            // signed-in user stored there.
            role.UpdateBy = ((UserModel)Session["User"]).Id;
            unitOfWork.RoleRepository.UpdateRole(role);
            unitOfWork.RoleRepository.Save();
            var a = new AlertModel { result = true, alert = "Cập nhật thành công!" };
            return Json(a, JsonRequestBehavior.AllowGet);
        }
        
        /// <summary>
        /// Refuses, with result false, a role that does not exist or one that still has users.
        /// Otherwise it removes the role's menu links, then the role, and saves once.
        /// </summary>
        [HttpPost]
        public ActionResult Delete(int id)
        {
            var alert = new AlertModel();
            var role = unitOfWork.RoleRepository.GetRoleByID(id);
            if (role == null)
            {
                alert.result = false;
                alert.alert = "Role này không tồn tại!";
                return Json(alert, JsonRequestBehavior.AllowGet);
            }
            if (role.Users.ToList().Count > 0)
            {
                alert.result = false;
                alert.alert = "Vui lòng xóa hết user thuộc role trước khi xóa role này";
                return Json(alert, JsonRequestBehavior.AllowGet);
            }
            // The links go first so that no RoleMenu row still names the role once it is removed.
            unitOfWork.RoleMenuRepository.DeleteRoleMenuByRole(id);
            unitOfWork.RoleRepository.DeleteRole(id);
            unitOfWork.RoleRepository.Save();
            alert.result = true;
            alert.alert = "Thành công";
            return Json(alert, JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// Callable only from inside a view, not by URL; the roles go out both as the model and as
        /// ViewBag.RoleList.
        /// </summary>
        [ChildActionOnly]
        public PartialViewResult RoleList()
        {
            var roles = unitOfWork.RoleRepository.GetRoles();

            ViewBag.RoleList = roles;
            return PartialView(roles);
        }

        /// <summary>
        /// A missing role gives 404. Any exception while the two menu lists are built sends the
        /// user to Home Index instead.
        /// </summary>
        public ActionResult Details(int id)
        {
            try
            {
                Role role = unitOfWork.RoleRepository.GetRoleByID(id);
                if (role == null)
                {
                    return HttpNotFound();
                }

                ViewBag.ListAvailableFunction = GetAvailableFunction(role.RoleId);
                ViewBag.ListAssignedFunction = GetAssignedFunction(role.RoleId);

                return View(role);
            }
            catch (Exception)
            {

                return RedirectToAction("Index", "Home");
            }
        }

        /// <summary>
        /// Returns the active menus that are not linked to the role, in ShowOrder order. This
        /// filter differs from GetAssignedFunction's only by the negated Contains, so each active
        /// menu lands in exactly one of the two lists.
        /// </summary>
        private String GetAvailableFunction(int roleId)
        {
            List<ModuleMenuNode> items = new List<ModuleMenuNode>();
            try
            {
                var listRoleMenu = unitOfWork.RoleMenuRepository.GetRoleMenus(roleId).Select(m => m.MenuId);
                foreach (Menu menu in unitOfWork.MenuRepository.GetMenus().Where(m => !listRoleMenu.Contains(m.MenuId) && m.IsActive == true).OrderBy(m => m.ShowOrder))
                {
                    items.Add(new ModuleMenuNode(menu));
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return GetTreeView(items);
        }

        /// <summary>
        /// Same selection as GetAvailableFunction, but keeping the menus whose id is among the
        /// role's links.
        /// </summary>
        private String GetAssignedFunction(int roleId)
        {
            List<ModuleMenuNode> items = new List<ModuleMenuNode>();
            try
            {
                var listRoleMenu = unitOfWork.RoleMenuRepository.GetRoleMenus(roleId).Select(m => m.MenuId);
                foreach (Menu menu in unitOfWork.MenuRepository.GetMenus().Where(m=>listRoleMenu.Contains(m.MenuId) && m.IsActive==true).OrderBy(m=>m.ShowOrder))
                {
                    items.Add(new ModuleMenuNode(menu));
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return GetTreeView(items);
        }

        /// <summary>
        /// Builds nested li markup by walking the tree breadth-first from the bottom up, so every
        /// child has its InnerHtml set before its parent reads it. An empty list or any exception
        /// yields an empty string.
        /// </summary>
        private String GetTreeView(List<ModuleMenuNode> items)
        {
            try
            {
                if (items.Count == 0)
                {
                    return string.Empty;
                }

                // The root holds an empty ModuleMenuNode only to carry the joined markup that is
                // returned at the end.
                SimpleTree root = new SimpleTree();
                root.ModuleMenu = new ModuleMenuNode();
                foreach (ModuleMenuNode item in items)
                {
                    // Every menu is added straight under the root, so every menu node has depth 1.
                    root.Children.Add(item);
                }

                foreach (SimpleTreeNode node in root.GetEnumerable(TreeTraversalType.BreadthFirst, TreeTraversalDirection.BottomUp))
                {
                    // A leaf becomes a single li. Nodes deeper than 1 get class disabled_node and
                    // gray text, and depth 1 nodes get enabled_node. Titles are HTML-encoded; menu
                    // ids are written as they are.
                    if (node.Children.Count == 0)
                    {
                        if (node.Depth > 1)
                        {
                            node.ModuleMenu.InnerHtml = string.Format("<li id='{0}' class='disabled_node'><a href='#' style='color:gray'>{1}</a></li>", node.ModuleMenu.MenuId, HttpUtility.HtmlEncode(node.ModuleMenu.Title));
                        }
                        else
                        {
                            node.ModuleMenu.InnerHtml = string.Format("<li id='{0}' class='enabled_node'><a href='#'>{1}</a></li>", node.ModuleMenu.MenuId, HttpUtility.HtmlEncode(node.ModuleMenu.Title));
                        }
                        continue;
                    }

                    // An inner node joins its children's li markup in order and wraps it in a ul
                    // inside its own li.
                    StringBuilder sb = new StringBuilder();
                    foreach (SimpleTreeNode child in node.Children)
                    {
                        sb.Append(child.ModuleMenu.InnerHtml);  // add children li
                    }
                    
                    String li = string.Empty;
                    // Depth 0 is only the root, which adds no li of its own and just passes on its
                    // children's joined markup.
                    if (node.Depth != 0)
                    {
                        if (node.Depth > 1)
                        {
                            li = string.Format(
                                "<li id='{0}' class='disabled_node'><a href='#' style='color:gray'>{1}</a>{2}</li>",
                                node.ModuleMenu.MenuId,
                                HttpUtility.HtmlEncode(node.ModuleMenu.Title),
                                string.Format("<ul>{0}</ul>", sb.ToString()));    // add children ul
                        }
                        else
                        {
                            li = string.Format(
                                "<li id='{0}' class='enabled_node'><a href='#'>{1}</a>{2}</li>",
                                node.ModuleMenu.MenuId,
                                HttpUtility.HtmlEncode(node.ModuleMenu.Title),
                                string.Format("<ul>{0}</ul>", sb.ToString()));
                        }
                    }
                    else  // if it is root node
                    {
                        li = sb.ToString();
                    }
                    node.ModuleMenu.InnerHtml = li;
                }

                return root.ModuleMenu.InnerHtml;
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Replaces the role's menu links with the menus in funcids, an underscore-joined id list,
        /// and sets the role description. A missing required menu answers with
        /// CheckRequiredMethod's dictionary. A duplicate id or any exception answers with an array
        /// of error and message. Success gives an array of success and an empty string.
        /// </summary>
        [HttpPost]
        public ActionResult AssignFunction(string roleid, string funcids, string description)
        {
            try
            {
                Dictionary<string, string> listError = CheckRequiredMethod(funcids);
                if (listError.Count > 0)
                    return Json(listError);
                UserModel user = (UserModel)Session["User"];
                var parsedRoleId = int.Parse(roleid);
                // The old links are cleared before the new ones are added, so the role ends with
                // the posted set rather than a union with its earlier menus.
                unitOfWork.RoleMenuRepository.DeleteRoleMenuByRole(parsedRoleId);
                string[] ids = funcids.Split('_');
                List<string> listIDFunction = new List<string>();
                listIDFunction.AddRange(ids);
                // Keeps every id that occurs more than once, including the last segment. For
                // 3_5_3_ the split gives 3, 5, 3 and an empty string, which leaves 3 and 3, so the
                // request fails.
                listIDFunction = listIDFunction.Where(x => listIDFunction.Where(y => y == x).ToList().Count > 1).ToList();

                object[] obj = new Object[] { JsonMessageType.error, "Lỗi chỉnh sửa role" };
                if (listIDFunction.Count > 0)
                {
                    return Json(obj);
                }
                // The last segment is never used: 3_5_7_ splits into four entries, and the empty
                // one after the final underscore is not parsed.
                for (int i = 0; i < ids.Length - 1; i++)
                {
                    // A link is inserted only when none exists yet for this role and menu.
                    IEnumerable<RoleMenu> r = unitOfWork.RoleMenuRepository.GetRoleMenus().Where(m => m.MenuId == int.Parse(ids[i]) && m.RoleId == parsedRoleId);
                    if (r.Count() == 0)
                    {
                        RoleMenu rm = new RoleMenu();
                        rm.RoleId = parsedRoleId;
                        rm.MenuId = int.Parse(ids[i]);
                        unitOfWork.RoleMenuRepository.InsertRoleMenu(rm);
                    }
                }
                Role role = unitOfWork.RoleRepository.GetRoleByID(parsedRoleId);
                role.Description = description;
                // Save is called once, after the inserts and the description change.
                unitOfWork.RoleRepository.Save();
                obj = new Object[] { JsonMessageType.success, string.Empty };
                return Json(obj);
            }
            catch (Exception)
            {
                object[] obj = new Object[] { JsonMessageType.error, "Lỗi chỉnh sửa role" };
                return Json(obj);
            }
        }
        /// <summary>
        /// For each posted id, follows the RequiredMenu chain upward and checks that every menu on
        /// it was posted too. For example, menu 7 needs 5 and 5 needs 2. For 7_5_ the walk from 7
        /// finds 5 posted, moves on to 5, finds 2 missing, and sets Menu to 7's title, MenuRequired
        /// to 2's title and Error. An empty result means no gap was found.
        /// </summary>
        public Dictionary<string, string> CheckRequiredMethod(string funcids)
        {
            Dictionary<string, string> result = new Dictionary<string, string>();
            try
            {
                string[] ids = funcids.Split('_');
                bool checkError = false;
                for (int i = 0; i < ids.Length - 1; i++)
                {
                    Menu currentMenu = unitOfWork.MenuRepository.GetMenuByID(int.Parse(ids[i]));
                    Menu tmp = currentMenu;
                    while (tmp.RequiredMenu != null)
                    {
                        int requireMenuID = tmp.RequiredMenu.Value;
                        // The match is on text: the required id's digits are compared with the
                        // split segments, the last segment included.
                        if (!ids.Contains(tmp.RequiredMenu.ToString()))
                        {
                            tmp = unitOfWork.MenuRepository.GetMenuByID(requireMenuID);
                            result.Add("Menu", currentMenu.Title);
                            result.Add("MenuRequired", tmp.Title);
                            result.Add("Error", "Lỗi chỉnh sửa role");
                            // Stops at the first gap, because a second Add with the same keys
                            // would make the Dictionary throw.
                            checkError = true;
                            break;
                        }
                        tmp = unitOfWork.MenuRepository.GetMenuByID(requireMenuID);
                    }
                    if (checkError)
                    {
                        break;
                    }
                }
            }
            catch (Exception)
            {
                // Any exception, such as an id that cannot be parsed or a menu that is not found,
                // leaves the result empty, and AssignFunction reads that as no gap.
                result = new Dictionary<string, string>();
            }
            return result;
        }
    }
}
