/*
 * Login result when several tenant users match: a temporary token plus the users to choose from.
 */
using System.Collections.Generic;

namespace SelsaRo.U8.OrderCenter.CommonCls.Model
{
    /// <summary>
    /// 登录返回多个租户用户时的信息：data.token为临时token，data.userList为可选用户
    /// </summary>
    public class MultiUserInfo
    {
        public MultiUserData data { get; set; }

        public class MultiUserData
        {
            public string token { get; set; }
            public List<UserItem> userList { get; set; }
        }

        public class UserItem
        {
            public string userId { get; set; }
            public string tenantName { get; set; }
        }
    }
}
