/*
 * Declares what a reference-list source exposes. That covers the data and column tables, request
 * addresses, the post payload, paging state, filter settings and the reference id. DEVInfo
 * implements it by fetching tables on demand through RefData.
 */
using System.Collections.Generic;

namespace SelsaRo.U8.OrderCenter.PopDevRefCtrl.MODEL
{
    public interface IDevInfo
    {
        /// <summary>
        /// In DEVInfo, reading either table triggers a fetch whenever no table has been assigned.
        /// </summary>
        System.Data.DataTable DevDT { get; set; }
        System.Data.DataTable DevMeta { get; set; }
        System.Data.DataTable SelectDT { get; set; }
        string ReqUrl { get; set; }
        string SearchUrl { get; set; }
        string SessionId { get; set; }
        string ConfirmUrl { get; set; }
        string MetaUrl { get; set; }
        string DataUrl { get; set; }
        string DataCountUrl { get; set; }
        string ContentType { get; set; }
        object PostResult { get; set; }
        PostDataContract.PostData.PostData PostDataValue { get; set; }
        /// <summary>
        /// This is typed as the concrete DevPageInfo, not IDevPageInfo, so every implementer must
        /// use that class.
        /// </summary>
        DevPageInfo PageInfo { get; set; }
        string GetFilterString(string value);


        /// <summary>
        /// 参照数据集
        /// </summary>
        Dictionary<string, object> refDataInfoDic { get; set; }
        /// <summary>
        /// DEVInfo gives this method an empty body.
        /// </summary>
        void PostData(Dictionary<string, string> paras);

        HttpHelper.HttpHelper Helper { get; set; }
        string SelectField { get; set; }
        string ViewName { get; set; }
        string FilterValue { get; set; }
        string FilterName { get; set; }
        bool bHeader { get; set; }
        string condition { get; set; }
        string RefId { get; set; }
        string AuthType { get; set; }
        string FilterString { get; set; }
        string PrimaryKey { get; set; }
        string SearchKey { get; set; }

        string SelectMetaField { get; set; }
        string ViewMetaName { get; set; }
        string FilterMetaString { get; set; }
        
    }
}
