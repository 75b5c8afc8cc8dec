/*
 * Opens a SQL Server connection to one of two fixed databases, chosen by a flag, and reads the
 * result of caller-supplied SQL into a DataTable. A caller constructs it with flag 0 for the
 * metadata database or 1 for the account data, assigns CustomSql, and then calls ExcuteDT. The
 * connection stays open from construction until Dispose, so instances belong in a using block.
 */
using System;

using System.Data.SqlClient;
using System.Data.OleDb;
using System.Data;

namespace SelsaRo.U8.OrderCenter.PopDevRefCtrl.DAL
{
    public class DBContext:IDisposable
    {
        /// <summary>
        /// 连接字符串
        /// </summary>
        private static string connStringMeta = "data source=203.0.113.10;Database=UFMeta_988;user id=sa;password=<DB_PASSWORD>";
        /// <summary>
        /// 连接字符串
        /// </summary>
        private static string connStringDT = "data source=203.0.113.10;Database=UFDATA_004_2016;user id=sa;password=<DB_PASSWORD>";
        /// <summary>
        /// 连接
        /// </summary>
        private SqlConnection conn;
        /// <summary>
        /// sql语句
        /// </summary>
        private string customSql = "";

        /// <summary>
        /// sql语句
        /// </summary>
        public string CustomSql
        {
            get { return customSql; }
            set { customSql = value; }
        }

        /// <summary>
        /// 标识 0 元数据 1 账套数据
        /// </summary>
        public int Flag { get; set; }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="flag"></param>
        public DBContext(int flag)
        {
            // Any flag other than 0 or 1 yields an empty connection string, so the Open call below
            // fails.
            string connStr = getConnString(flag);
            conn = new SqlConnection(connStr);
            // Opening here means a connection failure surfaces as a constructor exception. In that
            // case no instance exists to dispose.
            conn.Open();
        }

        public string getConnString(int flag){
            if (flag == 0)
            {
                return connStringMeta;
            }
            else if (flag == 1)
            {
                return connStringDT;
            }
            else return "";
        }

        /// <summary>
        /// 销毁连接
        /// </summary>
        public void Dispose()
        {
            conn.Close();
            conn.Dispose();
        }

        /// <summary>
        /// Runs whatever text is in CustomSql at call time, so it must be assigned first. Because
        /// the connection is already open, Fill leaves it open for further calls.
        /// </summary>
        public DataTable ExcuteDT() {

            SqlCommand myCommand = new SqlCommand(customSql, conn);
            // The adapter builds its own select command from the same SQL and connection.
            SqlDataAdapter myDa = new SqlDataAdapter(customSql, conn);

            DataTable metaDT = new DataTable();
            myDa.Fill(metaDT);
            myDa.Dispose();
            return metaDT;
        }

    }
}
