/*
 * A user control with a dropdown for picking the current organization. SetDataSource loads the
 * organizations from JSON and selects LoginOrgId, or else the first entry. It then publishes the
 * choice to PubFuncYH.curOrg and PubParams.ContionRef. A later selection posts the switch to the
 * server through ChangeOrg. On success it updates those globals, unlocks all orders of the
 * previous organization and raises CloseTabPageEvent. On failure it puts the old value back with
 * the change handler detached and shows the error.
 */
using DevExpress.XtraEditors.Controls;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using SelsaRo.U8.OrderCenter.HttpHelper;
using SelsaRo.U8.OrderCenter.Portal;
using SelsaRo.U8.OrderCenter.CommonCls;

namespace SelsaRo.U8.OrderCenter
{
    public class UpdateRapidVO
    {
        public string tid;
        public string cshipcode;
        public string cExpressCode;
    }

    /// <summary>
    /// Property names match both the JSON keys and the lookup's ValueMember org and DisplayMember
    /// org_name.
    /// </summary>
    public class UserOrg
    {
        public string org { get; set; }
        public string org_name { get; set; }
    }

    public class RootUserOrg
    {
        List<UserOrg> root;
    }

    public class UserOrgCtrl : DevExpress.XtraEditors.XtraUserControl
    {
        private FrmWaitNew mWaitDailog;
        /// <summary>
        /// Must be set before SetDataSource, since the initial selection is found by comparing it
        /// with each org as a string.
        /// </summary>
        public string LoginOrgId { get; set; }
        public string userOrg;
        /// <summary>
        /// These mirror the lookup's current value and are read through OrgId and OrgName. They are
        /// put back to the old value when a switch fails.
        /// </summary>
        string selectedId;
        string selectedName;
        private DevExpress.XtraEditors.LookUpEdit lookUpEdit1;
        private System.ComponentModel.IContainer components = null;
        public String OrgId
        {
            get
            {
                return selectedId;
            }
        }
        public String OrgName
        {
            get
            {
                return selectedName;
            }
        }
        public delegate void CloseTabPageEventHandler(object sender, EventArgs e);
        public event CloseTabPageEventHandler CloseTabPageEvent;

        public UserOrgCtrl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Empty input yields an empty list. JSON null deserializes to null, which takes the
        /// ItemIndex 0 branch. E.g. LoginOrgId "5" with orgs 3 and 5 selects 5, while a missing
        /// match selects the first row.
        /// </summary>
        public void SetDataSource(string userOrgs)
        {
            List<UserOrg> listUserOrg = new List<UserOrg>();
            if (!string.IsNullOrEmpty(userOrgs))
            {
                listUserOrg = JsonConvert.DeserializeObject<List<UserOrg>>(userOrgs);
            }
            lookUpEdit1.Properties.DataSource = listUserOrg;
            if (listUserOrg != null)
            {
                List<UserOrg> list = listUserOrg.Where(p => p.org.ToString() == LoginOrgId).ToList();
                if (list != null && list.Count > 0)
                {
                    // While OldEditValue is still null, the change handler returns at once, so
                    // this first selection does not post a switch to the server.
                    SetLookUpEdit(list[0].org.ToString(), list[0].org_name.ToString());
                }
                else
                {
                    lookUpEdit1.ItemIndex = 0;
                }
            }
            else
            {
                lookUpEdit1.ItemIndex = 0;

            }

            // With no rows there is no value, so the selected fields and the shared globals are
            // left unchanged.
            if (lookUpEdit1.EditValue != null)
            {
                selectedId = lookUpEdit1.EditValue.ToString();
                selectedName = lookUpEdit1.Text.Trim();
                PubFuncYH.curOrg = selectedId;
                PubParams.ContionRef = selectedId;
            }
        }

        private void lookUpEdit1_MouseHover(object sender, EventArgs e)
        {
            lookUpEdit1.ShowPopup();
        }

        private void UserOrgCtrl_Load(object sender, EventArgs e)
        {
        }


        private void lookUpEdit1_EditValueChanged(object sender, EventArgs e)
        {
            // Returning here skips the initial assignment from an empty editor, so only real
            // changes call ChangeOrg.
            if (lookUpEdit1.OldEditValue == null) return;
            try
            {
                selectedId = lookUpEdit1.EditValue.ToString();
                selectedName = lookUpEdit1.Text.Trim();
                string msg = ChangeOrg(selectedId);
                // Success is decided by the fixed text returned from ChangeOrg, so the two must
                // stay in step.
                if (msg.Contains("切换成功"))
                {
                    PubFuncYH.curOrg = selectedId;
                    PubParams.ContionRef = selectedId;
                    // The static orgId holds the previous organization only around unLockOrdeAll
                    // and is cleared again afterwards.
                    TradeLockAndUnLock.orgId = lookUpEdit1.OldEditValue.ToString();
                    TradeLockAndUnLock.unLockOrdeAll();
                    TradeLockAndUnLock.orgId = string.Empty;
                    if (CloseTabPageEvent != null)
                        CloseTabPageEvent(sender, e);
                }
                else
                {
                    selectedId = lookUpEdit1.OldEditValue.ToString();
                    selectedName = lookUpEdit1.Properties.GetDisplayText(lookUpEdit1.OldEditValue);
                    // The handler is detached so that writing the old value back does not run this
                    // method again and post a second switch.
                    lookUpEdit1.EditValueChanged -= new EventHandler(this.lookUpEdit1_EditValueChanged);
                    lookUpEdit1.EditValue = selectedId;
                    lookUpEdit1.EditValueChanged += new EventHandler(this.lookUpEdit1_EditValueChanged);
                    SelsaRo.U8.OrderCenter.CommonCls.DevTips.ShowMsg(msg, CommonCls.DevTips.MsgType.MsgError);
                }
            }
            catch (Exception ex)
            {
                // The lookup is reset to the stored selection before the exception is rethrown.
                SetLookUpEdit(selectedId, selectedName);
                throw ex;
            }
        }

        private void BackWorker_RunWorkerCompleted(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
        {
            if (CloseTabPageEvent != null)
                CloseTabPageEvent(sender, e);
        }

        /// <summary>
        /// Does the same unlock sequence as a successful switch, taking the organization id from
        /// the worker argument.
        /// </summary>
        private void BackWorker_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            TradeLockAndUnLock.orgId = e.Argument.ToString();
            TradeLockAndUnLock.unLockOrdeAll();
            TradeLockAndUnLock.orgId = string.Empty;
        }

        /// <summary>
        /// EditValue is set while the handler is still attached. Text is then set with it detached,
        /// so the display-name write alone triggers no server call.
        /// </summary>
        private void SetLookUpEdit(string value, string name)
        {
            lookUpEdit1.EditValue = value;
            lookUpEdit1.EditValueChanged -= new EventHandler(this.lookUpEdit1_EditValueChanged);
            lookUpEdit1.Text = name;
            lookUpEdit1.EditValueChanged += new EventHandler(this.lookUpEdit1_EditValueChanged);
        }

        /// <summary>
        /// Fetches the user's organizations and rebuilds them as a JSON array. It returns null when
        /// ParseXml reports an error, and an empty string when there are no userOrgs nodes or any
        /// step throws.
        /// </summary>
        private string GetUserOrgs()
        {
            string strUser = "";
            string jsbuilder = "";
            try
            {
                HttpHelper.HttpHelper http = new HttpHelper.HttpHelper();
                strUser = "/user/getOrgsAndStores?terminalType=1";
                string stroms = HttpHelper.HttpHelper.OMSGet(strUser.ToString(), null);

                XmlDocument doc = new XmlDocument();
                // The response must have one top-level property. The XPath below expects it to be
                // named root.
                doc = JsonConvert.DeserializeXmlNode(stroms);
                string strMsg = string.Empty;
                if (!http.ParseXml(doc.InnerXml, out strMsg))
                {
                    //设置了错误，直接返回
                    return null;
                }
                XmlNodeList nodelist = doc.SelectNodes("root/data/userOrgs");
                if (nodelist != null && nodelist.Count > 0)
                {
                    StringBuilder jsData = new StringBuilder();
                    jsData.Append("[");
                    foreach (XmlNode node in nodelist)
                    {
                        jsData.Append("{");
                        string org_id = node.SelectSingleNode("org").InnerText;
                        string org_name = node.SelectSingleNode("org_name").InnerText;
                        string isdefault = node.SelectSingleNode("isdefault").InnerText;
                        string user = node.SelectSingleNode("user").InnerText;
                        // org, isdefault and user are written without quotes, so they must already
                        // be valid JSON literals such as numbers. org_name is placed between
                        // quotes.
                        jsData.Append("\"org\":" + org_id + ",");
                        jsData.Append("\"isdefault\":" + isdefault + ",");
                        jsData.Append("\"org_name\":\"" + org_name + "\",");
                        jsData.Append("\"user\":" + user);
                        jsData.Append("},");
                    }
                    jsbuilder = jsData.ToString();
                    // Strips the trailing comma, e.g. "[{..},{..}," becomes "[{..},{..}]" once the
                    // bracket is added.
                    jsbuilder = jsbuilder.Substring(0, jsbuilder.Length - 1);
                    jsbuilder += "]";
                }
            }
            catch(Exception)
            {
                return "";
            }
            return jsbuilder;
        }

        /// <summary>
        /// Posts orgId and treats any response text containing "200" as success. Any exception
        /// gives the failure message.
        /// </summary>
        private string ChangeOrg(string orgId)
        {
            try
            {
                string strUser = "";
                strUser = "/user/changeOrgOrShop?terminalType=1";
                Dictionary<string, object> nvc = new Dictionary<string, object>();
                nvc.Add("orgId", orgId);
                string strMsg = HttpHelper.HttpHelper.OMSPost(strUser, nvc);
                if (strMsg.Contains("200"))
                {
                    return "切换成功！";
                }
                else
                {
                    return "切换失败！";
                }
            }
            catch (Exception)
            {
                return "切换失败！";
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The lookup stores org as its value and shows org_name. The org column is added with
        /// visibility false, so only the names appear in the popup.
        /// </summary>
        private void InitializeComponent()
        {
            this.lookUpEdit1 = new DevExpress.XtraEditors.LookUpEdit();
            ((System.ComponentModel.ISupportInitialize)(this.lookUpEdit1.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // lookUpEdit1
            // 
            this.lookUpEdit1.Dock = DockStyle.Fill;
            this.lookUpEdit1.Location = new System.Drawing.Point(0, 0);
            this.lookUpEdit1.Margin = new Padding(0);
            this.lookUpEdit1.Name = "lookUpEdit1";
            this.lookUpEdit1.Properties.Appearance.BackColor = System.Drawing.Color.Transparent;
            this.lookUpEdit1.Properties.Appearance.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lookUpEdit1.Properties.Appearance.Options.UseBackColor = true;
            this.lookUpEdit1.Properties.Appearance.Options.UseFont = true;
            this.lookUpEdit1.Properties.Buttons.AddRange(new EditorButton[] {
                new EditorButton(ButtonPredefines.Combo)});
            this.lookUpEdit1.Properties.Columns.AddRange(new LookUpColumnInfo[] {
                new LookUpColumnInfo("org", "组织id", 20, DevExpress.Utils.FormatType.None, "", false, DevExpress.Utils.HorzAlignment.Default),
                new LookUpColumnInfo("org_name", "组织")});
            this.lookUpEdit1.Properties.DisplayMember = "org_name";
            this.lookUpEdit1.Properties.DropDownRows = 10;
            this.lookUpEdit1.Properties.NullText = "";
            this.lookUpEdit1.Properties.PopupWidth = 115;
            this.lookUpEdit1.Properties.ShowFooter = false;
            this.lookUpEdit1.Properties.ShowHeader = false;
            this.lookUpEdit1.Properties.ValueMember = "org";
            this.lookUpEdit1.Size = new System.Drawing.Size(149, 26);
            this.lookUpEdit1.TabIndex = 2;
            this.lookUpEdit1.EditValueChanged += new EventHandler(this.lookUpEdit1_EditValueChanged);
            this.lookUpEdit1.MouseHover += new EventHandler(this.lookUpEdit1_MouseHover);
            // 
            // UserOrgCtrl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 14F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.lookUpEdit1);
            this.Margin = new Padding(0);
            this.Name = "UserOrgCtrl";
            this.Size = new System.Drawing.Size(149, 32);
            ((System.ComponentModel.ISupportInitialize)(this.lookUpEdit1.Properties)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
