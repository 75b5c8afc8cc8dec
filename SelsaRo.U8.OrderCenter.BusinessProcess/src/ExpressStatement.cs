/*
 * Maps the EB_ExpressStatement table through LINQ to SQL attributes and stores batches of express
 * statements while skipping ones already recorded. Save reads the stored rows whose express code
 * appears in the batch. It removes from the caller's list each entry that matches a stored row by
 * both code and express company ID, and reports the removed codes through repeatStatement. It then
 * inserts the rest in one transaction and returns their generated keys.
 */
using System;
using System.Data.Linq.Mapping;
using System.Data.Linq;
using System.Collections.Generic;
using System.Linq;

namespace SelsaRo.U8.OrderCenter.BusinessProcess
{
    [Table(Name = "EB_ExpressStatement")]
    public class ExpressStatement
    {
         private Int64 _oid;
        /// <summary>
        /// The database assigns this value on insert, and SubmitChanges writes it back into the
        /// property.
        /// </summary>
        [Column(Name = "oid", IsPrimaryKey = true, IsDbGenerated = true, DbType = "bigint")]
        public Int64 Oid
        {
            get { return _oid; }
            set { _oid = value; }
        }

        private Int64 _cExpressCoID;
        [Column(Name = "cExpressCoID", DbType = "bigint", CanBeNull = true)]
        public Int64 CExpressCoID
        {
            get { return _cExpressCoID; }
            set { _cExpressCoID = value; }
        }

        private DateTime? _dDate;
        [Column(Name = "dDate", DbType = "datetime", CanBeNull = true)]
        public DateTime? DDate
        {
            get { return _dDate; }
            set { _dDate = value; }
        }

        private string _cExpressCode = string.Empty;
        [Column(Name = "cExpressCode", DbType = "nvarchar", CanBeNull = true)]
        public string CExpressCode
        {
            get { return _cExpressCode; }
            set { _cExpressCode = value; }
        }

        private string _cReceiverName = string.Empty;
        [Column(Name = "cReceiverName", DbType = "nvarchar", CanBeNull = true)]
        public string CReceiverName
        {
            get { return _cReceiverName; }
            set { _cReceiverName = value; }
        }

        private string _cAddress = string.Empty;
        [Column(Name = "cAddress", DbType = "nvarchar", CanBeNull = true)]
        public string CAddress
        {
            get { return _cAddress; }
            set { _cAddress = value; }
        }

        private decimal _iWeight = 0.00M;
        [Column(Name = "iWeight", DbType = "decimal", CanBeNull = true)]
        public decimal IWeight
        {
            get { return _iWeight; }
            set { _iWeight = value; }
        }

        private decimal _iExpressFee = 0.00M;
        [Column(Name = "iExpressFee", DbType = "decimal", CanBeNull = true)]
        public decimal IExpressFee
        {
            get { return _iExpressFee; }
            set { _iExpressFee = value; }
        }

        /// <summary>
        /// Nullable but initialised to 0.00M, so a new statement stores zero here unless a caller
        /// sets it to null.
        /// </summary>
        private decimal? _iDifference = 0.00M;
        [Column(Name = "iDifference", DbType = "decimal", CanBeNull = true)]
        public decimal? IDifference
        {
            get { return _iDifference; }
            set { _iDifference = value; }
        }

        private string _cAPVouchID = string.Empty;
        [Column(Name = "cAPVouchID", DbType = "nvarchar", CanBeNull = true)]
        public string CAPVouchID
        {
            get { return _cAPVouchID; }
            set { _cAPVouchID = value; }
        }

        private string _cBlender = string.Empty;
        [Column(Name = "cBlender", DbType = "nvarchar", CanBeNull = true)]
        public string CBlender
        {
            get { return _cBlender; }
            set { _cBlender = value; }
        }

        private DateTime? _dBlendTime;
        [Column(Name = "dBlendTime", DbType = "datetime", CanBeNull = true)]
        public DateTime? DBlendTime
        {
            get { return _dBlendTime; }
            set { _dBlendTime = value; }
        }

        private string _cMemo = string.Empty;
        [Column(Name = "cMemo", DbType = "nvarchar", CanBeNull = true)]
        public string CMemo
        {
            get { return _cMemo; }
            set { _cMemo = value; }
        }

        private string _cshipcode = string.Empty;
        [Column(Name = "cshipcode", DbType = "nvarchar", CanBeNull = true)]
        public string cshipcode
        {
            get { return _cshipcode; }
            set { _cshipcode = value; }
        }

        /// <summary>
        /// Changes both lists it receives: statementList loses the entries already stored and
        /// repeatStatement gains their codes. It returns the generated Oids of the entries actually
        /// inserted, in list order, or an empty array if every entry was already stored.
        /// </summary>
        public static string[] Save(List<ExpressStatement> statementList, string constr, List<string> repeatStatement)
        {
            LinqDB ldb = new LinqDB(constr);
            ldb.Connection.Open();
            ldb.Transaction = ldb.Connection.BeginTransaction();
            try
            {
                string[] daterange_cExpressCodeList = statementList.Select(t => t.CExpressCode).ToArray();
                string[] Oids = null;
                // AsEnumerable makes the Contains filter run in memory over the rows read from
                // ExpStatementList, keeping the stored rows whose code appears in the batch.
                List<ExpressStatement> oldCsta = ldb.ExpStatementList.AsEnumerable().Where(T => daterange_cExpressCodeList.Contains(T.CExpressCode)).ToList<ExpressStatement>();
                // The loop walks backward so that removing item i does not shift the items not yet
                // visited; with three items, removing index 2 leaves indexes 0 and 1 where they
                // were.
                for (int i = statementList.Count - 1; i >= 0; i--)
                {
                    foreach (ExpressStatement cs in oldCsta )
                    {
                        // A matching code alone is not enough: the stored row must also have the
                        // same express company ID, so the same code from another company is still
                        // inserted. An entry with a null CExpressCode throws here.
                        if (statementList[i].CExpressCode.Equals(cs.CExpressCode) && statementList[i].CExpressCoID.Equals(cs.CExpressCoID))
                        {
                            // A code is added once for each removed entry, so a batch holding a
                            // stored code twice adds it twice.
                            repeatStatement.Add(cs.CExpressCode);
                            statementList.Remove(statementList[i]);
                            break;
                        }
                    }
                }
                ExpressStatement[] addingCs = statementList.ToArray();       

                ldb.ExpStatementList.InsertAllOnSubmit(addingCs.AsEnumerable());
                ldb.SubmitChanges();
                ldb.Transaction.Commit();
                // Read after SubmitChanges, which fills in each Oid for the inserted entries.
                Oids = statementList.Select(t => t.Oid.ToString()).ToArray();
                return Oids;
            }
            catch (Exception exception)
            {
                // Only the database work is undone here; entries already removed from
                // statementList and codes already added to repeatStatement stay as they are.
                ldb.Transaction.Rollback();
                throw exception;
            }
            finally
            {
                ldb.Transaction.Dispose();
                ldb.Connection.Close();
            }
        }

    }

    /// <summary>
    /// Equality keyed on CExpressCoID concatenated with CExpressCode, the same pair Save checks
    /// against stored rows; for example company 3 with code "A1" gives "3A1".
    /// </summary>
    public class ComparintES : IEqualityComparer<ExpressStatement>
    {
        public bool Equals(ExpressStatement statement1, ExpressStatement statement2)
        {
            // Two nulls count as unequal; if only one argument is null, the member access below
            // throws.
            if (statement1 == null && statement2 == null)
                return false;
            return (statement1.CExpressCoID + statement1.CExpressCode)
                    == (statement2.CExpressCoID + statement2.CExpressCode);
        }

        /// <summary>
        /// ExpressStatement does not override ToString, so all statements share one hash and any
        /// hashed lookup falls back on Equals for each pair.
        /// </summary>
        public int GetHashCode(ExpressStatement statement)
        {
            return statement.ToString().GetHashCode();
        }
    }
}
