/*
 * Maps the EB_Distributor table through LINQ to SQL attributes and replaces a shop's distributor
 * rows in one transaction. Save first collapses the incoming list with ComparintDS so that each
 * shop ID plus distributor_id appears once. It then deletes the matching rows for the given shop
 * with a raw SQL command and inserts the collapsed list through the context's DistributorList. The
 * delete and the insert share one transaction, so a failure in either leaves the table as it was.
 */
using System;
using System.Data.Linq.Mapping;
using System.Data.Linq;
using System.Collections.Generic;
using System.Linq;

namespace SelsaRo.U8.OrderCenter.BusinessProcess
{
    [Table(Name = "EB_Distributor")]
    public class Distributor
    {
        private Int64 _autoID;
        /// <summary>
        /// The database generates this value on insert, and it is read back into the property by
        /// SubmitChanges.
        /// </summary>
        [Column(Name = "autoID", IsPrimaryKey = true, IsDbGenerated = true, DbType = "bigint", CanBeNull = false)]
        public Int64 AutoID
        {
            get { return _autoID; }
            set { _autoID = value; }
        }

        private string _distributor_id;
        /// <summary>
        /// Together with ishopid this forms the key ComparintDS compares, and it is the value the
        /// delete in Save matches on.
        /// </summary>
        [Column(Name = "distributor_id", DbType = "nvarchar", CanBeNull = true)]
        public string distributor_id
        {
            get { return _distributor_id; }
            set
            {
                _distributor_id = value;
            }
        }

        private string _distributor_nick;
        [Column(Name = "distributor_nick", DbType = "nvarchar", CanBeNull = true)]
        public string distributor_nick
        {
            get { return _distributor_nick; }
            set
            {
                _distributor_nick = value;
            }
        }

        private Int64 _ishopid;
        /// <summary>
        /// ComparintDS compares on this value, but the delete in Save filters on its shopID
        /// argument rather than on this property.
        /// </summary>
        [Column(Name = "ishopid", DbType = "bigint", CanBeNull = true)]
        public Int64 ishopid
        {
            get { return _ishopid; }
            set
            {
                _ishopid = value;
            }
        }

        private string _trade_type;
        [Column(Name = "trade_type", DbType = "nvarchar", CanBeNull = true)]
        public string trade_type
        {
            get { return _trade_type; }
            set
            {
                _trade_type = value;
            }
        }

        private DateTime? _start_date;
        [Column(Name = "start_date", DbType = "datetime", CanBeNull = true)]
        public DateTime? start_date
        {
            get { return _start_date; }
            set
            {
                _start_date = value;
            }
        }

        private DateTime? _end_date;
        [Column(Name = "end_date", DbType = "datetime", CanBeNull = true)]
        public DateTime? end_date
        {
            get { return _end_date; }
            set
            {
                _end_date = value;
            }
        }

        private string _status;
        [Column(Name = "status", DbType = "nvarchar", CanBeNull = true)]
        public string status
        {
            get { return _status; }
            set
            {
                _status = value;
            }
        }

        private string _product_line_name;
        [Column(Name = "product_line_name", DbType = "nvarchar", CanBeNull = true)]
        public string product_line_name
        {
            get { return _product_line_name; }
            set
            {
                _product_line_name = value;
            }
        }

        private string _alipay_account;
        [Column(Name = "alipay_account", DbType = "nvarchar", CanBeNull = true)]
        public string alipay_account
        {
            get { return _alipay_account; }
            set
            {
                _alipay_account = value;
            }
        }

        private string _contact_person;
        [Column(Name = "contact_person", DbType = "nvarchar", CanBeNull = true)]
        public string contact_person
        {
            get { return _contact_person; }
            set
            {
                _contact_person = value;
            }
        }

        private string _distributor_name;
        [Column(Name = "distributor_name", DbType = "nvarchar", CanBeNull = true)]
        public string distributor_name
        {

            get { return _distributor_name; }
            set
            {
                _distributor_name = value;
            }

        }

        private string _email;
        [Column(Name = "email", DbType = "nvarchar", CanBeNull = true)]
        public string email
        {
            get { return _email; }
            set
            {
                _email = value;
            }
        }

        private string _mobile_phone;
        [Column(Name = "mobile_phone", DbType = "nvarchar", CanBeNull = true)]
        public string mobile_phone
        {

            get { return _mobile_phone; }
            set
            {
                _mobile_phone = value;
            }

        }

        private string _phone;
        [Column(Name = "phone", DbType = "nvarchar", CanBeNull = true)]
        public string phone
        {
            get { return _phone; }
            set
            {
                _phone = value;
            }
        }

        private string _shop_web_link;
        [Column(Name = "shop_web_link", DbType = "nvarchar", CanBeNull = true)]
        public string shop_web_link
        {
            get { return _shop_web_link; }
            set
            {
                _shop_web_link = value;
            }
        }

        private string _full_name;
        [Column(Name = "full_name", DbType = "nvarchar", CanBeNull = true)]
        public string full_name
        {
            get { return _full_name; }
            set
            {
                _full_name = value;
            }
        }

        private int? _clevel;
        [Column(Name = "clevel", DbType = "int", CanBeNull = true)]
        public int? clevel
        {
            get { return _clevel; }
            set
            {
                _clevel = value;
            }
        }

        private DateTime? _starts;
        [Column(Name = "starts", DbType = "datetime", CanBeNull = true)]
        public DateTime? starts
        {
            get { return _starts; }
            set
            {
                _starts = value;
            }
        }

        /// <summary>
        /// Replaces the stored rows for the given distributors under shopID. It returns true on
        /// success and throws on any failure, so it never returns false; an empty list returns true
        /// without opening a connection.
        /// </summary>
        public static bool Save(List<Distributor> distributorList, string constr,long shopID)
        {
            if (distributorList.Count == 0) return true;
            LinqDB ldb = new LinqDB(constr);
            // Distinct keeps the first entry for each ishopid plus distributor_id string, so a
            // later duplicate in the same batch is dropped rather than inserted.
            IEnumerable<Distributor> distinct = distributorList.Distinct(new ComparintDS());
            distributorList = distinct.ToList<Distributor>();
            // Each id is prepared for the SQL text by doubling its single quotes, and a null id
            // becomes an empty string, so the ids "a" and "b'c" end up as 'a','b''c' in the IN
            // list.
            string[] ids = distributorList.Select(t =>  (t.distributor_id ?? string.Empty).Replace("'", "''")).ToArray();
            ldb.Connection.Open();
            ldb.Transaction = ldb.Connection.BeginTransaction();
            try
            {
                // ExecuteCommand runs at once, inside the transaction set above. It removes this
                // shop's rows whose ids are in the batch, so the insert that follows does not add
                // a second copy of a distributor already stored.
                ldb.ExecuteCommand("delete from eb_distributor where ishopid = " + shopID + " and distributor_id in ('" + string.Join("','", ids) + "')");
                ldb.SubmitChanges();
                // The collapsed list is queued here and written by the next SubmitChanges, which
                // also fills in each AutoID.
                ldb.DistributorList.InsertAllOnSubmit(distributorList.AsEnumerable());
                ldb.SubmitChanges();
                ldb.Transaction.Commit();
                return true;
            }
            catch (Exception exception)
            {
                // Rolling back here also undoes the delete, so a failed insert leaves the old rows
                // in place.
                ldb.Transaction.Rollback();
                throw exception;
            }
            finally
            {
                // Runs on every path, releasing the transaction and closing the connection opened
                // above.
                ldb.Transaction.Dispose();
                ldb.Connection.Close();
            }
        }
    }

    /// <summary>
    /// Equality used by Save: two distributors match when ishopid concatenated with distributor_id
    /// gives the same string, for instance shop 7 with id "42" gives "742", while a null id adds
    /// nothing and gives "7".
    /// </summary>
    public class ComparintDS : IEqualityComparer<Distributor>
    {
        public bool Equals(Distributor item1, Distributor item2)
        {
            // Two nulls count as unequal; if only one argument is null, the member access below
            // throws.
            if (item1 == null && item2 == null)
                return false;
            return (item1.ishopid + item1.distributor_id) == (item2.ishopid + item2.distributor_id);
        }

        /// <summary>
        /// Distributor does not override ToString, so every item gets the same hash and Distinct
        /// compares each pair through Equals.
        /// </summary>
        public int GetHashCode(Distributor item1)
        {
            return item1.ToString().GetHashCode();
        }
    }
}
