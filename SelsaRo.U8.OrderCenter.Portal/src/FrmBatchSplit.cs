/*
 * Drives batch splitting from a simple-list form. InitParentData stores the chosen orders with
 * their timestamps, sets up the list and hooks the save event. On save, the split style is read
 * from the parameter XML and mapped to the service's name. The orders are then sent in numbered
 * groups through a thread-pool call to the large-order split service. When that call ends, any new
 * order ids it reports are added to InsertIds and its message is shown.
 */
using System.Collections.Generic;
using System.Xml;
using SelsaRo.U8.OrderCenter.CommonCls;
using SelsaRo.U8.OrderCenter.Portal.CommonMethod;

namespace SelsaRo.U8.OrderCenter.Portal
{
    /// <summary>
    /// 批量拆单：在批量拆单列表里按商品或按数量录入要拆出的商品，
    /// 所选订单分组后调用大单拆分（/billoperation/splitByLarge）
    /// </summary>
    public class FrmBatchSplit : FrmSimpleList
    {
        /// <summary>
        /// 拆单后新生成的订单id
        /// </summary>
        public List<string> InsertIds = new List<string>();

        /// <summary>
        /// 所选订单id及其时间戳
        /// </summary>
        private Dictionary<string, string> partPubtsDic = new Dictionary<string, string>();

        /// <summary>
        /// 初始化列表类型和所选订单
        /// </summary>
        public void InitParentData(EnumListType listType, string ids, Dictionary<string, string> partPubts)
        {
            partPubtsDic = partPubts;
            InitListPara(listType, ids);
            // Removing before adding keeps a single subscription when InitParentData runs more
            // than once, so one click sends one split request.
            eventSaveClicked -= FrmBatchSplit_eventSaveClicked;
            eventSaveClicked += FrmBatchSplit_eventSaveClicked;
        }

        //确定：执行拆单
        void FrmBatchSplit_eventSaveClicked(string saveJson, string strFilter, string strParaXML, ref bool bSuccess)
        {
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.LoadXml(strParaXML);
            // The splitstyle element is looked up under the root; if it is missing or empty, the
            // save stops with a warning and bSuccess is set to false.
            XmlNode cNode = xmlDoc.DocumentElement.SelectSingleNode("splitstyle");
            string splitstyle = cNode == null ? "" : cNode.InnerText;
            if (splitstyle == "")
            {
                DevTips.ShowMsg("请选择拆单类型!", DevTips.MsgType.Warning);
                bSuccess = false;
                return;
            }
            //界面的0、1对应服务的bygoods、bycount
            switch (splitstyle)
            {
                // Values other than 0 and 1 are sent unchanged.
                case "0":
                    splitstyle = "bygoods";
                    break;
                case "1":
                    splitstyle = "bycount";
                    break;
            }
            Dictionary<string, object> dicParms = new Dictionary<string, object>();
            dicParms.Add("type", splitstyle);
            dicParms.Add("data", saveJson);
            ThreadPoolInvoke invokeService = new ThreadPoolInvoke();
            invokeService.EventThreadPoolEndResult += InvokeService_EventThreadPoolEndResult;
            // bSuccess is not touched on this path; the outcome arrives later through the
            // end-result event.
            invokeService.InitStartThreadPool(ServiceIdEnum.PostSplitByLarge, GetGroups(), dicParms);
        }

        //拆单完成：提示结果，记下新生成的订单
        void InvokeService_EventThreadPoolEndResult(string msg, bool isFreshen, Dictionary<string, object> reservDic)
        {
            if (reservDic.ContainsKey("insertids"))
            {
                InsertIds.AddRange((List<string>)reservDic["insertids"]);
            }
            DevTips.ShowMsg(msg);
        }

        /// <summary>
        /// 所选订单按每组请求数分组，组号从1开始
        /// </summary>
        private Dictionary<string, Dictionary<string, string>> GetGroups()
        {
            Dictionary<string, Dictionary<string, string>> dicDics = new Dictionary<string, Dictionary<string, string>>();
            foreach (string id in partPubtsDic.Keys)
            {
                // A new group starts when none exists yet or when the latest group, keyed by the
                // current count as a string, has reached groupReqNum_ReGift. For example, with a
                // limit of 2 and ids a, b, c: a goes to "1", b goes to "1", c goes to "2".
                string group = (dicDics.Count == 0 || dicDics[dicDics.Count.ToString()].Count >= ConstClass.groupReqNum_ReGift) ? (dicDics.Count + 1).ToString() : dicDics.Count.ToString();
                if (!dicDics.ContainsKey(group))
                {
                    dicDics.Add(group, new Dictionary<string, string>());
                }
                dicDics[group].Add(id, partPubtsDic[id]);
            }
            return dicDics;
        }
    }
}
