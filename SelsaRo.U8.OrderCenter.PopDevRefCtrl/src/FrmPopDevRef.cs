/*
 * A form that hosts a CustomDevExpress lookup grid and relays its result. A caller first calls
 * InitPara, which records the requesting cell's context, configures the grid and loads its data.
 * When the grid reports a confirmed selection, the form raises eventFrmReferOKClicked with that
 * context plus the chosen rows and then closes. A return from the grid just closes the form.
 */
using System.Data;
using System.Windows.Forms;
using SelsaRo.U8.OrderCenter.PopDevRefCtrl;

namespace SelsaRo.U8.OrderCenter
{
    /// <summary>
    /// 参照窗口（单据、列表的参照），选定后返回参照id、表头/体、行号、字段及选定的数据
    /// </summary>
    public class FrmPopDevRef : Form
    {
        /// <summary>
        /// 窗体选定值
        /// </summary>
        public delegate void FrmReferOKClickedHandle(string refId, bool bHeader, int row, string fieldname, DataTable dtReturn);
        /// <summary>
        /// 窗体选定值
        /// </summary>
        public event FrmReferOKClickedHandle eventFrmReferOKClicked;

        /// <summary>
        /// The caller's context is kept only to be echoed back unchanged in the event, so the
        /// handler knows which lookup, header or body side, row and field the result belongs to.
        /// </summary>
        private string m_refId;
        private bool m_bHeader;
        private int m_row;
        private string m_fieldname;

        /// <summary>
        /// 是否单选
        /// </summary>
        public bool IsSingleSelect
        {
            // The setting lives on the grid control, and the form keeps no copy of it.
            get { return customDevExpress1.IsSingleSelect; }
            set { customDevExpress1.IsSingleSelect = value; }
        }

        public FrmPopDevRef()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 参照初始化并取第一页数据
        /// </summary>
        /// <param name="refId">参照id</param>
        /// <param name="bHeader">表头/体</param>
        /// <param name="row">行号</param>
        /// <param name="fieldname">字段名</param>
        /// <param name="fieldvalue">搜索值</param>
        /// <param name="filterString">附加搜素条件</param>
        /// <param name="sessionId">sessionId</param>
        /// <param name="helper">http连接</param>
        /// <param name="billnum">调用参照的单据</param>
        public void InitPara(string refId, bool bHeader, int row, string fieldname, string fieldvalue, string filterString, string sessionId, HttpHelper.HttpHelper helper, string billnum = "")
        {
            m_refId = refId;
            m_bHeader = bHeader;
            m_row = row;
            m_fieldname = fieldname;

            // 参照信息为各窗口共用，先回到第一页
            customDevExpress1.ClearAll();
            // All connection and filter settings are assigned before InitDevDT, which is the last
            // step.
            customDevExpress1.Helper = helper;
            customDevExpress1.RefId = refId;
            customDevExpress1.bHeader = bHeader;
            customDevExpress1.FilterName = fieldname;
            customDevExpress1.FilterValue = fieldvalue;
            customDevExpress1.FilterString = filterString;
            customDevExpress1.Sessionid = sessionId;
            // info is reached through the type name, so it is static and shared by every instance.
            // billnum is written only when info holds a DEVInfo; otherwise the argument is
            // dropped.
            if (CustomDevExpress.info is PopDevRefCtrl.MODEL.DEVInfo)
            {
                ((PopDevRefCtrl.MODEL.DEVInfo)CustomDevExpress.info).billnum = billnum;
            }
            customDevExpress1.InitDevDT();
        }

        /// <summary>
        /// 供外部获取选定的值
        /// </summary>
        void customDevExpress1_eventCtrlReferOKClicked(DataTable dtReturn)
        {
            // With no subscriber the selection is discarded, and the form still closes.
            if (eventFrmReferOKClicked != null)
            {
                eventFrmReferOKClicked(m_refId, m_bHeader, m_row, m_fieldname, dtReturn);
            }
            // Closing happens after the handlers return, so a handler can still read the form's
            // state.
            this.Close();
        }

        /// <summary>
        /// 取消按钮
        /// </summary>
        void customDevExpress1_eventCtrlReferReturnClicked()
        {
            this.Close();
        }

        private CustomDevExpress customDevExpress1;

        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.customDevExpress1 = new CustomDevExpress();
            this.SuspendLayout();
            // 
            // customDevExpress1
            // 
            this.customDevExpress1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.customDevExpress1.Name = "customDevExpress1";
            this.customDevExpress1.eventCtrlReferOKClicked += new CustomDevExpress.CtrlReferOKClickedHandle(this.customDevExpress1_eventCtrlReferOKClicked);
            this.customDevExpress1.eventCtrlReferReturnClicked += new CustomDevExpress.CtrlReferReturnClickedHandle(this.customDevExpress1_eventCtrlReferReturnClicked);
            // 
            // FrmPopDevRef
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(800, 400);
            this.Controls.Add(this.customDevExpress1);
            this.Name = "FrmPopDevRef";
            this.Text = "参照";
            this.ResumeLayout(false);
        }
    }
}
