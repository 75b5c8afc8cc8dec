using System;
using System.ComponentModel.DataAnnotations;

namespace SelsaRo.U8.OrderCenter.PostDataContract.PostData
{
    /// <summary>
    /// 订单中心发布数据对象
    /// </summary>
    public class PostData : IPostData
    {
        /// <summary>
        /// Starts as an empty table, never null, so readers can use it without a null check; the
        /// setter accepts any value, including null.
        /// </summary>
        private System.Data.DataTable _postDataDT;
        private string _postPageIndex;
        private string _postPageSize;
        public PostData()
        {
            _postDataDT = new System.Data.DataTable();
            // Blank rather than null so the getters' defaults apply; null or "" both read back as
            // "1".
            _postPageIndex = "";
            _postPageSize = "";
        }

        /// <summary>
        /// 发布数据集
        /// </summary>
        public System.Data.DataTable PostDataDT
        {
            get { return _postDataDT; }
            set { _postDataDT = value; }
        }

        /// <summary>
        /// 当前页
        /// </summary>
        public string PostPageIndex
        {
            get
            {
                // Any non-empty text is returned unchanged, e.g. "0" or "abc" are not checked as
                // numbers.
                if (!String.IsNullOrEmpty(_postPageIndex))
                    return _postPageIndex;
                return "1";
            }
            set { _postPageIndex = value; }
        }

        /// <summary>
        /// 每页行数
        /// </summary>
        public string PostPageSize
        {
            get
            {
                // Only null or "" fall back to "100"; whitespace such as " " is returned as is.
                if (!String.IsNullOrEmpty(_postPageSize))
                    return _postPageSize;
                return "100";
            }
            set { _postPageSize = value; }
        }
    }

    /// <summary>
    /// 订单中心发布数据对象接口
    /// </summary>
    public interface IPostData
    {
        /// <summary>
        /// 发布数据集
        /// </summary>
        System.Data.DataTable PostDataDT { get; set; }

        /// <summary>
        /// 当前页
        /// </summary>
        string PostPageIndex { get; set; }

        /// <summary>
        /// 每页行数
        /// </summary>
        string PostPageSize { get; set; }
    }
}
