/*
 * Lets the user pick one field to batch-modify and enter its new value, then turns that choice
 * into a "field = value" SQL assignment. Setting FilterId loads the config XML at
 * PubFuncFlt.strBMConfigPath, selects that filter's item nodes, keeps them in mXmlNodeList and
 * fills the combo with caption/name pairs. Choosing an item builds a HeadCell editor from the
 * matching node and puts it in place of the placeholder text box or the previous editor. Clearing
 * the choice builds a blank text editor instead. GetSql later reads whichever editor mCell
 * currently holds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
using DevExpress.XtraEditors;
using DevExpress.Utils.Drawing;
using DevExpress.XtraEditors.Controls;
using DevExpress.Utils;
using DevExpress.XtraEditors.Repository;
using System.Xml;
using DevExpress.XtraLayout;
using SelsaRo.U8.OrderCenter.RefCtrl;

namespace SelsaRo.U8.OrderCenter.EBFilter
{
    public class BatchModifyCell : DevExpress.XtraEditors.XtraUserControl
    {
        public BatchModifyCell()
        {
            InitializeComponent();
            // The placeholder text box fills the value slot until a field is chosen.
            LayOutCell(textEdit1);
        }

        private string mFilterId;
        /// <summary>
        /// The setter reloads the combo items, so FilterId must be set before the user can choose a
        /// field.
        /// </summary>
        public string FilterId
        {
            private get { return mFilterId; }
            set
            {
                mFilterId = value;
                InitCombox();
            }
        }

        /// <summary>
        /// The current value editor, which is replaced on every selection change; it stays null
        /// until the first change, and GetSql then returns "".
        /// </summary>
        public HeadCell mCell;
        Dictionary<string, AdvCondition> headCellAdvs = new Dictionary<string, AdvCondition>();

        private void BatchModifyCell_Load(object sender, EventArgs e)
        {
            // Re-applies the computed positions once the control is loaded, since the designer
            // locations differ from those LayOutCell sets.
            LayOutCell(textEdit1);
        }

        public XmlNodeList mXmlNodeList { get; set; }

        /// <summary>
        /// 初始化comboBox
        /// </summary>
        private void InitCombox()
        {
            try
            {
                XmlNodeList nodelist = GetNodeList();
                // Kept so that GenerateCell can later look up the node whose name matches the
                // selected combo value.
                mXmlNodeList = nodelist; 
                Dictionary<string, string> dicComboxItems = GetItems(nodelist);
                AddItems(dicComboxItems);

            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// 根据FilterId获取下拉节点
        /// </summary>
        /// <returns></returns>
        private XmlNodeList GetNodeList()
        {
            if (FilterId == "")
            {
                return null;
            }

            XmlDocument xml = new XmlDocument();
            // A null resolver stops the document from resolving external DTDs or entities while
            // loading.
            xml.XmlResolver = null;
            xml.Load(PubFuncFlt.strBMConfigPath);

            // Matches item elements under the filter whose filterid attribute equals FilterId,
            // which is placed directly inside the quoted XPath literal.
            XmlNodeList listNode = xml.DocumentElement.SelectNodes("/root/filter[@filterid=\"" + FilterId + "\"]/items/item");
            return listNode;
        }
        /// <summary>
        /// 为comboBox增加节点
        /// </summary>
        /// <param name="dicComboxItems"></param>
        private void AddItems(Dictionary<string, string> dicComboxItems)
        {
            // An empty result leaves the existing combo items in place instead of clearing them.
            if (dicComboxItems != null && dicComboxItems.Count > 0)
            {
                imageComboBoxEdit1.Properties.Items.Clear();
                foreach (string strname in dicComboxItems.Keys)
                {
                    // The caption is the shown text and the name is the item value, so EditValue
                    // later holds the name.
                    imageComboBoxEdit1.Properties.Items.Add(new ImageComboBoxItem(dicComboxItems[strname], strname));
                }
            }
        }
        /// <summary>
        /// 获取名字和标题
        /// </summary>
        /// <param name="nodelist">下拉节点</param>
        /// <returns>键为名字，值为标题</returns>
        private Dictionary<string, string> GetItems(XmlNodeList nodelist)
        {
            Dictionary<string, string> dicComboxItems = new Dictionary<string, string>();
            string caption, name;
            foreach (XmlNode node in nodelist)
            {
                name = PubFuncFlt.GetAttrText(node, "name");
                caption = PubFuncFlt.GetAttrText(node, "caption");
                // When names repeat, the first node's caption is kept.
                if (!dicComboxItems.Keys.Contains(name))
                {
                    dicComboxItems.Add(name, caption);
                }
            }

            return dicComboxItems;
        }



        /// <summary>
        /// 获取修改内容的sql
        /// </summary>
        public string GetSql()
        {
            if (mCell == null) return "";
            if (mCell.cellInfo == null) return "";
           
            if (mCell.Ctrl1 == null) return "";

            // The value is formatted by PubFuncFlt according to the cell's reference type; an
            // empty result means nothing to modify.
            string vals = PubFuncFlt.GetCtrlValByType(mCell.Ctrl1, mCell.cellInfo.RefType);

            if (string.IsNullOrEmpty(vals))
            {
                return "";
            }

            // For example, FieldName qty with a formatted value 5 gives "qty = 5".
            return mCell.cellInfo.FieldName + " = " + vals;
        }

        private void imageComboBoxEdit1_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (imageComboBoxEdit1.EditValue != null)
            {
                GenerateCell();
            }
            else
            {
                // With no selection, any old editor is swapped for a caption-less text editor that
                // is as wide as the combo.
                if (this.Controls.Contains(mCell)) this.Controls.Remove(mCell);
                mCell = new HeadCell();
                mCell.cellInfo.EdtName = "";
                mCell.cellInfo.RefType = CellRefType.Text;
                mCell.cellInfo.RangeInput = "0";
                mCell.CellCaptionWidth = 0;
                mCell.CellMarginWidth = 0;
                mCell.CellEditorWidth = imageComboBoxEdit1.Width;
                mCell.GenerateCellControl();
                mCell.LayOutHeadCell();

                if (!this.Controls.Contains(mCell)) this.Controls.Add(mCell);
                LayOutCell(mCell);
            }
        }
        /// <summary>
        /// 修改项目
        /// </summary>
        private void GenerateCell()
        {
            // The old editor is removed first so that only one editor sits in the value slot.
            if (this.Controls.Contains(mCell)) this.Controls.Remove(mCell);
            mCell = new HeadCell();

            foreach (XmlNode node in mXmlNodeList)
            {
                if (imageComboBoxEdit1.EditValue != null && PubFuncFlt.GetAttrText(node, "name") == imageComboBoxEdit1.EditValue.ToString())
                {
                    // Layout is suspended while the cell is built and added; ResumeLayout(false)
                    // does not force an immediate layout pass.
                    SuspendLayout();
                    PubFuncFlt.SetCellInfoByNode(mCell, node);
                    mCell.cellInfo.RangeInput = "0";

                    mCell.CellCaptionWidth = 0;
                    mCell.CellMarginWidth = 0;
                    mCell.CellEditorWidth = imageComboBoxEdit1.Width;
                    mCell.GenerateCellControl();
                    // Reference editors have typing turned off, so their value comes only from the
                    // lookup.
                    if (mCell.cellInfo.RefType == CellRefType.Refer)
                    {
                        (mCell.Ctrl1 as SelsaRo.U8.OrderCenter.RefCtrl.EBRefCtrl).CanInput = false;
                    }
                    mCell.LayOutHeadCell();

                    if (!this.Controls.Contains(mCell)) this.Controls.Add(mCell);
                    LayOutCell(mCell);

                    ResumeLayout(false);
                    // Only the first node with a matching name is used.
                    break;
                }
            }
            // The placeholder is dropped even when no node matched, so it never returns after the
            // first selection.
            if (this.Controls.Contains(textEdit1))
            {
                this.Controls.Remove(textEdit1);
            }
        }
        /// <summary>
        /// 布局单个框
        /// </summary>
        /// <param name="cell"></param>
        private void LayOutCell(Control cell)
        {
            // With label widths of 48, the label sits at 5, the combo at 63, the second label at
            // 223 and the cell at 281. For the 150-wide placeholder, the control becomes 431 wide
            // and takes the cell's height.
            imageComboBoxEdit1.Width = 150;
            labelControl1.Left = 5;
            imageComboBoxEdit1.Left = labelControl1.Left + labelControl1.Width + 10;
            labelControl2.Left = imageComboBoxEdit1.Left + imageComboBoxEdit1.Width + 10;
            cell.Left = labelControl2.Left + labelControl2.Width + 10;
            cell.Top = imageComboBoxEdit1.Top;

            this.Width = cell.Left + cell.Width;
            this.Height = cell.Height;
         }

        //按下退格键来清空选中的修改项目
        private void imageComboBoxEdit1_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Back)
            {
                // Clearing the selection raises SelectedIndexChanged with a null EditValue, which
                // swaps in the blank text editor.
                imageComboBoxEdit1.SelectedItem = null;
                if (imageComboBoxEdit1.IsPopupOpen)
                {
                    // A simulated left click at point 0,0 is sent while the drop-down is still
                    // open.
                    imageComboBoxEdit1.SendMouse(new Point(0, 0), MouseButtons.Left);
                }
            }
        }
        /// <summary>
        /// 增加一个Textedit双击弹出选中文字功能
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void textEdit1_DoubleClick(object sender, EventArgs e)
        {
            textEdit1.SelectAll();
        }

        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 清理所有正在使用的资源
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            // The components container is disposed only on an explicit dispose; base.Dispose
            // always runs.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.labelControl1 = new DevExpress.XtraEditors.LabelControl();
            this.imageComboBoxEdit1 = new DevExpress.XtraEditors.ImageComboBoxEdit();
            this.labelControl2 = new DevExpress.XtraEditors.LabelControl();
            this.textEdit1 = new DevExpress.XtraEditors.TextEdit();
            ((System.ComponentModel.ISupportInitialize)(this.imageComboBoxEdit1.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.textEdit1.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // labelControl1
            // 
            this.labelControl1.Appearance.BackColor = System.Drawing.Color.Transparent;
            this.labelControl1.Location = new System.Drawing.Point(3, 3);
            this.labelControl1.Name = "labelControl1";
            this.labelControl1.Size = new System.Drawing.Size(48, 14);
            this.labelControl1.TabIndex = 0;
            this.labelControl1.Text = "修改项目";
            // 
            // imageComboBoxEdit1
            // 
            this.imageComboBoxEdit1.Location = new System.Drawing.Point(66, 0);
            this.imageComboBoxEdit1.Name = "imageComboBoxEdit1";
            this.imageComboBoxEdit1.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.imageComboBoxEdit1.Size = new System.Drawing.Size(150, 20);
            this.imageComboBoxEdit1.TabIndex = 1;
            this.imageComboBoxEdit1.SelectedIndexChanged += new System.EventHandler(this.imageComboBoxEdit1_SelectedIndexChanged);
            this.imageComboBoxEdit1.KeyDown += new System.Windows.Forms.KeyEventHandler(this.imageComboBoxEdit1_KeyDown);
            // 
            // labelControl2
            // 
            this.labelControl2.Appearance.BackColor = System.Drawing.Color.Transparent;
            this.labelControl2.Location = new System.Drawing.Point(222, 3);
            this.labelControl2.Name = "labelControl2";
            this.labelControl2.Size = new System.Drawing.Size(48, 14);
            this.labelControl2.TabIndex = 0;
            this.labelControl2.Text = "修改内容";
            // 
            // textEdit1
            // 
            this.textEdit1.Location = new System.Drawing.Point(276, 0);
            this.textEdit1.Name = "textEdit1";
            this.textEdit1.Size = new System.Drawing.Size(150, 20);
            this.textEdit1.TabIndex = 2;
            this.textEdit1.DoubleClick += new System.EventHandler(this.textEdit1_DoubleClick);
            // 
            // BatchModifyCell
            // 
            this.Appearance.BackColor = System.Drawing.Color.Transparent;
            this.Appearance.Options.UseBackColor = true;
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 14F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.Controls.Add(this.textEdit1);
            this.Controls.Add(this.labelControl2);
            this.Controls.Add(this.imageComboBoxEdit1);
            this.Controls.Add(this.labelControl1);
            this.Name = "BatchModifyCell";
            this.Size = new System.Drawing.Size(435, 25);
            this.Load += new System.EventHandler(this.BatchModifyCell_Load);
            ((System.ComponentModel.ISupportInitialize)(this.imageComboBoxEdit1.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.textEdit1.Properties)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private DevExpress.XtraEditors.LabelControl labelControl1;
        private DevExpress.XtraEditors.ImageComboBoxEdit imageComboBoxEdit1;
        private DevExpress.XtraEditors.LabelControl labelControl2;
        private DevExpress.XtraEditors.TextEdit textEdit1;
    }
}
