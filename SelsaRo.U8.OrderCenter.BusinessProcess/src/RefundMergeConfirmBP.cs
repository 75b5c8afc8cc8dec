/*
 * Confirms the selected refund orders one source trade at a time. It loads the shop and trade id
 * of each selected AutoID through a temporary id table, then groups the ids by shop and tid.
 * RefundConfirmBP then runs once per group, with ObjParam.AutoIDList temporarily replaced by that
 * group's ids. The caller's list is put back once all groups are done.
 */
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using SelsaRo.U8.EB.BusinessDB;

namespace SelsaRo.U8.OrderCenter.BusinessProcess
{
    /// <summary>
    /// 退货合单审核BP：所选退货单按店铺+交易号分组，同一订单的退货单一起审核，
    /// 一组审核失败不影响其他订单的退货单
    /// </summary>
    public class RefundMergeConfirmBP
    {
        private ObjParam _objParam;
        private bool _isSysRequest;

        public ObjParam ObjParam
        {
            get { return _objParam; }
            set { _objParam = value; }
        }

        public bool IsSysRequest
        {
            get { return _isSysRequest; }
            set { _isSysRequest = value; }
        }

        public bool Do()
        {
            if (ObjParam.AutoIDList == null || ObjParam.AutoIDList.Count == 0)
                return false;

            List<List<string>> groups;
            SqlConnection sqlConn = new SqlConnection(ObjParam.LoginInfo.ConnectionStringForNet);
            sqlConn.Open();
            string idTable = "";
            try
            {
                // The ids are bulk-loaded into a temporary table that is joined to EB_RefundOrder.
                // The finally block drops it and closes the connection even if the query throws.
                idTable = EBPubClass.CreateTempBulkTablebyIdList(ObjParam.AutoIDList, "refundmerge_ids", sqlConn);
                DataSet ds = SqlDB.ExecuteDataSet(sqlConn, "select ro.AutoID,ro.cShopID,ro.tid from EB_RefundOrder ro inner join " + idTable + " tmp on tmp.autoid = ro.AutoID");
                // The key joins shop and tid with "|": shop S1 with tids 1001 and 1002 gives two
                // groups. Selected ids that are not found in EB_RefundOrder don't appear in any
                // group.
                groups = EBPubClass.AsEnumerable(ds.Tables[0]).GroupBy(p => p["cShopID"] + "|" + p["tid"])
                    .Select(g => g.Select(p => p["AutoID"].ToString()).ToList()).ToList();
                ds.Dispose();
            }
            finally
            {
                EBPubClass.DropTable(idTable, null, sqlConn);
                sqlConn.Close();
            }

            List<string> autoIDList = ObjParam.AutoIDList;
            // When no selected id matched, there are no groups and the method returns false.
            // Otherwise the result stays true only if every group's confirm returns true. Because
            // Do() is on the left of &&, every group still runs after an earlier one fails.
            bool result = groups.Count > 0;
            foreach (List<string> group in groups)
            {
                ObjParam.AutoIDList = group;
                RefundConfirmBP refundConfirmBP = new RefundConfirmBP();
                refundConfirmBP.IsSysRequest = IsSysRequest;
                refundConfirmBP.ObjParam = ObjParam;
                result = refundConfirmBP.Do() && result;
            }
            ObjParam.AutoIDList = autoIDList;
            return result;
        }
    }
}
