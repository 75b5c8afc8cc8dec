/*
 * Maps rows of EB_ItemInvContrapose, each pairing a platform listing and SKU with a stock item and
 * a shop, and saves batches of them by updating existing rows or inserting new ones. Save first
 * drops duplicates from the incoming list, using Comparint and the key of listing ID plus SKU ID.
 * Then, in one transaction, it loads the shop's existing rows with matching keys, overwrites their
 * descriptive fields from the incoming copies, and queues the other items for insert. The key
 * treats a null SKU ID as an empty string, so a listing without a SKU matches on its listing ID
 * alone.
 */
using System.Collections.Generic;
using System.Data;
using System.Data.Linq;
using System.Linq;
using System.Data.Linq.Mapping;
using System;

namespace SelsaRo.U8.OrderCenter.BusinessProcess
{
	#region 平台宝贝对应物料表模型
	/// <summary>
    /// 多平台宝贝以及与物料对照表模型
	/// </summary>
	[Table(Name = "EB_ItemInvContrapose")]
    public class ItemInvContrapose
	{
		#region private variables

		//对应EB_ItemInvContrapose表的 OID 主键
		private long _oid;
		//对应EB_ItemInvContrapose表的 CItemOID，仓储ID
		private long _cItemOID;
		//对应EB_ItemInvContrapose表的CItemCode，仓储编码
		private string _cItemCode = string.Empty;
		//对应EB_ItemInvContrapose表的CItemName，仓储名称
		private string _cItemName = string.Empty;
		//对应EB_ItemInvContrapose表的CShopOID，商店ID
		private long _cShopOID;
		//对应EB_ItemInvContrapose表的cShopCode，商店编码
		private string _cShopCode = string.Empty;
		//对应EB_ItemInvContrapose表的CShopName，商店名称
		private string _cShopName = string.Empty;
		//对应EB_ItemInvContrapose表的cEBItemCode，平台宝贝ID
		private string _num_iid = string.Empty;
		//对应EB_ItemInvContrapose表的cEBItemName，平台宝贝名称
		private string _title = string.Empty;
		//对应EB_ItemInvContrapose表的cEBSKUID，平台SKU_ID
		private string _sku_id = string.Empty;
		//对应EB_ItemInvContrapose表的cEBItemMemo，平台宝贝简介
		private string _desc = string.Empty;
		//对应EB_ItemInvContrapose表的cOutIID， 平台宝贝外部ID
		private string _outer_id = string.Empty;
		//对应EB_ItemInvContrapose表的cOutSKUID，平台SKU外部ID
		private string _cOutSKUID = string.Empty;
		//对应EB_ItemInvContrapose表的properties_name，SKU属性
		private string _properties_name = string.Empty;
		//对应EB_ItemInvContrapose表的properties，SKU pid values的组合,用于唯一标识多个sku
		private string _properties = string.Empty;
		//对应EB_ItemInvContrapose表的approve_status，依赖于商品上下架状态
		private string _approve_status = string.Empty;

		#endregion

		#region public properties
		/// <summary>
		/// The database generates OID, and after SubmitChanges inserts a row, LINQ to SQL writes
		/// the generated value back into this property.
		/// </summary>
		[Column(Name = "OID", IsPrimaryKey = true, IsDbGenerated = true, DbType = "bigint", CanBeNull = false)]
		public long Oid
		{
			get { return _oid; }
			set { _oid = value; }
		}

        [Column(Name = "cItemOID", DbType = "bigint", CanBeNull = true)]
		public long CItemOID
		{
			get { return _cItemOID; }
			set { _cItemOID = value; }
		}

        [Column(Name = "cItemCode", DbType = "nvarchar", CanBeNull = true)]
		public string CItemCode
		{
			get { return _cItemCode; }
			set { _cItemCode = value; }
		}

        [Column(Name = "cItemName", DbType = "nvarchar", CanBeNull = true)]
		public string CItemName
		{
			get { return _cItemName; }
			set { _cItemName = value; }
		}

        [Column(Name = "cShopOID", DbType = "bigint", CanBeNull = true)]
		public long CShopOID
		{
			get { return _cShopOID; }
			set { _cShopOID = value; }
		}

        [Column(Name = "cShopCode", DbType = "nvarchar", CanBeNull = true)]
		public string CShopCode
		{
			get { return _cShopCode; }
			set { _cShopCode = value; }
		}

        [Column(Name = "cShopName", DbType = "nvarchar", CanBeNull = true)]
		public string CShopName
		{
			get { return _cShopName; }
			set { _cShopName = value; }
		}

        [Column(Name = "cEBItemCode", DbType = "nvarchar", CanBeNull = true)]
		public string Num_iid
		{
			get { return _num_iid; }
			set { _num_iid = value; }
		}

        [Column(Name = "cEBItemName", DbType = "nvarchar", CanBeNull = true)]
		public string Title
		{
			get { return _title; }
			set { _title = value; }
		}

        [Column(Name = "cEBSKUID", DbType = "nvarchar", CanBeNull = true)]
		public string Sku_id
		{
			get { return _sku_id; }
			set { _sku_id = value; }
		}

        [Column(Name = "cEBItemMemo", DbType = "nvarchar", CanBeNull = true)]
		public string Desc
		{
			get { return _desc; }
			set { _desc = value; }
		}

        [Column(Name = "cOutIID", DbType = "nvarchar", CanBeNull = true)]
		public string Outer_id
		{
			get { return _outer_id; }
			set { _outer_id = value; }
		}

        [Column(Name = "cOutSKUID", DbType = "nvarchar", CanBeNull = true)]
		public string COutSKUID
		{
			get { return _cOutSKUID; }
			set { _cOutSKUID = value; }
		}

        [Column(Name = "properties_name",DbType = "nvarchar", CanBeNull = true)]
		public string properties_name
		{
			get { return _properties_name; }
			set { _properties_name = value; }
		}

        [Column(Name = "properties", DbType = "nvarchar", CanBeNull = true)]
		public string properties
		{
			get { return _properties; }
			set { _properties = value; }
		}

        [Column(Name = "approve_status", DbType = "nvarchar", CanBeNull = true)]
		public string approve_status
		{
			get { return _approve_status; }
			set { _approve_status = value; }
		}

        /// <summary>
        /// Returns true only after the commit; any failure rolls back and rethrows, so callers
        /// never see false. shopID limits which existing rows can match but is not written to
        /// inserted items. Example: incoming keys 100+A, 100+A and 200+null reduce to 100A and 200;
        /// if the shop already has a 100A row, that row is updated and 200 is inserted.
        /// </summary>
        public static bool Save(List<ItemInvContrapose> itemList, string constr, long shopID)
        {
            LinqDB linqDB = new LinqDB(constr);
            // Keeps the first item for each key, which makes the keys unique; ToDictionary below
            // depends on this and would throw on a duplicate key.
            var query = itemList.Distinct(new Comparint());
            itemList = query.ToList();
            // The transaction is set on the context before any query, so the load, the updates and
            // the inserts all run inside it.
            linqDB.Connection.Open();
            linqDB.Transaction = linqDB.Connection.BeginTransaction();
          
            try
            {
                #region 使用Linq批量插入数据
                List<ItemInvContrapose> insertList = new List<ItemInvContrapose>();

                List<ItemInvContrapose> updateList = new List<ItemInvContrapose>();
                string[] cEBItemCodeSkuArray = itemList.Select(t => t.Num_iid + t.Sku_id).Distinct().ToArray();

                // AsEnumerable moves the filter into memory, so every row of the table is read and
                // then filtered by key and by shop.
                List<ItemInvContrapose> oldItemList = linqDB.ItemList.AsEnumerable().Where(T =>cEBItemCodeSkuArray.Contains(T.Num_iid+(T.Sku_id??"")) && T.CShopOID == shopID).ToList();

                string[] updateItemArray = (from T in oldItemList select T.Num_iid +T.Sku_id ).ToArray();
                if (updateItemArray.Length > 0)
                {
                    updateList = itemList.AsEnumerable().Where(T => updateItemArray.Contains(T.Num_iid +T.Sku_id)) .ToList();
                    // Except compares by reference here, so it removes exactly the incoming
                    // objects chosen as updates and leaves the rest to insert.
                    insertList = itemList.Except(updateList.AsEnumerable()).ToList();
                    Dictionary<string, ItemInvContrapose> dicUpdateItem = updateList.AsEnumerable().ToDictionary(T => T.Num_iid + T.Sku_id);
                  
                    // Only the descriptive fields are copied, so an existing row keeps its stored
                    // OID, stock item columns and shop columns. Every old row's key is in the
                    // dictionary, because updateList was chosen with those same keys.
                    oldItemList.ForEach(item => {
                        item.Desc=dicUpdateItem[item.Num_iid+item.Sku_id].Desc;
                        item.Title=dicUpdateItem[item.Num_iid+item.Sku_id].Title;
                        item.properties = dicUpdateItem[item.Num_iid + item.Sku_id].properties;
                        item.properties_name = dicUpdateItem[item.Num_iid + item.Sku_id].properties_name;
                        item.Outer_id = dicUpdateItem[item.Num_iid + item.Sku_id].Outer_id;
                        item.COutSKUID = dicUpdateItem[item.Num_iid + item.Sku_id].COutSKUID;
                        item.approve_status = dicUpdateItem[item.Num_iid + item.Sku_id].approve_status;
                    });
                }
                else
                {
                    insertList = itemList;
                }
                if (insertList.Count > 0)
                {
                    linqDB.ItemList.InsertAllOnSubmit(insertList.AsEnumerable());
                }
                // Writes the edits to the loaded old rows together with the queued inserts.
                linqDB.SubmitChanges();
                linqDB.Transaction.Commit();
                return true;
                #endregion
            }
            catch (Exception err)
            {
                linqDB.Transaction.Rollback();
                throw err;
            }
            finally
            {
                // Runs after both success and failure and releases the transaction, connection and
                // context created at the top of Save.
                linqDB.Transaction.Dispose();
                linqDB.Connection.Close();
                linqDB.Dispose();
            }
        }
		#endregion
	}
    /// <summary>
    /// Equality on the listing ID plus SKU ID key, used by Save's Distinct. Two nulls compare
    /// unequal, and a single null argument throws on member access.
    /// </summary>
    public class Comparint : IEqualityComparer<ItemInvContrapose>
    {
        public bool Equals(ItemInvContrapose item1, ItemInvContrapose item2)
        {
           if(item1==null&&item2==null)
               return false;
           else
            return item1.Num_iid+(item1.Sku_id==null?"":item1.Sku_id) == item2.Num_iid + (item2.Sku_id == null ? "" : item2.Sku_id);
        }
        public int GetHashCode(ItemInvContrapose item1)
        {
            // ItemInvContrapose does not override ToString, so this returns the type name and
            // every item gets the same hash; Distinct then decides duplicates through Equals
            // alone.
            return item1.ToString().GetHashCode();
        }
    }
	#endregion
}
