/*
 * A modal dialog that lists the tenant users in a MultiUserInfo and lets the user pick one by OK
 * or double-click. The choice is only recorded on OK; the outcome is reported when the form
 * closes. Closing with a pick raises loginInfoReturnHandleEvent with the user id and the shared
 * token, and closing without one raises activeLoginBtnHandleEvent(true).
 */
using System;
using System.Data;
using System.Windows.Forms;
using SelsaRo.U8.OrderCenter.CommonCls.Model;

namespace SelsaRo.U8.OrderCenter.CommonCls.CommonMethod
{
    /// <summary>
    /// 一个账号对应多个租户用户时选择登录用户：选定后经loginInfoReturnHandleEvent返回用户及临时token，
    /// 未选定关闭时经activeLoginBtnHandleEvent恢复登录按钮
    /// </summary>
    public class FrmMultiUser : DevExpress.XtraEditors.XtraForm
    {
        public delegate void LoginInfoReturnHandle(string userCode, string token);
        public event LoginInfoReturnHandle loginInfoReturnHandleEvent;
        public delegate void ActiveLoginBtnHandle(bool isActive);
        public event ActiveLoginBtnHandle activeLoginBtnHandleEvent;

        /// <summary>
        /// Kept so that FormClosed can read data.token.
        /// </summary>
        private MultiUserInfo multiUserInfo;
        /// <summary>
        /// Null until OK picks a row, and it decides which event fires at close.
        /// </summary>
        private string selectedUserId;
        private DevExpress.XtraGrid.GridControl gridControl1;
        private DevExpress.XtraGrid.Views.Grid.GridView gridView1;
        private DevExpress.XtraEditors.SimpleButton btnOK;
        private DevExpress.XtraEditors.SimpleButton btnCancel;

        public FrmMultiUser(MultiUserInfo multiUserInfo)
        {
            InitializeComponent();
            this.multiUserInfo = multiUserInfo;
            DataTable dt = new DataTable();
            dt.Columns.Add("tenantName", typeof(string));
            dt.Columns.Add("userId", typeof(string));
            // Only tenant and user id go into the grid, and the token is not shown.
            foreach (MultiUserInfo.UserItem user in multiUserInfo.data.userList)
            {
                dt.Rows.Add(user.tenantName, user.userId);
            }
            this.gridControl1.DataSource = dt;
            // Assumes the grid built its columns from the table's column names when DataSource was
            // set.
            this.gridView1.Columns["tenantName"].Caption = "租户";
            this.gridView1.Columns["userId"].Caption = "用户";
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            // Also reached by double-clicking the grid. A null row means nothing is focused, for
            // example when the list is empty.
            DataRow dr = this.gridView1.GetFocusedDataRow();
            if (dr == null)
            {
                DevTips.ShowMsg("请选择登录用户！", DevTips.MsgType.Warning);
                return;
            }
            selectedUserId = dr["userId"].ToString();
            this.DialogResult = DialogResult.OK;
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void FrmMultiUser_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Runs on every close route, whether OK, Cancel or the title bar. Exactly one of the
            // two events fires, depending on whether a user was picked.
            if (string.IsNullOrEmpty(selectedUserId))
            {
                activeLoginBtnHandleEvent?.Invoke(true);
            }
            else
            {
                // The same token from multiUserInfo.data is passed whichever user was chosen.
                loginInfoReturnHandleEvent?.Invoke(selectedUserId, multiUserInfo.data.token);
            }
        }

        private void InitializeComponent()
        {
            this.gridControl1 = new DevExpress.XtraGrid.GridControl();
            this.gridView1 = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.btnOK = new DevExpress.XtraEditors.SimpleButton();
            this.btnCancel = new DevExpress.XtraEditors.SimpleButton();
            ((System.ComponentModel.ISupportInitialize)(this.gridControl1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView1)).BeginInit();
            this.SuspendLayout();
            // 
            // gridControl1
            // 
            this.gridControl1.Location = new System.Drawing.Point(12, 12);
            this.gridControl1.MainView = this.gridView1;
            this.gridControl1.Name = "gridControl1";
            this.gridControl1.Size = new System.Drawing.Size(400, 220);
            this.gridControl1.TabIndex = 0;
            // 
            // gridView1
            // 
            this.gridView1.GridControl = this.gridControl1;
            this.gridView1.Name = "gridView1";
            this.gridView1.OptionsBehavior.Editable = false;
            this.gridView1.DoubleClick += new System.EventHandler(this.btnOK_Click);
            // 
            // btnOK
            // 
            this.btnOK.Location = new System.Drawing.Point(236, 244);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(80, 28);
            this.btnOK.TabIndex = 1;
            this.btnOK.Text = "确定";
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Location = new System.Drawing.Point(332, 244);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(80, 28);
            this.btnCancel.TabIndex = 2;
            this.btnCancel.Text = "取消";
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // FrmMultiUser
            // 
            this.ClientSize = new System.Drawing.Size(424, 284);
            this.Controls.Add(this.gridControl1);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FrmMultiUser";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "选择登录用户";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.FrmMultiUser_FormClosed);
            ((System.ComponentModel.ISupportInitialize)(this.gridControl1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView1)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
