// 替身(stand-in)：ERP 电商平台的数据库助手 SelsaRo.U8.EB.BusinessDB（SqlDB、DataSetToRecordSet、EBPubClass、加解密助手）。
// SqlDB 通过 System.Data.SqlClient 原样执行调用方给出的 T-SQL，连接串由调用方设置。
using System;
using System.Data;
using System.Data.SqlClient;

namespace SelsaRo.U8.EB.BusinessDB
{
    /// <summary>
    /// 进程内共享的数据库助手：ConnectionString 与 Conn 为静态。
    /// 只给 SQL 的调用在 Conn 已打开时走 Conn，否则按 ConnectionString 临时开一个连接。
    /// </summary>
    public static class SqlDB
    {
        public static string ConnectionString { get; set; }

        public static SqlConnection Conn { get; set; }

        public static void OpenConn()
        {
            if (Conn == null || Conn.State == ConnectionState.Closed)
            {
                Conn = new SqlConnection(ConnectionString);
                Conn.Open();
            }
        }

        public static void CloseConn()
        {
            if (Conn != null && Conn.State != ConnectionState.Closed)
                Conn.Close();
        }

        public static SqlParameter BuildInParameter(string name, SqlDbType type, int size, object value)
        {
            SqlParameter p = new SqlParameter(name.StartsWith("@") ? name : "@" + name, type, size);
            p.Direction = ParameterDirection.Input;
            p.Value = value ?? DBNull.Value;
            return p;
        }

        public static SqlParameter BuildOutParameter(string name, SqlDbType type, int size)
        {
            SqlParameter p = new SqlParameter(name.StartsWith("@") ? name : "@" + name, type, size);
            p.Direction = ParameterDirection.Output;
            return p;
        }

        /// <summary>在 Conn 上执行存储过程（Conn 未打开时先打开，执行后恢复关闭）</summary>
        public static void RunPro(string procName, SqlParameter[] parms)
        {
            if (Conn == null) Conn = new SqlConnection(ConnectionString);
            bool opened = Conn.State == ConnectionState.Closed;
            if (opened) Conn.Open();
            try
            {
                using (SqlCommand cmd = new SqlCommand(procName, Conn))
                {
                    cmd.CommandType = CommandType.StoredProcedure;
                    cmd.CommandTimeout = 0;
                    if (parms != null) cmd.Parameters.AddRange(parms);
                    cmd.ExecuteNonQuery();
                    cmd.Parameters.Clear();
                }
            }
            finally
            {
                if (opened) Conn.Close();
            }
        }

        #region ExecuteNonQuery
        public static int ExecuteNonQuery(string sql)
        {
            return Run(null, null, null, sql, null, c => c.ExecuteNonQuery());
        }
        public static int ExecuteNonQuery(SqlConnection conn, string sql)
        {
            return Run(null, conn, null, sql, null, c => c.ExecuteNonQuery());
        }
        public static int ExecuteNonQuery(string connStr, string sql)
        {
            return Run(null, null, connStr, sql, null, c => c.ExecuteNonQuery());
        }
        public static int ExecuteNonQuery(SqlTransaction tran, SqlConnection conn, string sql)
        {
            return Run(tran, conn, null, sql, null, c => c.ExecuteNonQuery());
        }
        #endregion

        #region ExecuteScalar
        public static object ExecuteScalar(string sql)
        {
            return Run(null, null, null, sql, null, c => c.ExecuteScalar());
        }
        public static object ExecuteScalar(SqlConnection conn, string sql)
        {
            return Run(null, conn, null, sql, null, c => c.ExecuteScalar());
        }
        public static object ExecuteScalar(string connStr, string sql)
        {
            return Run(null, null, connStr, sql, null, c => c.ExecuteScalar());
        }
        public static object ExecuteScalar(SqlTransaction tran, SqlConnection conn, string sql)
        {
            return Run(tran, conn, null, sql, null, c => c.ExecuteScalar());
        }
        #endregion

        #region ExecuteDataSet
        public static DataSet ExecuteDataSet(string sql)
        {
            return Run(null, null, null, sql, null, Fill);
        }
        public static DataSet ExecuteDataSet(SqlConnection conn, string sql)
        {
            return Run(null, conn, null, sql, null, Fill);
        }
        public static DataSet ExecuteDataSet(string connStr, string sql)
        {
            return Run(null, null, connStr, sql, null, Fill);
        }
        public static DataSet ExecuteDataSet(SqlTransaction tran, SqlConnection conn, string sql)
        {
            return Run(tran, conn, null, sql, null, Fill);
        }
        #endregion

        #region ExecuteReader
        /// <summary>读取器关闭时，为它临时打开的连接随之关闭</summary>
        public static SqlDataReader ExecuteReader(string sql)
        {
            if (Conn != null && Conn.State == ConnectionState.Open) return ExecuteReader(Conn, sql);
            return ExecuteReader(ConnectionString, sql);
        }
        public static SqlDataReader ExecuteReader(SqlConnection conn, string sql)
        {
            if (conn.State == ConnectionState.Closed) conn.Open();
            SqlCommand cmd = new SqlCommand(sql, conn);
            cmd.CommandTimeout = 0;
            return cmd.ExecuteReader();
        }
        public static SqlDataReader ExecuteReader(string connStr, string sql)
        {
            SqlConnection conn = new SqlConnection(connStr);
            conn.Open();
            SqlCommand cmd = new SqlCommand(sql, conn);
            cmd.CommandTimeout = 0;
            return cmd.ExecuteReader(CommandBehavior.CloseConnection);
        }
        #endregion

        private static DataSet Fill(SqlCommand cmd)
        {
            DataSet ds = new DataSet();
            using (SqlDataAdapter da = new SqlDataAdapter(cmd))
            {
                da.Fill(ds);
            }
            return ds;
        }

        /// <summary>
        /// 选连接并执行：给了连接就用它（未打开则打开，用完恢复）；给了连接串就临时开连接；
        /// 都没给时用已打开的 Conn，否则按 ConnectionString 临时开连接。
        /// </summary>
        internal static T Run<T>(SqlTransaction tran, SqlConnection conn, string connStr, string sql, SqlParameter[] parms, Func<SqlCommand, T> work)
        {
            bool own = false;
            if (conn == null && tran != null) conn = tran.Connection;
            if (conn == null && connStr == null && Conn != null && Conn.State == ConnectionState.Open) conn = Conn;
            if (conn == null)
            {
                conn = new SqlConnection(connStr ?? ConnectionString);
                own = true;
            }
            bool opened = conn.State == ConnectionState.Closed;
            if (opened) conn.Open();
            try
            {
                using (SqlCommand cmd = new SqlCommand(sql, conn, tran))
                {
                    cmd.CommandTimeout = 0;
                    if (parms != null) cmd.Parameters.AddRange(parms);
                    T result = work(cmd);
                    cmd.Parameters.Clear();
                    return result;
                }
            }
            finally
            {
                if (own) conn.Dispose();
                else if (opened) conn.Close();
            }
        }
    }

    /// <summary>DataTable 转 ADO 记录集（供 COM 调用方使用）</summary>
    public static class DataSetToRecordSet
    {
        public static ADODB.Recordset ConvertToRecordset(DataTable table)
        {
            return new ADODB.RecordsetClass(table.Copy());
        }
    }

    /// <summary>平台的账套参数读取（与本部件 EBPubClass.GetAccInfoStr 查同一张表）</summary>
    public static class EBPubClass
    {
        public static string GetAccInfoStr(string accName, SqlTransaction sqlTrans, SqlConnection sqlConn)
        {
            SqlParameter p = new SqlParameter("@cName", SqlDbType.NVarChar, 50);
            p.Value = accName ?? "";
            object result = SqlDB.Run(sqlTrans, sqlTrans == null ? null : sqlConn, null, "select cValue from AccInformation where cSysID = N'EB' and cName = @cName", new[] { p }, c => c.ExecuteScalar());
            return result == null ? "" : result.ToString();
        }
    }

    /// <summary>平台加密串的 AES 解密：密钥属平台所有，本机不提供，调用即拒绝</summary>
    public static class AESHelper
    {
        /// <summary>
        /// Every call throws NotSupportedException whatever the input, so a setting stored
        /// encrypted can't be read on this machine, while the platform helper returns the decrypted
        /// text.
        /// </summary>
        public static string AESDecrypt(string cipherText)
        {
            throw new NotSupportedException("平台解密组件(AESHelper)在本机不可用。");
        }
    }

    /// <summary>平台加密串的 DES 解密：密钥属平台所有，本机不提供，调用即拒绝</summary>
    public static class DESUECryptoServiceHelper
    {
        /// <summary>
        /// As with the AES helper, nothing is decrypted here: every call throws
        /// NotSupportedException and no text is returned.
        /// </summary>
        public static string Decrypt(string cipherText)
        {
            throw new NotSupportedException("平台解密组件(DESUECryptoServiceHelper)在本机不可用。");
        }
    }
}
