// 替身(stand-in)：ERP 平台框架 SelsaRo.U8.Framework 的登录上下文、登录、权限与客户端上下文。
// 本机没有平台的登录服务：登录用户取自本机设置（程序配置 appSettings，或同名环境变量）。
using System;
using System.Configuration;
using SelsaRo.U8.Framework.Login.BO;
using SelsaRo.U8.Framework.LoginContext;

namespace SelsaRo.U8.Framework.LoginContext
{
    /// <summary>调用上下文：宿主传入的登录凭证与任务号</summary>
    [Serializable]
    public class CalledContext
    {
        public string token { get; set; }

        public string TaskID { get; set; }
    }

    /// <summary>登录用户信息</summary>
    [Serializable]
    public class UserData
    {
        public string ConnString { get; set; }

        public string UserId { get; set; }

        public string UserName { get; set; }

        public string AccID { get; set; }

        public string operDate { get; set; }
    }
}

namespace SelsaRo.U8.Framework.Login.BO
{
    public class CreditIdentity
    {
        /// <summary>
        /// 取登录用户信息。设置项：U8ConnString（必填，OLE DB 形式）、U8UserId、U8UserName、U8AccID、U8OperDate（缺省为今天）。
        /// </summary>
        public UserData GetConfigFromMem(string token)
        {
            string connString = Setting("U8ConnString");
            if (string.IsNullOrEmpty(connString))
                throw new InvalidOperationException("未找到登录信息：本机未设置 U8ConnString。");
            UserData user = new UserData();
            user.ConnString = connString;
            user.UserId = Setting("U8UserId");
            user.UserName = Setting("U8UserName");
            user.AccID = Setting("U8AccID");
            user.operDate = Setting("U8OperDate") ?? DateTime.Today.ToString("yyyy-MM-dd");
            return user;
        }

        private static string Setting(string name)
        {
            return ConfigurationManager.AppSettings[name] ?? Environment.GetEnvironmentVariable(name);
        }
    }
}

namespace SelsaRo.U8.Framework.SecurityCommon
{
    public enum ModuleIDConst
    {
        ORDERSYSTEM
    }

    /// <summary>数据权限（本部件只创建不检查）</summary>
    [Serializable]
    public class ContentAuth
    {
        public ContentAuth(string connString, string userId, bool flag)
        {
        }
    }

    /// <summary>功能权限（本部件只创建不检查）</summary>
    [Serializable]
    public class ModuleAuth
    {
        public ModuleAuth(CalledContext context)
        {
        }
    }
}

namespace SelsaRo.U8.Framework.ContextSrv
{
    public class ClientUserContext
    {
        private static readonly ClientUserContext instance = new ClientUserContext();

        public static ClientUserContext Instance
        {
            get { return instance; }
        }

        /// <summary>本机没有平台的客户端上下文服务，无可刷新</summary>
        public void RefreshContext()
        {
        }
    }
}

namespace SelsaRo.U8.Framework.Login.UI
{
    /// <summary>.NET 端登录对象：按凭证取登录用户信息</summary>
    public class clsLogin
    {
        public string userToken { get; set; }

        public UserData GetLoginInfo()
        {
            return new CreditIdentity().GetConfigFromMem(userToken);
        }
    }

    public static class Cryptography
    {
        public static string m_userToken;
    }
}
