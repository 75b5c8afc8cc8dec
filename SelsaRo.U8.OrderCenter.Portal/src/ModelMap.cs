/*
 * Turns grid DataTables into request objects for price and gift adjustment and for order merge and
 * split. Each method walks dt.Rows once and reads cells by fixed column names, so a missing
 * required column throws ArgumentException, while DBNull cells become empty strings through
 * ToString. Hand split and hand merge look at the selcol cell, where "true" in any case or "1"
 * marks a selected row, and the gift mapping drops rows it classes as unchanged. All methods are
 * static and keep no state, so they may be called in any order.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using SelsaRo.U8.OrderCenter.CommonCls.Model;

namespace SelsaRo.U8.OrderCenter.Portal
{
    public class ModelMap
    {
        #region 价格调整
        /// <summary>
        /// 价格调整
        /// </summary>
        public static GoodsAdjust MapGoodsAdjust(DataTable dt)
        {
            // Every row becomes one GoodsAdjustData with all values copied as text, irate
            // included; no row is filtered out.
            GoodsAdjust adjust = new GoodsAdjust();
            List<GoodsAdjustData> datas = new List<GoodsAdjustData>();
            foreach (DataRow row in dt.Rows)
            {
                GoodsAdjustData priceData = new GoodsAdjustData();
                priceData.afterCode = row["cafterid"].ToString();
                priceData.afterName = row["caftername"].ToString();
                priceData.beforeCode = row["cpreid"].ToString();
                priceData.beforeName = row["cprename"].ToString();
                priceData.times = row["irate"].ToString();
                priceData.itemid = row["itemid"].ToString();
                datas.Add(priceData);
            }
            adjust.data = datas;
            return adjust;
        }
        #endregion

        #region 赠品调整
        /// <summary>
        /// 赠品调整
        /// </summary>
        public static GiftAdjust MapGiftAdjust(DataTable dt)
        {
            GiftAdjust adjust = new GiftAdjust();
            List<GiftAdjustItem> datas = new List<GiftAdjustItem>();
            foreach (DataRow row in dt.Rows)
            {
                GiftAdjustItem giftData = new GiftAdjustItem();
                giftData.beforeCode = row["preid"].ToString();
                giftData.beforeName = row["prename"].ToString();
                giftData.afterCode = row["reid"].ToString();
                giftData.afterName = row["rename"].ToString();
                giftData.itemid = row["itemid"].ToString();
                
                // num may hold decimal text: "3.0" parses to 3.0 and Convert.ToInt32 gives 3, with
                // halves going to the even neighbour, so 2.5 gives 2.
                if (!String.IsNullOrEmpty(row["num"].ToString()))
                {                    
                    string num = row["num"].ToString();
                    double d = Convert.ToDouble(num);
                    giftData.totalNum = Convert.ToInt32(d);
                }                   
                if (!String.IsNullOrEmpty(row["renum"].ToString()))
                {
                    // renum is converted straight from text to short, so it must be whole-number
                    // text within Int16 range; "2.0" would throw FormatException.
                    giftData.num = Convert.ToInt16(row["renum"].ToString());
                }
                 
                // With irate empty, times stays null, which the update test below treats as
                // differing from "1:1".
                if (!String.IsNullOrEmpty(row["irate"].ToString()))
                {
                    giftData.times = row["irate"].ToString();
                }

                // A row with no original gift is an insert when both the new code and the new name
                // are filled, and otherwise has nothing to send.
                if(String.IsNullOrEmpty(giftData.beforeCode) && String.IsNullOrEmpty(giftData.beforeName))
                {
                    if (!String.IsNullOrEmpty(giftData.afterCode) && !String.IsNullOrEmpty(giftData.afterName))
                    {
                        giftData.option = "insert";
                    }
                    else
                    {
                        giftData.option = "nochange";
                    }
                }
                else
                {
                    // The deleted marker in operation is tested first, so such a row becomes
                    // delete even if new values are filled.
                    if(row["operation"].ToString() == "已删除")
                    {
                        giftData.option = "delete";
                    }
                    else if(!String.IsNullOrEmpty(giftData.afterCode) && !String.IsNullOrEmpty(giftData.afterName) || giftData.times != "1:1")
                    {
                        giftData.option = "update";
                    }
                    else
                    {
                        giftData.option = "nochange";
                    }                    
                }

                // Only insert, update and delete rows are sent; a table with only unchanged rows
                // gives an empty data list.
                if(giftData.option != "nochange")
                {
                    datas.Add(giftData);
                }
                
            }
            adjust.data = datas;
            return adjust;
        }
        #endregion

        #region 手工拆分
        /// <summary>
        /// 手工拆分
        /// </summary>
        public static TradeSpiltData MapSplitByHand(DataTable dt)
        {
            TradeSpiltData spiltData = new TradeSpiltData();
            List<SplitByHand> splitList = new List<SplitByHand>();
            foreach (DataRow row in dt.Rows)
            {
                // Only rows whose selcol cell is checked go into the split.
                if (row["selcol"].ToString().ToLower() == "true" || row["selcol"].ToString() == "1")
                {
                    SplitByHand splitRowData = new SplitByHand();
                    splitRowData.code = row["citemcode"].ToString();
                    splitRowData.originalQuantity = row["iorinum"].ToString();
                    splitRowData.remianQuantity = row["iresnum"].ToString();
                    splitRowData.splitGroup = row["csplitkey"].ToString();
                    splitRowData.splitQuantity = row["isplitnum"].ToString();
                    splitList.Add(splitRowData);
                }
            }
            spiltData.goods = splitList;
            spiltData.type = "splitByHand";
            return spiltData;
        }
        #endregion

        #region 手工合并
        /// <summary>
        /// 手工合并
        /// </summary>
        public static Dictionary<string, string> TradeMergeByHand(DataTable dt)
        {
            Dictionary<string, string> param = new Dictionary<string, string>();
            string ids = string.Empty;
            foreach (DataRow row in dt.Rows)
            {
                // Only selected rows set id, and a second selected row would repeat that key,
                // which Dictionary.Add rejects with an exception.
                if (row["selcol"].ToString().ToLower() == "true" || row["selcol"].ToString() == "1")
                {
                    param.Add("id", row["autoid"].ToString());
                }
                // Every row, selected or not, is appended: rows with autoid 5 and 7 build "5,7,",
                // and the trailing comma is then cut to give "5,7".
                ids += row["autoid"] + ",";
            }
            ids = ids.Substring(0, ids.Length - 1);
            param.Add("ids", ids);
            return param;
        }
        #endregion

        #region 大单商品拆分
        /// <summary>
        /// 大单商品拆分
        /// </summary>
        public static SplitByLarge MapTradeSplitByLarge(DataTable dt)
        {
            SplitByLarge splitLarge = new SplitByLarge();
            List<SplitByLargeData> splitData = new List<SplitByLargeData>();
            foreach (DataRow row in dt.Rows)
            {
                SplitByLargeData data = new SplitByLargeData();
                data.code = row["citemcode"].ToString();
                data.itemid = row["citemid"].ToString();
                // csplitnum is optional here; without the column, or with an empty cell, the
                // quantity is sent as "0".
                if (dt.Columns.Contains("csplitnum"))
                {
                    data.splitQuantity = row["csplitnum"].ToString();
                }
                if(string.IsNullOrEmpty(data.splitQuantity))
                    data.splitQuantity="0";
                splitData.Add(data);
            }
            splitLarge.data = splitData;
            return splitLarge;
        }
        #endregion

        #region 商品sku拆分
        /// <summary>
        /// 商品sku拆分
        /// </summary>
        public static SplitBySku MapTradeSplitBySku(DataTable dt)
        {
            SplitBySku splitSKU = new SplitBySku();
            List<SplitBySkuData> splitData = new List<SplitBySkuData>();
            foreach (DataRow row in dt.Rows)
            {
                // Rows with an empty citemcode are skipped; a DBNull cell also gives "" through
                // ToString, so it is skipped too.
                if (row["citemcode"] != null && row["citemcode"].ToString() != "")
                {
                    SplitBySkuData data = new SplitBySkuData();
                    data.code = row["citemcode"].ToString();
                    splitData.Add(data);
                }
            }
            splitSKU.goods = splitData;
            splitSKU.type = "splitByGoods";
            return splitSKU;
        }
        #endregion

        #region 按数量拆分
        /// <summary>
        /// 按数量拆分
        /// </summary>
        public static SplitBySkuNum MapTradeSplitBySkuNum(DataTable dt)
        {
            SplitBySkuNum splitSkuNum = new SplitBySkuNum();
            List<SplitBySkuNumData> splitData = new List<SplitBySkuNumData>();
            foreach (DataRow row in dt.Rows)
            {
                // Validation runs row by row: the first coded row with an empty or zero csplitnum
                // shows the error tip and throws, so nothing is returned. int.Parse also throws
                // FormatException on text that is not an integer, such as "1.5".
                if (row["citemcode"] != null && row["citemcode"].ToString() != ""
                    && (row["csplitnum"] == null || row["csplitnum"].ToString() == "" || int.Parse(row["csplitnum"].ToString()) == 0))
                {
                    CommonCls.DevTips.ShowMsg("每单数量必填且不为0！", CommonCls.DevTips.MsgType.Error);
                    throw new Exception("每单数量必填且不为0！");
                }

                if (row["citemcode"] != null && row["citemcode"].ToString() != "")
                {
                    SplitBySkuNumData data = new SplitBySkuNumData();
                    data.code = row["citemcode"].ToString();
                    if (dt.Columns.Contains("csplitnum"))
                    {
                        data.splitQuantity = row["csplitnum"].ToString();
                    }
                    if (string.IsNullOrEmpty(data.splitQuantity))
                        data.splitQuantity = "0";
                    splitData.Add(data);
                }
            }
            splitSkuNum.goods = splitData;
            splitSkuNum.type = "splitByCount";
            return splitSkuNum;
        }
        #endregion


    }
}
