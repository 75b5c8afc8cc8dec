/*
 * Maps rows of EB_OrderPromationOnline holding a promotion's name, ID and description, its
 * discount amount and gift item details, linked by trade and shop IDs; it is a plain data class
 * with no logic.
 */
using System.Data.Linq.Mapping;
namespace SelsaRo.U8.OrderCenter.BusinessProcess
{
    [Table(Name = "EB_OrderPromationOnline")]
    public class PromotionDetail
    {
        private long autoID;
        /// <summary>
        /// The database generates autoID, so it stays unset on a new record and LINQ to SQL fills
        /// it in after the insert.
        /// </summary>
        [Column(Name = "autoID", IsPrimaryKey = true, IsDbGenerated = true, DbType = "bigint", CanBeNull = false)]
        public long AutoID
        {
            get { return autoID; }
            set { autoID = value; }
        }
        private long itradeid;
        /// <summary>
        /// A plain column, neither key nor generated, so the caller must set it; an unset value is
        /// stored as 0.
        /// </summary>
        [Column(Name = "itradeid", IsPrimaryKey = false, IsDbGenerated = false, DbType = "bigint", CanBeNull = true)]
        public long Itradeid
        {
            get { return itradeid; }
            set { itradeid = value; }
        }
        private string id;
        [Column(Name = "id",  DbType = "nvarchar", CanBeNull = true)]
        public string Id
        {
            get { return id; }
            set { id = value; }
        }

        private long ishopid;
        [Column(Name = "ishopid", DbType = "bigint", CanBeNull = true)]
        public long Ishopid
        {
            get { return ishopid; }
            set { ishopid = value; }
        }

        private string promotion_name;
        [Column(Name = "promotion_name", DbType = "nvarchar", CanBeNull = true)]
        public string Promotion_name
        {
            get { return promotion_name; }
            set { promotion_name = value; }
        }
       
        /// <summary>
        /// Starts at 0 on a new object, so an unset discount is inserted as 0 rather than NULL;
        /// because the type is nullable, a NULL read from the column still loads as null.
        /// </summary>
        private decimal? discount_fee=0;
        [Column(Name = "discount_fee", DbType = "decimal", CanBeNull = true)]
        public decimal? Discount_fee
        {
            get { return discount_fee; }
            set { discount_fee = value; }
        }

        private string gift_item_name;
        [Column(Name = "gift_item_name", DbType = "nvarchar", CanBeNull = true)]
        public string Gift_item_name
        {
            get { return gift_item_name; }
            set { gift_item_name = value; }
        }

        private string gift_item_id;
        [Column(Name = "gift_item_id", DbType = "nvarchar", CanBeNull = true)]
        public string Gift_item_id
        {
            get { return gift_item_id; }
            set { gift_item_id = value; }
        }

        /// <summary>
        /// Same default as discount_fee: 0 on a new object, null only when set that way or read
        /// back from a NULL column.
        /// </summary>
        private int? gift_item_num=0;
        [Column(Name = "gift_item_num", DbType = "int", CanBeNull = true)]
        public int? Gift_item_num
        {
            get { return gift_item_num; }
            set { gift_item_num = value; }
        }

        private string promotion_desc;
        [Column(Name = "promotion_desc", DbType = "nvarchar", CanBeNull = true)]
        public string Promotion_desc
        {
            get { return promotion_desc; }
            set { promotion_desc = value; }
        }

        private string promotion_id;
        [Column(Name = "promotion_id", DbType = "nvarchar", CanBeNull = true)]
        public string Promotion_id
        {
            get { return promotion_id; }
            set { promotion_id = value; }
        }
    }
}
