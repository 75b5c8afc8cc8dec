// 替身(stand-in)：ERP 登录 COM 组件 U8Login（本机没有 ERP 登录服务）。
// 不建立会话、不授予任何许可：ConstructLogin/Login 均返回 false。
using System;
using System.Runtime.InteropServices;

namespace U8Login
{
    [ComImport, Guid("A9EE48FC-334D-44F5-8027-08551B635DA2")]
    public interface _clsLogin
    {
        bool ConstructLogin(string token);
        bool Login(ref string sModeCode, ref string cardNumber, ref string strSerial, ref string strRelationUser, ref string iManageType, ref string strRealIP, ref string strRealMac, ref string strMC);
        DateTime CurDate { get; }
        int GetPeriod(DateTime dDate, ref short iYear, ref short iPeriod);
        string TaskId { get; }
        string cUserId { get; }
    }

    [ComImport, Guid("0315F3C8-DC58-4573-802E-03886B3BB761"), CoClass(typeof(clsLoginClass))]
    public interface clsLogin : _clsLogin
    {
    }

    public class clsLoginClass : clsLogin
    {
        /// <summary>本机无 ERP 会话，凭证无法兑换为登录</summary>
        public bool ConstructLogin(string token)
        {
            return false;
        }

        public bool Login(ref string sModeCode, ref string cardNumber, ref string strSerial, ref string strRelationUser, ref string iManageType, ref string strRealIP, ref string strRealMac, ref string strMC)
        {
            return false;
        }

        public DateTime CurDate
        {
            get { return DateTime.Today; }
        }

        /// <summary>未建账时按自然月作会计期间</summary>
        public int GetPeriod(DateTime dDate, ref short iYear, ref short iPeriod)
        {
            iYear = (short)dDate.Year;
            iPeriod = (short)dDate.Month;
            return 0;
        }

        public string TaskId { get; }

        public string cUserId { get; }
    }
}
