// 替身(stand-in)：订单中心服务的登录、租户、组织、菜单树接口，用户与菜单来自 data/users.json、data/menus.json。
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace OmsServer
{
    public partial class Server
    {
        //token -> 登录用户
        readonly Dictionary<string, JObject> sessions = new Dictionary<string, JObject>();
        //多租户登录时的临时token -> 用户名
        readonly Dictionary<string, string> pending = new Dictionary<string, string>();
        readonly HashSet<string> publicPaths = new HashSet<string>(StringComparer.OrdinalIgnoreCase) { "/user/login", "/user/loginByUserId" };

        void RegisterUsers()
        {
            routes["/user/login"] = Login;
            routes["/user/loginByUserId"] = LoginByUserId;
            routes["/menu/getMenuTree"] = MenuTree;
            routes["/tenant/find"] = TenantFind;
            routes["/user/getAuthOrgs"] = AuthOrgs;
            routes["/user/getOrgsAndStores"] = OrgsAndStores;
        }

        IEnumerable<JObject> UserList()
        {
            return users["users"].Children<JObject>();
        }

        static bool IsAdmin(JObject user)
        {
            return F(user, "userType") != "1";
        }

        /// <summary>
        /// 用户名密码登录：一个租户直接登录；多个租户返回租户列表由客户端选择
        /// </summary>
        string Login(Req r)
        {
            string name = S(r.Json["username"]);
            List<JObject> found = UserList().Where(u => F(u, "username") == name && F(u, "password") == S(r.Json["password"])).ToList();
            if (found.Count == 0)
            {
                return Fail("用户名或密码错误");
            }
            if (found.Count == 1)
            {
                return Ok(Session(found[0]), "登录成功");
            }
            string temp = Guid.NewGuid().ToString("N");
            pending[temp] = name;
            JArray list = new JArray(found.Select(u => new JObject(new JProperty("userId", F(u, "userId")), new JProperty("tenantName", F(u, "tenantName")))));
            return Ok(new JObject(new JProperty("token", temp), new JProperty("userList", list)), "请选择租户");
        }

        string LoginByUserId(Req r)
        {
            string token = r.Query["token"] ?? "";
            string name = pending.ContainsKey(token) ? pending[token] : (sessions.ContainsKey(token) ? F(sessions[token], "username") : null);
            JObject user = UserList().FirstOrDefault(u => F(u, "userId") == S(r.Json["userId"]) && F(u, "username") == name);
            if (user == null)
            {
                return Fail("登录已失效或用户不存在，请重新登录");
            }
            pending.Remove(token);
            return Ok(Session(user), "登录成功");
        }

        /// <summary>
        /// 建会话，返回登录信息
        /// </summary>
        JObject Session(JObject user)
        {
            string token = Guid.NewGuid().ToString("N");
            sessions[token] = user;
            return new JObject(
                new JProperty("token", token),
                new JProperty("userId", F(user, "userId")),
                new JProperty("name", F(user, "name")),
                new JProperty("tenantName", F(user, "tenantName")),
                new JProperty("userType", F(user, "userType")),
                new JProperty("orgId", F(user, "orgId")),
                new JProperty("omsWebUrl", baseUrl),
                new JProperty("authCodes", user["authCodes"]),
                new JProperty("userOrgs", user["userOrgs"]),
                new JProperty("sensDataAuths", user["sensDataAuths"] ?? new JObject()));
        }

        /// <summary>
        /// 菜单树：非管理员只保留有权限编码的菜单
        /// </summary>
        string MenuTree(Req r)
        {
            JArray tree = (JArray)menus.DeepClone();
            if (!IsAdmin(r.User))
            {
                List<string> codes = r.User["authCodes"].Select(S).ToList();
                foreach (JToken child in tree.SelectTokens("$[*].children[*]").ToList())
                {
                    if (F((JObject)child, "code") != "" && !codes.Contains(F((JObject)child, "code")))
                    {
                        child.Remove();
                    }
                }
            }
            return Ok(tree);
        }

        string TenantFind(Req r)
        {
            string tenant = F(r.User, "tenantName");
            DateTime over = DateTime.Parse(S(users["tenants"][tenant]["overTime"]));
            return Ok(new JObject(new JProperty("tenantName", tenant), new JProperty("overTime", over.ToString("yyyy-MM-dd HH:mm:ss")),
                new JProperty("leftTime", Math.Max(0, (int)Math.Ceiling((over - DateTime.Now).TotalDays)).ToString())));
        }

        string AuthOrgs(Req r)
        {
            return Ok(new JObject(
                new JProperty("userType", F(r.User, "userType")),
                new JProperty("name", F(r.User, "name")),
                new JProperty("omsWebUrl", baseUrl),
                new JProperty("orgId", F(r.User, "orgId")),
                new JProperty("authCodes", r.User["authCodes"]),
                new JProperty("userOrgs", r.User["userOrgs"])));
        }

        /// <summary>
        /// 组织及店铺：org、isdefault、user 客户端按原样拼进JSON，须为数字/布尔
        /// </summary>
        string OrgsAndStores(Req r)
        {
            JArray orgs = new JArray(r.User["userOrgs"].Children<JObject>().Select(o => new JObject(
                new JProperty("org", long.Parse(F(o, "org"))),
                new JProperty("org_name", F(o, "org_name")),
                new JProperty("isdefault", F(o, "org") == F(r.User, "orgId")),
                new JProperty("user", long.Parse(F(r.User, "userId"))))));
            return Ok(new JObject(new JProperty("userOrgs", orgs)));
        }
    }
}
