/*
 * Pager bar with first, previous, next and last buttons and a summary label. The host sets Record
 * (the total row count) and, if needed, PageSize. Each button computes a target page and GoPage
 * checks it. On a real move GoPage sets CurrentPage and raises BindSource so the host can fetch
 * that page, then refreshes the label. BindSource also fires once when the control loads. Setting
 * Record or PageSize only refreshes the label and never raises BindSource.
 */
using System;
using System.Windows.Forms;
using DevExpress.XtraEditors;

namespace SelsaRo.U8.OrderCenter.Portal.PageUc
{
    /// <summary>
    /// 分页控件：首页、上一页、下一页、末页；翻页后触发 BindSource，由使用方按 CurrentPage 取数后回写 Record
    /// </summary>
    public class PageControl : XtraUserControl
    {
        public delegate void BindHandle(object sender, EventArgs e);
        public event BindHandle BindSource;

        private int _record;
        private int _pageSize = 20;
        private FlowLayoutPanel flowPanel;
        private LabelControl lblInfo;

        public int CurrentPage { get; set; } = 1;

        public int PageSize
        {
            get { return _pageSize; }
            set { _pageSize = value; ShowInfo(); }
        }

        /// <summary>
        /// 总记录数
        /// </summary>
        public int Record
        {
            get { return _record; }
            set { _record = value; ShowInfo(); }
        }

        public int PageCount
        {
            // Ceiling division: 45 records at 20 per page gives (45 + 19) / 20 = 3 pages. Zero
            // records or a non-positive page size still report 1 page, so Next and Last stay on
            // page 1.
            get { return _pageSize <= 0 || _record <= 0 ? 1 : (_record + _pageSize - 1) / _pageSize; }
        }

        public PageControl()
        {
            flowPanel = new FlowLayoutPanel();
            flowPanel.Dock = DockStyle.Fill;
            AddButton("首页", () => 1);
            // The lambdas run at click time, so they see CurrentPage and PageCount as they are
            // then, including a Record set after construction.
            AddButton("上一页", () => CurrentPage - 1);
            AddButton("下一页", () => CurrentPage + 1);
            AddButton("末页", () => PageCount);
            lblInfo = new LabelControl();
            lblInfo.AutoSize = true;
            lblInfo.Padding = new Padding(0, 6, 0, 0);
            flowPanel.Controls.Add(lblInfo);
            Controls.Add(flowPanel);
            ShowInfo();
        }

        private void AddButton(string text, Func<int> page)
        {
            SimpleButton btn = new SimpleButton();
            btn.Text = text;
            btn.Click += (sender, e) => GoPage(page());
            flowPanel.Controls.Add(btn);
        }

        /// <summary>
        /// 页码超出范围时不翻页
        /// </summary>
        private void GoPage(int page)
        {
            // Rejects page 0 from Previous on page 1, pages past the last, and a click on the
            // current page, so BindSource fires only when the page really changes.
            if (page < 1 || page > PageCount || page == CurrentPage)
            {
                return;
            }
            CurrentPage = page;
            BindSource?.Invoke(this, EventArgs.Empty);
            ShowInfo();
        }

        private void ShowInfo()
        {
            // Returns quietly if the label has not been created yet.
            if (lblInfo == null)
            {
                return;
            }
            // Setting Record from a worker thread re-queues the update on the label's UI thread
            // instead of touching the control directly.
            if (lblInfo.InvokeRequired)
            {
                lblInfo.BeginInvoke(new MethodInvoker(ShowInfo));
                return;
            }
            lblInfo.Text = string.Format("共{0}条  第{1}/{2}页", _record, CurrentPage, PageCount);
        }

        /// <summary>
        /// 装载时触发一次 BindSource
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // The first BindSource uses whatever CurrentPage holds at load, 1 unless the host
            // changed it; the handler should set Record so the label shows the total.
            BindSource?.Invoke(this, EventArgs.Empty);
        }
    }
}
