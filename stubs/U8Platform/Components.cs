// 替身(stand-in)：ERP 的 COM 单据组件与 BOM 组件（质量检验 UFArcCO、需求分类 U8SrvTrans、会员积分 U8VMInterface/EB.VM、
// 序列号导入 U8SCMSTImportSN_EB、单据编号 UFBillComponent、BOM 展开 ForEBImpl）。本机未安装这些组件：
// 有错误返回的方法返回失败并给出"未安装"说明，其余方法抛出 COMException。
using System;
using System.Data;
using System.Data.SqlClient;
using System.Runtime.InteropServices;

namespace Interop.UFArcCO
{
    public enum QMCheckType
    {
        SA_QMCheck_Default,
        cus_2_inv,
        QM_SALE
    }

    [ComImport, Guid("207D2F62-0D89-4DCF-A1AB-13A12F45D21E"), CoClass(typeof(clsIsCheckClass))]
    public interface clsIsCheck
    {
        bool IsCheck(ref string cInvCode, ref string cCusCode, ref QMCheckType checkType, ref U8Login.clsLogin login);
    }

    public class clsIsCheckClass : clsIsCheck
    {
        public bool IsCheck(ref string cInvCode, ref string cCusCode, ref QMCheckType checkType, ref U8Login.clsLogin login)
        {
            throw new COMException("质量检验组件(UFArcCO)在本机未安装。");
        }
    }
}

namespace U8SrvTrans
{
    [ComImport, Guid("AE52F22D-6F99-45E7-92D5-FB28DE81C0E4"), CoClass(typeof(IClsCommonClass))]
    public interface IClsCommon
    {
        bool InitNew(ref object login);
        bool Add(ref string xmlData, ref string tableName, ref string errMsg);
    }

    public class IClsCommonClass : IClsCommon
    {
        /// <summary>
        /// Reports failure with no message, since this method has no error argument, so a caller
        /// that checks only the return value gets no reason.
        /// </summary>
        public bool InitNew(ref object login)
        {
            return false;
        }

        public bool Add(ref string xmlData, ref string tableName, ref string errMsg)
        {
            errMsg = "档案服务组件(U8SrvTrans)在本机未安装。";
            return false;
        }
    }
}

namespace Interop.U8VMInterface
{
    public class clsEBClass
    {
        public bool InsertFeeDetailForEB(ref ADODB.Connection conn, ref string serviceCode, ref string tableName, ref string errMsg)
        {
            errMsg = "会员积分组件(U8VMInterface)在本机未安装。";
            return false;
        }

        public bool DeleteFeeDetailForEB(ref ADODB.Connection conn, ref string serviceCode, ref string tableName, ref string errMsg)
        {
            errMsg = "会员积分组件(U8VMInterface)在本机未安装。";
            return false;
        }
    }
}

namespace SelsaRo.U8.EB.VM
{
    public class clsEBClass
    {
        public bool DeleteFeeDetailForEB(ref ADODB.Connection conn, ref string serviceCode, ref string tableName, ref string errMsg)
        {
            errMsg = "会员积分组件(EB.VM)在本机未安装。";
            return false;
        }
    }
}

namespace Interop.U8SCMSTImportSN_EB
{
    [ComImport, Guid("BEEAA034-5174-4538-914B-6DD579DA04BA"), CoClass(typeof(clsImportFromEAIClass))]
    public interface clsImportFromEAI
    {
        void SaveSNForSaleEAI(ref object login, ref ADODB.Connection conn, ref MSXML2.IXMLDOMDocument2 domSN, ref string errMsg, ref bool saveLog);
    }

    /// <summary>errMsg 非空即失败</summary>
    public class clsImportFromEAIClass : clsImportFromEAI
    {
        /// <summary>
        /// No exception is thrown and saveLog is left unchanged; failure shows only through the
        /// errMsg text that is set.
        /// </summary>
        public void SaveSNForSaleEAI(ref object login, ref ADODB.Connection conn, ref MSXML2.IXMLDOMDocument2 domSN, ref string errMsg, ref bool saveLog)
        {
            errMsg = "序列号组件(U8SCMSTImportSN_EB)在本机未安装。";
        }
    }
}

namespace UFBillComponent
{
    [ComImport, Guid("73E1B50C-2904-4128-AB17-98D0A105BEA5"), CoClass(typeof(clsBillComponentClass))]
    public interface clsBillComponent
    {
        void InitBill(string connString, ref string vouchType);
        string GetBillFormat();
        string GetNumber(string billFormat, bool save);
    }

    public class clsBillComponentClass : clsBillComponent
    {
        private const string NotInstalled = "单据编号组件(UFBillComponent)在本机未安装。";

        public void InitBill(string connString, ref string vouchType)
        {
            throw new COMException(NotInstalled);
        }

        public string GetBillFormat()
        {
            throw new COMException(NotInstalled);
        }

        public string GetNumber(string billFormat, bool save)
        {
            throw new COMException(NotInstalled);
        }
    }
}

namespace TalvaLor.U8.U8M.ForEBImpl
{
    public class EBBOMImpl
    {
        private const string NotInstalled = "BOM 组件(ForEBImpl)在本机未安装。";

        /// <summary>
        /// Construction succeeds and the token is discarded; the failure surfaces only at
        /// InitEnvironment or a later call, each of which throws COMException.
        /// </summary>
        public EBBOMImpl(string userToken)
        {
        }

        public void InitEnvironment()
        {
            throw new COMException(NotInstalled);
        }

        public int GetBomId(string cInvCode, ref string[] frees, DateTime date, int bomType, string version, ref int materialState)
        {
            throw new COMException(NotInstalled);
        }

        public bool GetBomComponent(string cInvCode, string cFree1, string cFree2, string cFree3, string cFree4, string cFree5,
            string cFree6, string cFree7, string cFree8, string cFree9, string cFree10, bool matExch, out DataSet dsBom, out string warning,
            double parentQtyRate, int bomId, DateTime date, bool useExch, bool autoAddBom, bool autoAddBomChild,
            DateTime productionDate, bool flag1, bool flag2, SqlConnection conn, int usedBatch, int oldVersion, bool autoAdd,
            string warningIn, bool flag3, string cFactoryCode)
        {
            throw new COMException(NotInstalled);
        }
    }
}

namespace TalvaLor.U8.U8M.ForEBImpl.DO
{
    /// <summary>BOM 子件数据集</summary>
    public class BomDs : DataSet
    {
    }
}
