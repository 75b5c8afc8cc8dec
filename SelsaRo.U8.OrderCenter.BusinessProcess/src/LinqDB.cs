/*
 * Opens one LINQ to SQL DataContext on the given connection string and exposes ten e-commerce
 * document tables through it. Each property calls GetTable<T>() on every read, and the entity
 * type's mapping picks the table. Queries built from any of these properties run through this one
 * context. Changes made to loaded entities are tracked by that same context and written together
 * when SubmitChanges is called on it.
 */
using System.Data.Linq;

namespace SelsaRo.U8.OrderCenter.BusinessProcess
{
    /// <summary>
    /// 电商单据的Linq数据上下文
    /// </summary>
    public class LinqDB : DataContext
    {
        public LinqDB(string connectionString)
            : base(connectionString)
        {
        }

        public Table<Trade> TradeList
        {
            get { return GetTable<Trade>(); }
        }

        public Table<Order> OrderList
        {
            get { return GetTable<Order>(); }
        }

        public Table<ServiceOrder> ServiceOrderList
        {
            get { return GetTable<ServiceOrder>(); }
        }

        public Table<PromotionDetail> PromotionDetailList
        {
            get { return GetTable<PromotionDetail>(); }
        }

        public Table<Refund> RefundList
        {
            get { return GetTable<Refund>(); }
        }

        public Table<RefundDetail> RefundDetailList
        {
            get { return GetTable<RefundDetail>(); }
        }

        public Table<AccountStatement> StatementList
        {
            get { return GetTable<AccountStatement>(); }
        }

        public Table<ExpressStatement> ExpStatementList
        {
            get { return GetTable<ExpressStatement>(); }
        }

        public Table<Distributor> DistributorList
        {
            get { return GetTable<Distributor>(); }
        }

        public Table<ItemInvContrapose> ItemList
        {
            get { return GetTable<ItemInvContrapose>(); }
        }
    }
}
