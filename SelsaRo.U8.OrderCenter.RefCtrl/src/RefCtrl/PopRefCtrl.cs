/*
 * A button editor control lets a user type a code, or press the button to pick rows in an
 * FrmPopRef lookup window. It turns the chosen rows into display text, an edit value and a return
 * value. Pressing Enter, or a text change while the editor lacks focus, runs DataValidating.
 * DataValidating fetches matches without showing the window and applies a single match directly;
 * otherwise it opens the window or takes the first row. Each path builds a new FrmPopRef, whose
 * fields DisplayMember, ValueMember, ReturnField and ReturnType forward to. The window's OK event
 * feeds GetResultData, which raises eventPopReferOKClicked and remembers the result for later
 * restoring.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using SelsaRo.U8.OrderCenter;
using SelsaRo.U8.OrderCenter.HttpHelper;
using SelsaRo.U8.OrderCenter.CommonCls.Config;
using SelsaRo.U8.OrderCenter.OmsDevRef;
using SelsaRo.U8.OrderCenter.CommonCls.Model;

namespace SelsaRo.U8.OrderCenter.RefCtrl
{
    /// <summary> 
    /// 参照控件 
    /// </summary> 
    public class PopRefCtrl : UserControl
    {
        /// <summary>
        /// Receives the return, value and display field names plus the selected rows. All four
        /// arguments are null when an emptied value is reported for head-data references.
        /// </summary>
        public delegate void PopRefCtrlOKClickedHandle(string returnfield, string valuemember, string displaymemeber, DataTable dtReturn);
        public event PopRefCtrlOKClickedHandle eventPopReferOKClicked;

        /// <summary>
        ///UFIDA 中的参照基础信息
        /// </summary>
        public HeadCellInfo cellInfo { get; set; }
        /// <summary>
        /// 参照相关的其他表头数据
        /// </summary>
        public DataTable headData { get; set; }

        /// <summary>
        /// 参照Id
        /// </summary>
        private string mRefId;
        public string RefId
        {
            get { return mRefId; }
            set { mRefId = value; }
        }
        /// <summary>
        /// 字段名称
        /// </summary>
        public string Fieldname { get; set; }
        /// <summary>
        /// 字段值
        /// </summary>
        public string Fieldvalue { get; set; }
        /// <summary>
        /// 附加筛选条件
        /// </summary>
        public string FilterString { get; set; }
        /// <summary>
        /// sessionId
        /// </summary>
        public string SessionId { get; set; }
        #region ---参照相关的显示成员
        /// <summary>
        /// 显示成员
        /// </summary>
        public string DisplayMember
        {
            // These members forward to the current window. Before a window exists they read as
            // empty and writes are dropped, and each new window starts from its own configuration.
            get
            {
                if (frmPop == null)
                    return "";
                else
                    return frmPop.DisplayMember;
            }
            set
            {
                if (frmPop == null)
                {
                    return;
                }
                frmPop.DisplayMember = value;
            }
        }
        /// <summary>
        /// 值成员
        /// </summary>
        public string ValueMember
        {
            get
            {
                if (frmPop == null)
                    return "";
                else
                    return frmPop.ValueMember;
            }
            set
            {
                if (frmPop == null)
                {
                    return;
                }
                frmPop.ValueMember = value;
            }
        }
        /// <summary>
        /// 返回字段值
        /// </summary>
        public string ReturnField
        {
            get
            {
                if (frmPop == null)
                    return "";
                else
                    return frmPop.ReturnField;
            }
            set
            {
                if (frmPop == null)
                {
                    return;
                }
                frmPop.ReturnField = value;
            }
        }
        /// <summary>
        /// 返回字段类型
        /// </summary>
        public string ReturnType
        {
            get
            {
                if (frmPop == null)
                {
                    return "";
                }
                return frmPop.ReturnFieldType;
            }
            set
            {
                if (frmPop == null)
                {
                    return;
                }
                frmPop.ReturnFieldType = value;
            }

        }
        /// <summary>
        /// 查询的结果集
        /// </summary>
        public DataTable DataResult
        {
            get
            {
                if (frmPop == null)
                {
                    return null;
                }
                return frmPop.DataResult;
            }
            private set
            {

            }
        }
        #endregion
        #region 相关值
        /// <summary>
        /// The last accepted display text, value and return value, restored when a typed value
        /// finds no match.
        /// </summary>
        private string mOldText = "";
        private string mOldValue = "";
        private string mOldRetVal = "";
        private string mEditValue = "";
        /// <summary>
        /// Set while GetResultData writes the editor text, so the resulting EditValueChanged does
        /// not start another lookup.
        /// </summary>
        private bool mIsSettingResult = false;
        /// <summary>
        /// 参照匹配的值，如果多个，则用逗号隔开
        /// </summary>
        public string EditValue
        {
            get { return mEditValue; }
            set
            {
                // The display text is filled from the value only when it is empty, so an existing
                // text is kept.
                mEditValue = value;
                if (DisplayText == null || DisplayText == "")
                {
                    DisplayText = value;
                }
            }
        }
        /// <summary>
        /// 默认返回的值value
        /// </summary>
        public string ReturnValue { get; set; }
        /// <summary>
        /// 参照匹配以后的显示文本
        /// </summary>
        public string DisplayText
        {
            get
            {
                // The editor's current value as text, or "" when it is null.
                if (buttonEdit1.EditValue == null)
                {
                    return "";
                }
                else
                    return buttonEdit1.EditValue.ToString();
            }
            set
            {
                buttonEdit1.EditValue = value;
            }
        }
        #endregion
        /// <summary>
        /// 原始URL
        /// </summary>
        public string OriUrl { get; set; }
        /// <summary>
        /// HTTP连接帮助类
        /// </summary>
        public HttpHelper.HttpHelper m_Helper { get; set; }
        /// <summary>
        /// 参照单选
        /// </summary>
        private bool isSingleSelect;
        public bool IsSingleSelect
        {
            get { return isSingleSelect; }
            set { isSingleSelect = value; }
        }
        /// <summary>
        /// 参照窗口实例化
        /// </summary>
        private FrmPopRef frmPop;

        public FrmPopRef PopRefWindow { get { return frmPop; } }

        /// <summary>  
        /// 参照控的构造函数 
        /// </summary> 
        public PopRefCtrl()
        {
            InitializeComponent();

        }

        /// <summary> 
        /// 用户控件的Load事件 
        /// </summary> 
        private void PopRefCtrl_Load(object sender, EventArgs e)
        {
            // Events are hooked on Load rather than in InitializeComponent, so value changes made
            // before the control loads start no lookup.
            this.Height = buttonEdit1.Height;
            this.buttonEdit1.Width = this.Width;
            buttonEdit1.EditValueChanged += new EventHandler(ButtonEdit1_EditValueChanged);
            buttonEdit1.Validating += new System.ComponentModel.CancelEventHandler(ButtonEdit1_Validating);
        }

        private void ButtonEdit1_Validating(object sender, System.ComponentModel.CancelEventArgs e)
        {
        }

        /// <summary>
        /// isKeydown true lets an ambiguous match open the window; false applies the first fetched
        /// row instead.
        /// </summary>
        private void DataValidating(bool isKeydown = false)
        {
            // An emptied value clears the text and return value. Head-data references report the
            // clearing with all-null arguments; other references open an unfiltered window on
            // Enter.
            if (string.IsNullOrEmpty(mEditValue))
            {
                this.DisplayText = "";
                this.ReturnValue = "";
                if (RefConfig.GetHeadDataReflist().Contains(RefId))
                {

                    if (eventPopReferOKClicked != null)
                    {
                        eventPopReferOKClicked(null, null, null, null);
                    }
                }
                else
                {
                    if (isKeydown)
                    {
                        Fieldvalue = "";
                        FilterString = " 1=1 ";
                        frmPop = new FrmPopRef(cellInfo, RefId, Fieldname, Fieldvalue, FilterString, SessionId, OriUrl, m_Helper, IsSingleSelect, "", "string");
                        frmPop.eventFrmReferOKClicked += new FrmPopRef.FrmReferOKClickedHandle(FrmPop_eventFrmReferOKClicked);
                        frmPop.IsNoInterface = false;
                        frmPop.StartPosition = FormStartPosition.CenterParent;
                        frmPop.ShowDialog();
                    }
                }
            }
            else
            {
                Fieldvalue = mEditValue;
                FilterString = " 1 = 1 ";
                DataTable dt;
                // In multi-select mode, a comma-separated value is left as is and no lookup runs.
                if (!isSingleSelect)
                {
                    String[] values = mEditValue.Split(",".ToCharArray());
                    if (values.Length > 1)
                    {
                        return;
                    }
                }
                // setRefHandle runs each time before a window is built.
                setRefHandle();
                frmPop = new FrmPopRef(cellInfo, RefId, Fieldname, Fieldvalue, FilterString, SessionId, OriUrl, m_Helper, IsSingleSelect, "", "string");
                frmPop.eventFrmReferOKClicked += new FrmPopRef.FrmReferOKClickedHandle(FrmPop_eventFrmReferOKClicked);
                frmPop.StartPosition = FormStartPosition.CenterParent;
                frmPop.IsNoInterface = true;
                // The window is created but not shown; GetNoInterfaceData refetches using the raw
                // typed value.
                dt = frmPop.GetNoInterfaceData();
                // With no rows, the previous result is restored after a message. Control then
                // continues into the not-exactly-one branch, so Enter still opens the window.
                if (dt.Rows.Count == 0)
                {
                    MessageBox.Show("没有匹配的数据源。");
                    this.EditValue = mOldValue;
                    this.DisplayText = mOldText;
                    this.ReturnValue = mOldRetVal;
                }
                // Rows.Count ignores the DefaultView filter set by GetNoInterfaceData, so several
                // fetched rows count as ambiguous even when one matches exactly.
                if (dt.Rows.Count == 1)
                {
                    GetResultData(this.ReturnField, ValueMember, DisplayMember, dt);
                    if (isKeydown)
                    {
                        // After a unique match on Enter, a Tab keystroke moves focus to the next
                        // control.
                        System.Windows.Forms.SendKeys.Send("\t");
                    }
                }
                else
                {
                    if (isKeydown)
                    {
                        frmPop.IsNoInterface = false;
                        frmPop.ShowDialog();
                    }
                    else
                    {
                        // Without Enter, only the first fetched row is applied, copied into an
                        // empty clone of the table.
                        DataTable dtFirst = dt.Clone();
                        if (dtFirst != null && dt.Rows.Count > 0)
                        {
                            dtFirst.ImportRow(dt.Rows[0]);
                            GetResultData(this.ReturnField, ValueMember, DisplayMember, dtFirst);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 参照选中值后赋值
        /// </summary>
        /// <param name="displaytxt"></param>
        public void SetPopValue(string displaytxt)
        {
            // Setting the editor text raises EditValueChanged. That handler copies the text into
            // EditValue and ReturnValue, and may start a lookup when the editor lacks focus.
            this.buttonEdit1.EditValue = displaytxt;
            this.ReturnValue = displaytxt;
        }
        /// <summary>
        /// 兼容以前的代码
        /// </summary>
        private void ButtonEdit1_EditValueChanged(object sender, EventArgs e)
        {
            // The text becomes both value and return value until a lookup replaces them. A lookup
            // starts only for non-empty text, outside GetResultData, while the editor does not
            // hold focus.
            this.EditValue = this.DisplayText;
            this.ReturnValue = this.DisplayText;
            if (!string.IsNullOrEmpty(this.EditValue) && !mIsSettingResult && !buttonEdit1.ContainsFocus)
            {
                DataValidating(true);
            }
        }
        /// <summary>
        /// 参照控件打开事件
        /// </summary>
        private void buttonEdit1_ButtonClick(object sender, DevExpress.XtraEditors.Controls.ButtonPressedEventArgs e)
        {
            Fieldvalue = mEditValue;
            // The window always opens unfiltered, because the current value is cleared before it
            // is passed on.
            Fieldvalue = "";
            FilterString = " 1 = 1 ";
            setRefHandle();
            frmPop = new FrmPopRef(cellInfo, RefId, Fieldname, Fieldvalue, FilterString, SessionId, OriUrl, m_Helper, IsSingleSelect, this.ReturnField, this.ReturnType);
            frmPop.eventFrmReferOKClicked += new FrmPopRef.FrmReferOKClickedHandle(FrmPop_eventFrmReferOKClicked);
            frmPop.StartPosition = FormStartPosition.CenterParent;
            frmPop.ShowDialog();

        }
        /// <summary>
        /// 参照选中后返回的数据
        /// </summary>
        void FrmPop_eventFrmReferOKClicked(string refId, string returnfield, string valuemember, string dispalymember, DataTable dtReturn)
        {
            GetResultData(returnfield, valuemember, dispalymember, dtReturn);
        }
        /// <summary>
        /// 处理选中的数据
        /// </summary>
        /// <param name="returnfield">返回的值</param>
        /// <param name="valuemember">表中字段的值</param>
        /// <param name="dispalymember">表中字段的显示值</param>
        /// <param name="dtReturn">数据集</param>
        private void GetResultData(string returnfield, string valuemember, string dispalymember, DataTable dtReturn)
        {
            // An empty selection changes nothing and raises no event.
            if (dtReturn == null || dtReturn.Rows.Count == 0)
            {
                return;
            }
            // Subscribers are notified before the editor text and values change, so they still see
            // the old EditValue.
            if (eventPopReferOKClicked != null)
                eventPopReferOKClicked(returnfield, valuemember, dispalymember, dtReturn);
            string edittxt = "";
            string editValue = "";
            string valuestr = "";
            // Rows are joined with commas. Example: rows (A, Apple) and (B, Banana), with value
            // field ccode, display field cname and return field ccode, give value A,B, text
            // Apple,Banana and return value A,B. A distinct return field is joined from its own
            // column, which must exist.
            for (int i = 0; i < dtReturn.Rows.Count; i++)
            {
                if (i == 0)
                {
                    if (dtReturn.Columns.Contains(valuemember))
                    {
                        editValue = dtReturn.Rows[i][valuemember].ToString();
                    }
                    if (dtReturn.Columns.Contains(dispalymember))
                    {
                        edittxt = dtReturn.Rows[i][dispalymember].ToString();
                    }
                    if (!string.IsNullOrEmpty(returnfield) && returnfield != valuemember)
                    {
                        valuestr = dtReturn.Rows[i][returnfield].ToString();
                    }
                    else
                    {
                        valuestr = editValue;
                    }



                }
                else
                {
                    if (dtReturn.Columns.Contains(valuemember))
                    {
                        editValue += "," + dtReturn.Rows[i][valuemember];
                    }
                    if (dtReturn.Columns.Contains(dispalymember))
                    {
                        edittxt += "," + dtReturn.Rows[i][dispalymember];
                    }
                    if (!string.IsNullOrEmpty(returnfield) && returnfield != valuemember)
                    {
                        valuestr += "," + dtReturn.Rows[i][returnfield];
                    }
                    else
                    {
                        valuestr = editValue;
                    }

                }
            }
            // The text is written under mIsSettingResult, and the value and return value only
            // after it, because the change handler overwrites both with the display text.
            mIsSettingResult = true;
            try
            {
                buttonEdit1.EditValue = edittxt;
            }
            finally
            {
                mIsSettingResult = false;
            }
            this.EditValue = editValue;
            this.ReturnValue = valuestr;
            this.DataResult = dtReturn;

            // Remembered so that a later lookup that finds nothing can restore them.
            mOldText = edittxt;
            mOldValue = editValue;
            mOldRetVal = valuestr;
        }
        private void buttonEdit1_DoubleClick(object sender, EventArgs e)
        {
            buttonEdit1.SelectAll();
        }
        private void buttonEdit1_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter runs a lookup that may open the window.
            if (e.KeyValue == (int)Keys.Enter)
            {
                DataValidating(true);
            }
        }

        /// <summary>
        /// 处理更多参照联动情况
        /// </summary>
        private void setRefHandle()
        {
            // For head-data references, the shop id is copied from the first header row into
            // RefData.shopIds. A non-empty shop_id is applied after cShopID, so it wins when both
            // exist. The staff reference also copies the department into RefData.deptId. Empty
            // values leave the earlier ones in place.
            if (!string.IsNullOrEmpty(RefId) && RefConfig.GetHeadDataReflist().Contains(RefId))
            {
                if (headData != null && headData.Rows.Count > 0 && headData.Columns.Contains("cShopID") && headData.Rows[0]["cShopID"] != null)
                {
                    if (!string.IsNullOrEmpty(headData.Rows[0]["cShopID"].ToString()))
                    {
                        RefData.shopIds = headData.Rows[0]["cShopID"].ToString();
                    }
                }
                if (headData != null && headData.Rows.Count > 0 && headData.Columns.Contains("shop_id") && headData.Rows[0]["shop_id"] != null)
                {
                    if (!string.IsNullOrEmpty(headData.Rows[0]["shop_id"].ToString()))
                    {
                        RefData.shopIds = headData.Rows[0]["shop_id"].ToString();
                    }
                }
                if ("ucf-staff-center.bd_staff_outer_ref" == RefId)
                {
                    if (headData != null && headData.Rows.Count > 0 && headData.Columns.Contains("department") && headData.Rows[0]["department"] != null)
                    {
                        if (!string.IsNullOrEmpty(headData.Rows[0]["department"].ToString()))
                        {
                            RefData.deptId = headData.Rows[0]["department"].ToString();
                        }
                    }
                }
            }
        }

        private DevExpress.XtraEditors.ButtonEdit buttonEdit1;

        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The button opens the lookup window, a double-click selects all text, and key presses are
        /// checked for Enter.
        /// </summary>
        private void InitializeComponent()
        {
            this.buttonEdit1 = new DevExpress.XtraEditors.ButtonEdit();
            ((System.ComponentModel.ISupportInitialize)(this.buttonEdit1.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // buttonEdit1
            // 
            this.buttonEdit1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.buttonEdit1.Location = new System.Drawing.Point(0, 0);
            this.buttonEdit1.Name = "buttonEdit1";
            this.buttonEdit1.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton()});
            this.buttonEdit1.Size = new System.Drawing.Size(150, 20);
            this.buttonEdit1.TabIndex = 0;
            this.buttonEdit1.ButtonClick += new DevExpress.XtraEditors.Controls.ButtonPressedEventHandler(this.buttonEdit1_ButtonClick);
            this.buttonEdit1.DoubleClick += new System.EventHandler(this.buttonEdit1_DoubleClick);
            this.buttonEdit1.KeyDown += new System.Windows.Forms.KeyEventHandler(this.buttonEdit1_KeyDown);
            // 
            // PopRefCtrl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.buttonEdit1);
            this.Name = "PopRefCtrl";
            this.Load += new System.EventHandler(this.PopRefCtrl_Load);
            ((System.ComponentModel.ISupportInitialize)(this.buttonEdit1.Properties)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
