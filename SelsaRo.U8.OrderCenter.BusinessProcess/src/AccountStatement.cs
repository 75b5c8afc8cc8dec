/*
 * Maps rows of the EB_AccountStatement table to objects through LINQ to SQL attributes and writes
 * batches of them in one transaction. Save4Import inserts a list as given and returns the
 * database-generated keys as strings. Save4Download first drops statements in the batch that share
 * a shop ID and financial number, as judged by ComparintAS, then inserts the rest and returns
 * them. Both methods open the LinqDB connection and attach a transaction before inserting. On
 * failure they roll back and rethrow, and in either case they close the connection in finally.
 */
using System;
using System.Data.Linq.Mapping;
using System.Data.Linq;
using System.Collections.Generic;
using System.Linq;

namespace SelsaRo.U8.OrderCenter.BusinessProcess
{
    /// <summary>
    /// Each property below is bound by its Column attribute's Name, so the column name in the
    /// attribute, not the property name, is what must match the table.
    /// </summary>
    [Table(Name = "EB_AccountStatement")]
    public class AccountStatement
    {
        private Int64 _oid;
        /// <summary>
        /// Marked IsDbGenerated, so the database assigns this value on insert and SubmitChanges
        /// writes it back into the property; the save methods read it only after that call.
        /// </summary>
        [Column(Name = "oid", IsPrimaryKey = true, IsDbGenerated = true, DbType = "bigint")]
        public Int64 Oid
        {
            get { return _oid; }
            set
            {
                _oid = value;
            }
        }

        private Int64 _cShopID;
        [Column(Name = "cShopID", DbType = "bigint", CanBeNull = true)]
        public Int64 CShopID
        {
            get { return _cShopID; }
            set
            {
                _cShopID = value;
            }
        }

        private string _cAlipayNo = string.Empty;
        [Column(Name = "cAlipayNo", DbType = "nvarchar", CanBeNull = true)]
        public string CAlipayNo
        {
            get { return _cAlipayNo; }
            set 
            {
                _cAlipayNo = value;
            }
        }

        private string _cFinancialNo = string.Empty;
        /// <summary>
        /// Together with CShopID this forms the key ComparintAS compares, so of two statements in
        /// one download batch with the same shop and financial number only the first is kept.
        /// </summary>
        [Column(Name = "cFinancialNo", DbType = "nvarchar", CanBeNull = true)]
        public string CFinancialNo
        {
            get { return _cFinancialNo; }
            set 
            {
                _cFinancialNo = value;
            }
        }

        private string _cBusinessNo = string.Empty;
        /// <summary>
        /// The column is spelled cBussinessNo, unlike the property, and cBussinessTypeName below
        /// differs the same way; the attribute names must keep that spelling to map to the table.
        /// </summary>
        [Column(Name = "cBussinessNo", DbType = "nvarchar", CanBeNull = true)]
        public string CBusinessNo
        {
            get { return _cBusinessNo; }
            set 
            {
                _cBusinessNo = value;
            }
        }

        private string _cTrasTypeName = string.Empty ;
        [Column(Name = "cTrasTypeName", DbType = "nvarchar", CanBeNull = true)]
        public string CTrasTypeName {
            get { return _cTrasTypeName; }
            set 
            {
                _cTrasTypeName = value;
            }
        }

        private string _cBusinessTypeName = string.Empty;
        [Column(Name = "cBussinessTypeName", DbType = "nvarchar", CanBeNull = true)]
        public string CBusinessTypeName
        {
            get { return _cBusinessTypeName; }
            set 
            {
                _cBusinessTypeName = value;
            }
        }

        private string _cTradingFloorName = string.Empty;
        [Column(Name = "cTradingFloorName", DbType = "nvarchar", CanBeNull = true)]
        public string CTradingFloorName 
        {
            get { return _cTradingFloorName; }
            set 
            {
                _cTradingFloorName = value;
            }
        }

        private string _cTransactionChannel = string.Empty;
        [Column(Name = "cTransactionChannel", DbType = "nvarchar", CanBeNull = true)]
        public string CTransactionChannel {
            get { return _cTransactionChannel; }
            set 
            {
                _cTransactionChannel = value;
            }
        }

        private string _tid = string.Empty;
        [Column(Name = "tid", DbType = "nvarchar", CanBeNull = true)]
        public string Tid 
        {
            get { return _tid; }
            set 
            {
                _tid = value;
            }
        }

        private DateTime? _dEndTime; 
        [Column(Name = "dEndTime", DbType = "datetime", CanBeNull = true)]
        public DateTime? DEndTime
        {
            get { return _dEndTime; }
            set 
            {
                _dEndTime = value;
            }
        }

        private string _cBuyerAlipayNo = string.Empty;
        [Column(Name = "cBuyerAlipayNo", DbType = "nvarchar", CanBeNull = true)]
        public string CBuyerAlipayNo
        {
            get { return _cBuyerAlipayNo; }
            set 
            {
                _cBuyerAlipayNo = value;
            }
        }

        private string _cItemName = string.Empty;
        [Column(Name = "citemName", DbType = "nvarchar", CanBeNull = true)]
        public string CItemName
        {
            get { return _cItemName; }
            set 
            {
                _cItemName = value;
            }
        }

        private string _cFeeItem = string.Empty;
        [Column(Name = "cFeeItem", DbType = "nvarchar", CanBeNull = true)]
        public string CFeeItem
        {
            get { return _cFeeItem; }
            set 
            {
                _cFeeItem = value;
            }
        }

        /// <summary>
        /// The money fields start at 0.00M rather than being nullable, so a statement built without
        /// them is inserted with zero amounts.
        /// </summary>
        private decimal _decReceivedPayment = 0.00M;
        [Column(Name = "decReceivedPayment", DbType = "decimal", CanBeNull = true)]
        public decimal DecReceivedPayment
        {
            get { return _decReceivedPayment; }
            set 
            {
                _decReceivedPayment = value;
            }
        }

        private decimal _decExpendPayment = 0.00M;
        [Column(Name = "decExpendPayment", DbType = "decimal", CanBeNull = true)]
        public decimal DecExpendPayment
        {
            get { return _decExpendPayment; }
            set 
            {
                _decExpendPayment = value;
            }
        }

        private decimal _decBalance = 0.00M;
        [Column(Name = "decBalance", DbType = "decimal", CanBeNull = true)]
        public decimal DecBalance
        {
            get { return _decBalance; }
            set 
            {
                _decBalance = value;
            }
        }

        private string _cBlender = string.Empty;
        [Column(Name = "cBlender", DbType = "nvarchar", CanBeNull = true)]
        public string CBlender 
        {
            get { return _cBlender; }
            set 
            {
                _cBlender = value;
            }
        }

        /// <summary>
        /// Starts null, so a new statement is inserted with no blend time until a caller sets one.
        /// </summary>
        private DateTime? _dBlendTime = null;
        [Column( Name = "dBlendTime", DbType="datetime", CanBeNull = true)]
        public DateTime? DBlendTime
        {
            get { return _dBlendTime; }
            set 
            {
                _dBlendTime = value;
            }
        }

        private string _Memo = string.Empty;
        [Column(Name = "Memo", DbType = "nvarchar", CanBeNull = true)]
        public string Memo
        {
            get { return _Memo; }
            set { _Memo = value; }
        }

        private bool _bhandadd = false;

        [Column(Name = "bhandadd", DbType = "bit", CanBeNull = true)]
        public bool Bhandadd
        {
            get { return _bhandadd; }
            set { _bhandadd = value; }
        }

        /// <summary>
        /// Inserts every statement in statementList in one transaction and returns their generated
        /// Oids as strings, in list order. Unlike Save4Download it removes no duplicates, and an
        /// empty list still opens a connection and returns an empty array.
        /// </summary>
        public static string[] Save4Import(List<AccountStatement> statementList, string constr)
        {
            LinqDB ldb = new LinqDB(constr);
            ldb.Connection.Open();
            // The transaction is attached to the context before SubmitChanges so the inserts run
            // inside it and the Rollback below can undo them.
            ldb.Transaction = ldb.Connection.BeginTransaction();
            try
            {
                string[] Oids = null;
                AccountStatement[] addingCs = statementList.ToArray();
                ldb.StatementList.InsertAllOnSubmit(addingCs.AsEnumerable());
                ldb.SubmitChanges();
                ldb.Transaction.Commit();
                // Read after SubmitChanges because the insert is what fills in each Oid; reading
                // them earlier would give 0 for every statement.
                Oids = statementList.Select(t => t.Oid.ToString()).ToArray();
                return Oids;
            }
            catch (Exception e)
            {
                // Any failure in the insert or the commit undoes the whole batch, so either all
                // rows are stored or none, and the exception then goes back to the caller.
                ldb.Transaction.Rollback();
                throw e;
            }
            finally
            {
                // Runs on success and on failure alike, releasing the transaction and closing the
                // connection opened above.
                ldb.Transaction.Dispose();
                ldb.Connection.Close();
            }
        }

        /// <summary>
        /// Removes duplicates within the batch, inserts the remainder in one transaction and
        /// returns that deduplicated list, whose Oids the insert has set; callers should use the
        /// returned list, not the one they passed in.
        /// </summary>
        public static List<AccountStatement> Save4Download(List<AccountStatement> statementList, string constr)
        {
            // An empty list is returned at once without opening a connection.
            if (statementList.Count == 0)
                return statementList;
            // Distinct keeps the first statement for each shop ID plus financial number; only the
            // batch itself is checked, not rows already in the table.
            IEnumerable<AccountStatement> distinct = statementList.Distinct(new ComparintAS());
            statementList = distinct.ToList<AccountStatement>();
            LinqDB ldb = new LinqDB(constr);
            ldb.Connection.Open();
            ldb.Transaction = ldb.Connection.BeginTransaction();
            try
            {
                AccountStatement[] addingCs = statementList.ToArray();

                ldb.StatementList.InsertAllOnSubmit(addingCs.AsEnumerable());
                ldb.SubmitChanges();
                ldb.Transaction.Commit();
            }
            catch (Exception exception)
            {
                ldb.Transaction.Rollback();
                throw exception;
            }
            finally
            {
                ldb.Transaction.Dispose();
                ldb.Connection.Close();
            }
            return statementList;
        }


    }

    /// <summary>
    /// Equality used by Save4Download: two statements match when the shop ID concatenated with the
    /// financial number gives the same string, for example shop 12 with "345" yields "12345".
    /// </summary>
    public class ComparintAS : IEqualityComparer<AccountStatement>
    {
        public bool Equals(AccountStatement statement1, AccountStatement statement2)
        {
            // Two nulls count as unequal; if only one argument is null, the member access below
            // throws.
            if (statement1 == null && statement2 == null)
                return false;
            return (statement1.CShopID + statement1.CFinancialNo)
                    == (statement2.CShopID + statement2.CFinancialNo);
        }

        /// <summary>
        /// AccountStatement does not override ToString, so this hashes the type name and gives
        /// every statement the same hash, leaving Distinct to decide by Equals alone.
        /// </summary>
        public int GetHashCode(AccountStatement statement)
        {
            return statement.ToString().GetHashCode();
        }
    }
}
