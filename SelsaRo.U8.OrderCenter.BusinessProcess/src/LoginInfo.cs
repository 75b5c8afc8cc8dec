/*
 * Caches what a business process needs about the signed-in session: the caller context, the user
 * data looked up by the context's token, data and function permission objects, and one opened
 * SqlConnection. Each of these is built on first use and then reused by the same instance.
 * ConnectionStringForNet reshapes the user's stored connection string for SqlClient, and GetConn
 * opens a connection with it.
 */
using System;
using System.Linq;
using System.Text;
using System.Data.SqlClient;
using SelsaRo.U8.Framework.LoginContext;
using SelsaRo.U8.Framework.SecurityCommon;
using SelsaRo.U8.Framework.Login.BO;

namespace SelsaRo.U8.OrderCenter.BusinessProcess
{
    [Serializable]
    public class LoginInfo
    {

        #region 信息
        private CalledContext _Context = null;
        private SelsaRo.U8.Framework.LoginContext.UserData _UserInfo = null;
        private ContentAuth _DataAuth = null;
        private ModuleAuth _FuncAuth = null;
        private SqlConnection _conn = null;

        #endregion

        /// <summary>
        /// 用当前登陆上下文初始化登陆信息
        /// </summary>
        /// <param name="context"></param>
        public LoginInfo(CalledContext context)
        {
            // The token lookup just below reads _Context.token, so a context must be supplied.
            if (context!=null) _Context = context;
            _conn = null;
            if (_UserInfo == null)
            {
                CreditIdentity bo = new CreditIdentity();
                _UserInfo = bo.GetConfigFromMem(_Context.token);
            }
            
        }

        public SqlConnection GetConn
        {
            get
            {
                // The connection is opened once and the same open instance is returned to every
                // caller. This class never closes it.
                if (_conn == null)
                {
                    _conn = new SqlConnection(this.ConnectionStringForNet);
                    _conn.Open();
                }
                return _conn;
            }
        }

        public CalledContext Context
        {
            get { return _Context; }
        }
        public UserData UserInfo
        {
            get
            {
                if (_UserInfo == null)
                {
                    CreditIdentity bo = new CreditIdentity();
                    _UserInfo = bo.GetConfigFromMem(_Context.token);
                }
                return _UserInfo;
            }
        }
        public ContentAuth DataAuth
        {
            get
            {
                if (_DataAuth == null)
                {
                    // Built once per instance from the user's connection string and user id.
                    _DataAuth = new ContentAuth(UserInfo.ConnString, UserInfo.UserId, false);
                }
                return _DataAuth;
            }
        }
        public ModuleAuth FuncAuth
        {
            get
            {
                if (_FuncAuth == null)
                {
                    // Built from the stored caller context rather than from the user data.
                    _FuncAuth = new ModuleAuth(_Context);
                }
                return _FuncAuth;
            }
        }
        
        // 用于.NET程序用的连接字符串
        public string ConnectionStringForNet
        {
            get
            {
                // Keeps only the middle segments: the first and last pieces are dropped and the
                // rest are rejoined, each followed by ';'. For "A=1;B=2;C=3;D=4" the result is
                // "B=2;C=3;". A string with fewer than three segments gives "".
                string[] strArr = UserInfo.ConnString.Split(new char[] { ';' });
                System.Text.StringBuilder sb = new StringBuilder();
                for (int i = 1; i < strArr.Length - 1; i++)
                {
                    sb.Append(strArr[i]);
                    sb.Append(";");
                }

                return sb.ToString();
            }
        }
        public string ConnectionStringForCom
        {
            get
            {
                return UserInfo.ConnString;
            }
        }
        public string DBUserId
        {
            get
            {
                return "sa";
            }
        }
    }
}
