// 替身(stand-in)：ADODB COM 互操作程序集（本机无 ADO COM 服务器）。
// 以 ADO.NET 实现同名接口：Connection 基于 SqlConnection，Recordset 基于 DataTable，Command 调用存储过程。
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Text;

namespace ADODB
{
    public enum DataTypeEnum
    {
        adEmpty = 0, adSmallInt = 2, adInteger = 3, adSingle = 4, adDouble = 5, adCurrency = 6, adDate = 7,
        adBSTR = 8, adIDispatch = 9, adError = 10, adBoolean = 11, adVariant = 12, adIUnknown = 13, adDecimal = 14,
        adTinyInt = 16, adUnsignedTinyInt = 17, adUnsignedSmallInt = 18, adUnsignedInt = 19, adBigInt = 20,
        adUnsignedBigInt = 21, adFileTime = 64, adGUID = 72, adBinary = 128, adChar = 129, adWChar = 130,
        adNumeric = 131, adUserDefined = 132, adDBDate = 133, adDBTime = 134, adDBTimeStamp = 135, adChapter = 136,
        adPropVariant = 138, adVarNumeric = 139, adVarChar = 200, adLongVarChar = 201, adVarWChar = 202,
        adLongVarWChar = 203, adVarBinary = 204, adLongVarBinary = 205, adArray = 0x2000
    }

    public enum CursorTypeEnum { adOpenStatic = 3 }

    public enum LockTypeEnum { adLockReadOnly = 1, adLockOptimistic = 3 }

    public enum CommandTypeEnum { adCmdText = 1, adCmdStoredProc = 4 }

    public enum ParameterDirectionEnum { adParamInput = 1, adParamOutput = 2 }

    public enum CursorLocationEnum { adUseClient = 3 }

    public enum PersistFormatEnum { adPersistXML = 1 }

    [ComImport, Guid("741402CE-CE81-4FA0-BBBA-E87D61A0E08F"), CoClass(typeof(ConnectionClass))]
    public interface Connection
    {
        void Open(string ConnectionString, string UserID, string Password, int Options);
        Recordset Execute(string CommandText, out object RecordsAffected, int Options = -1);
        int BeginTrans();
        void CommitTrans();
        void RollbackTrans();
        void Close();
        int State { get; }
        CursorLocationEnum CursorLocation { get; set; }
    }

    [ComImport, Guid("BFA9EBAA-8D83-4CED-A7F1-547941699E53")]
    public interface _Recordset
    {
        void Open(object Source, object ActiveConnection, CursorTypeEnum CursorType, LockTypeEnum LockType, int Options);
        Fields Fields { get; }
        bool EOF { get; }
        bool BOF { get; }
        int RecordCount { get; }
        void MoveFirst();
        void MoveNext();
        void Close();
        void Save(object Destination, PersistFormatEnum PersistFormat);
    }

    [ComImport, Guid("39CB9388-9057-404D-91C1-1CC235701625"), CoClass(typeof(RecordsetClass))]
    public interface Recordset : _Recordset
    {
    }

    [ComImport, Guid("72FBD2EB-BB44-4AF6-9EB4-7128D0BA4F96")]
    public interface Fields
    {
        int Count { get; }
        Field this[object Index] { get; }
    }

    [ComImport, Guid("A44CFD89-FE19-4297-9C88-D46EAAE71A1A")]
    public interface Field
    {
        string Name { get; }
        object Value { get; }
        DataTypeEnum Type { get; }
    }

    [ComImport, Guid("7AF5F95D-29CF-4A5E-A953-759B0CD384F9"), CoClass(typeof(CommandClass))]
    public interface Command
    {
        Connection ActiveConnection { get; set; }
        string CommandText { get; set; }
        int CommandTimeout { get; set; }
        CommandTypeEnum CommandType { get; set; }
        Parameters Parameters { get; }
        Parameter CreateParameter(string Name, DataTypeEnum Type, ParameterDirectionEnum Direction, int Size, object Value);
        Recordset Execute(out object RecordsAffected, ref object Parameters, int Options);
    }

    [ComImport, Guid("92ACB624-51AA-44B7-A4C7-B51612E96EC2")]
    public interface Parameters
    {
        void Append(object Object);
    }

    [ComImport, Guid("57A84C0F-B49B-4D83-B530-70CD1900B1A2")]
    public interface Parameter
    {
        object Value { get; set; }
    }

    /// <summary>ADO 连接：OLE DB 连接串转成 SqlClient 连接串后打开</summary>
    public class ConnectionClass : Connection
    {
        internal SqlConnection Cn;
        internal SqlTransaction Tx;

        /// <summary>
        /// Only stored, never read: every result is read fully into a DataTable whatever its value,
        /// unlike ADO, where it chooses between server and client cursors.
        /// </summary>
        public CursorLocationEnum CursorLocation { get; set; }

        public int State
        {
            get { return Cn != null && Cn.State == System.Data.ConnectionState.Open ? 1 : 0; }
        }

        public void Open(string ConnectionString, string UserID, string Password, int Options)
        {
            DbConnectionStringBuilder src = new DbConnectionStringBuilder();
            src.ConnectionString = ConnectionString;
            SqlConnectionStringBuilder dst = new SqlConnectionStringBuilder();
            foreach (string key in src.Keys)
            {
                // Provider 等 OLE DB 专用关键字 SqlClient 不认识，略过
                try { dst[key] = src[key]; }
                catch (ArgumentException) { }
            }
            if (!string.IsNullOrEmpty(UserID)) dst.UserID = UserID;
            if (!string.IsNullOrEmpty(Password)) dst.Password = Password;
            Cn = new SqlConnection(dst.ConnectionString);
            Cn.Open();
        }

        public Recordset Execute(string CommandText, out object RecordsAffected, int Options = -1)
        {
            int affected;
            DataTable t = Query(NewCommand(CommandText), out affected);
            RecordsAffected = affected;
            return new RecordsetClass(t);
        }

        public int BeginTrans()
        {
            Tx = Cn.BeginTransaction();
            return 1;
        }

        public void CommitTrans()
        {
            Tx.Commit();
            Tx = null;
        }

        public void RollbackTrans()
        {
            Tx.Rollback();
            Tx = null;
        }

        public void Close()
        {
            if (Tx != null) RollbackTrans();
            if (Cn != null) Cn.Close();
        }

        internal SqlCommand NewCommand(string sql)
        {
            SqlCommand cmd = new SqlCommand(sql, Cn, Tx);
            // Commands made here never time out (0 means no limit), while an ADO Connection's
            // CommandTimeout defaults to 30 seconds.
            cmd.CommandTimeout = 0;
            return cmd;
        }

        /// <summary>执行并取第一个行集（没有行集时返回 null），同时给出受影响行数</summary>
        internal static DataTable Query(SqlCommand cmd, out int affected)
        {
            DataTable t = null;
            using (cmd)
            using (SqlDataReader rd = cmd.ExecuteReader())
            {
                // Only the first row set is kept and later ones are skipped; ADO lets further
                // results be reached with NextRecordset.
                do
                {
                    if (rd.FieldCount == 0) continue;
                    t = new DataTable();
                    for (int i = 0; i < rd.FieldCount; i++)
                    {
                        string n = rd.GetName(i);
                        // A repeated column name gets its ordinal as a suffix (a second "id" at
                        // ordinal 3 becomes "id_3"), whereas ADO keeps duplicate names in Fields.
                        t.Columns.Add(t.Columns.Contains(n) ? n + "_" + i : n, rd.GetFieldType(i));
                    }
                    object[] values = new object[rd.FieldCount];
                    while (rd.Read())
                    {
                        rd.GetValues(values);
                        t.Rows.Add(values);
                    }
                    break;
                } while (rd.NextResult());
                rd.Close();
                affected = rd.RecordsAffected;
            }
            return t;
        }
    }

    /// <summary>ADO 记录集：静态游标，数据放在 DataTable 中</summary>
    public class RecordsetClass : Recordset
    {
        private DataTable table;
        private int pos;

        public RecordsetClass()
        {
        }

        internal RecordsetClass(DataTable t)
        {
            table = t;
        }

        /// <summary>
        /// Cursor type, lock type and options are ignored, so the result is always a static
        /// snapshot; Source must be SQL text and ActiveConnection a ConnectionClass, while ADO also
        /// accepts a connection string there and honours the lock type.
        /// </summary>
        public void Open(object Source, object ActiveConnection, CursorTypeEnum CursorType, LockTypeEnum LockType, int Options)
        {
            int affected;
            table = ConnectionClass.Query(((ConnectionClass)ActiveConnection).NewCommand((string)Source), out affected);
            pos = 0;
        }

        private DataTable Table
        {
            get
            {
                if (table == null) throw new InvalidOperationException("对象关闭时，不允许操作。");
                return table;
            }
        }

        public Fields Fields
        {
            get { return new FieldsClass(this); }
        }

        public bool EOF
        {
            get { return pos >= Table.Rows.Count; }
        }

        public bool BOF
        {
            get { return pos < 0 || Table.Rows.Count == 0; }
        }

        public int RecordCount
        {
            get { return Table.Rows.Count; }
        }

        public void MoveFirst()
        {
            pos = 0;
        }

        public void MoveNext()
        {
            if (EOF) throw new InvalidOperationException("BOF 或 EOF 中有一个是“真”，或者当前的记录已被删除。");
            pos++;
        }

        public void Close()
        {
            Table.Dispose();
            table = null;
        }

        /// <summary>按 ADO 的 XML 持久化格式（s:Schema + rs:data/z:row）写入 DOM 文档</summary>
        public void Save(object Destination, PersistFormatEnum PersistFormat)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("<xml xmlns:s=\"uuid:BDC6E3F0-6DA3-11d1-A2A3-00AA00C14882\" xmlns:dt=\"uuid:C2F41010-65B3-11d1-A29F-00AA00C14882\" xmlns:rs=\"urn:schemas-microsoft-com:rowset\" xmlns:z=\"#RowsetSchema\">");
            sb.Append("<s:Schema id=\"RowsetSchema\"><s:ElementType name=\"row\" content=\"eltOnly\">");
            for (int i = 0; i < Table.Columns.Count; i++)
            {
                // Each column gets only a name, an ordinal and a data type, without the length and
                // nullability attributes ADO writes into the schema.
                sb.AppendFormat("<s:AttributeType name=\"{0}\" rs:number=\"{1}\"><s:datatype dt:type=\"{2}\"/></s:AttributeType>",
                    Esc(Table.Columns[i].ColumnName), i + 1, XmlTypeOf(Table.Columns[i].DataType));
            }
            sb.Append("<s:extends type=\"rs:rowbase\"/></s:ElementType></s:Schema><rs:data>");
            foreach (DataRow r in Table.Rows)
            {
                sb.Append("<z:row");
                foreach (DataColumn c in Table.Columns)
                {
                    if (r[c] == DBNull.Value) continue;
                    sb.AppendFormat(" {0}=\"{1}\"", c.ColumnName, Esc(XmlValueOf(r[c])));
                }
                sb.Append("/>");
            }
            sb.Append("</rs:data></xml>");
            ((MSXML2.IXMLDOMDocument2)Destination).loadXML(sb.ToString());
        }

        internal DataRow Current
        {
            get
            {
                if (BOF || EOF) throw new InvalidOperationException("BOF 或 EOF 中有一个是“真”，或者当前的记录已被删除。");
                return Table.Rows[pos];
            }
        }

        internal DataTable Data
        {
            get { return Table; }
        }

        private static string Esc(string s)
        {
            return System.Security.SecurityElement.Escape(s);
        }

        private static string XmlTypeOf(Type t)
        {
            switch (Type.GetTypeCode(t))
            {
                case TypeCode.Int32: return "int";
                case TypeCode.Int16: return "i2";
                case TypeCode.Int64: return "i8";
                case TypeCode.Byte: return "ui1";
                case TypeCode.Decimal: return "number";
                case TypeCode.Double: return "float";
                case TypeCode.Single: return "r4";
                case TypeCode.Boolean: return "boolean";
                case TypeCode.DateTime: return "dateTime";
            }
            if (t == typeof(Guid)) return "uuid";
            if (t == typeof(byte[])) return "bin.hex";
            return "string";
        }

        private static string XmlValueOf(object v)
        {
            if (v is DateTime) return ((DateTime)v).ToString("yyyy-MM-dd'T'HH:mm:ss", CultureInfo.InvariantCulture);
            if (v is byte[]) return BitConverter.ToString((byte[])v).Replace("-", "");
            return Convert.ToString(v, CultureInfo.InvariantCulture);
        }

        internal static DataTypeEnum AdoTypeOf(Type t)
        {
            switch (Type.GetTypeCode(t))
            {
                case TypeCode.String: return DataTypeEnum.adVarWChar;
                case TypeCode.Int32: return DataTypeEnum.adInteger;
                case TypeCode.Int16: return DataTypeEnum.adSmallInt;
                case TypeCode.Int64: return DataTypeEnum.adBigInt;
                case TypeCode.Byte: return DataTypeEnum.adUnsignedTinyInt;
                case TypeCode.Decimal: return DataTypeEnum.adNumeric;
                case TypeCode.Double: return DataTypeEnum.adDouble;
                case TypeCode.Single: return DataTypeEnum.adSingle;
                case TypeCode.Boolean: return DataTypeEnum.adBoolean;
                case TypeCode.DateTime: return DataTypeEnum.adDBTimeStamp;
            }
            if (t == typeof(Guid)) return DataTypeEnum.adGUID;
            if (t == typeof(byte[])) return DataTypeEnum.adVarBinary;
            return DataTypeEnum.adVariant;
        }
    }

    internal class FieldsClass : Fields
    {
        private readonly RecordsetClass rs;

        internal FieldsClass(RecordsetClass rs)
        {
            this.rs = rs;
        }

        public int Count
        {
            get { return rs.Data.Columns.Count; }
        }

        public Field this[object Index]
        {
            get
            {
                DataColumn c = Index is string ? rs.Data.Columns[(string)Index] : rs.Data.Columns[Convert.ToInt32(Index)];
                if (c == null) throw new IndexOutOfRangeException("在对应所需名称或序数的集合中，未找到项目。");
                return new FieldClass(rs, c);
            }
        }
    }

    internal class FieldClass : Field
    {
        private readonly RecordsetClass rs;
        private readonly DataColumn col;

        internal FieldClass(RecordsetClass rs, DataColumn col)
        {
            this.rs = rs;
            this.col = col;
        }

        public string Name
        {
            get { return col.ColumnName; }
        }

        public object Value
        {
            get { return rs.Current[col]; }
        }

        public DataTypeEnum Type
        {
            // The type comes from the .NET column type, so char, varchar and nvarchar all report
            // adVarWChar and money reports adNumeric, where ADO reports the type the provider
            // gives.
            get { return RecordsetClass.AdoTypeOf(col.DataType); }
        }
    }

    /// <summary>ADO 命令：存储过程按参数追加的顺序以位置方式调用，输出参数执行后回填</summary>
    public class CommandClass : Command
    {
        private readonly ParametersClass parameters = new ParametersClass();

        public Connection ActiveConnection { get; set; }
        public string CommandText { get; set; }
        public int CommandTimeout { get; set; }
        public CommandTypeEnum CommandType { get; set; }

        public Parameters Parameters
        {
            get { return parameters; }
        }

        public Parameter CreateParameter(string Name, DataTypeEnum Type, ParameterDirectionEnum Direction, int Size, object Value)
        {
            // The name is dropped, so parameters are bound only by the order in which they are
            // appended.
            return new ParameterClass(Type, Direction, Size, Value);
        }

        public Recordset Execute(out object RecordsAffected, ref object Parameters, int Options)
        {
            // The Parameters argument and Options are ignored; ADO takes values from a Parameters
            // array passed here.
            string sql = CommandText;
            List<SqlParameter> sqlParams = new List<SqlParameter>();
            // With adCmdText the appended parameters are not sent and the text runs as is, whereas
            // ADO binds them to ? placeholders in order.
            if (CommandType == CommandTypeEnum.adCmdStoredProc)
            {
                List<string> args = new List<string>();
                foreach (ParameterClass p in parameters.Items)
                {
                    SqlParameter sp = p.ToSql("@p" + sqlParams.Count);
                    args.Add(sp.ParameterName + (p.Direction == ParameterDirectionEnum.adParamOutput ? " output" : ""));
                    sqlParams.Add(sp);
                }
                sql = "exec " + CommandText + " " + string.Join(", ", args.ToArray());
            }
            SqlCommand cmd = ((ConnectionClass)ActiveConnection).NewCommand(sql);
            // A timeout left unset stays 0, meaning no limit, while an ADO Command's
            // CommandTimeout starts at 30 seconds.
            cmd.CommandTimeout = CommandTimeout;
            cmd.Parameters.AddRange(sqlParams.ToArray());
            int affected;
            DataTable t = ConnectionClass.Query(cmd, out affected);
            for (int i = 0; i < sqlParams.Count; i++)
            {
                if (sqlParams[i].Direction == System.Data.ParameterDirection.Output) parameters.Items[i].Value = sqlParams[i].Value;
            }
            RecordsAffected = affected;
            return new RecordsetClass(t);
        }
    }

    internal class ParametersClass : Parameters
    {
        internal readonly List<ParameterClass> Items = new List<ParameterClass>();

        public void Append(object Object)
        {
            Items.Add((ParameterClass)Object);
        }
    }

    internal class ParameterClass : Parameter
    {
        private readonly DataTypeEnum type;
        private readonly int size;
        internal readonly ParameterDirectionEnum Direction;

        internal ParameterClass(DataTypeEnum type, ParameterDirectionEnum direction, int size, object value)
        {
            this.type = type;
            this.size = size;
            Direction = direction;
            Value = value;
        }

        public object Value { get; set; }

        internal SqlParameter ToSql(string name)
        {
            // Only adInteger keeps its type; every other declared type is sent as nvarchar of the
            // given size, unlike ADO, which sends the declared type.
            SqlParameter p = type == DataTypeEnum.adInteger ? new SqlParameter(name, SqlDbType.Int) : new SqlParameter(name, SqlDbType.NVarChar, size);
            p.Direction = Direction == ParameterDirectionEnum.adParamOutput ? System.Data.ParameterDirection.Output : System.Data.ParameterDirection.Input;
            p.Value = Value == null || Value == Type.Missing ? DBNull.Value : Value;
            return p;
        }
    }
}
