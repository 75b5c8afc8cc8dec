/*
 * A filter row with a caption label, a field picker (iComboBoxAdv) and an operator picker
 * (iComboBoxCompare), plus a HeadCell input control built for the chosen field. Choosing a field
 * or an operator runs GenerateCell. GenerateCell matches the picker's key against mXmlNodeList,
 * loads that field's full definition from the XML file at PubFuncFlt.strFltItemPath, and places
 * the new cell right of the operator box. A field change also rebuilds the operator list from the
 * new cell's settings. GetAdvCondition and GetAdvConditionDic turn the current cell and operator
 * into a where-clause fragment or a dictionary through PubFuncFlt. Set mXmlNodeList before any
 * field is selected, because GenerateCell iterates it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using System.Xml;
using SelsaRo.U8.OrderCenter.CommonCls.Model;

namespace SelsaRo.U8.OrderCenter.EBFilter
{
    public partial class AdvCondition : DevExpress.XtraEditors.XtraUserControl
    { 
        /// <summary>
        /// The current input control. It is null until the first GenerateCell, and each
        /// regeneration replaces it with a new HeadCell.
        /// </summary>
        private HeadCell mCell;
        /// <summary>
        /// Backs IsShowOperate. It is read only in the Load handler, so changing it after Load does
        /// not change the operator box's visibility.
        /// </summary>
        private bool mIsShowOperater = true;

        public AdvCondition()
        {
            InitializeComponent();
        }

        private void AdvCondition_Load(object sender, EventArgs e)
        {
            // Uses the caption width shared through CellInfo, so the field picker starts at the
            // same x position in every row.
            this.lblCon.Width = CellInfo.CellCaptionWidth;
            this.iComboBoxAdv.Left = this.lblCon.Left + this.lblCon.Width;
            // Both branches seed the operator box with a single "=" item, so CompareOperator has a
            // value before any field is chosen. Only visibility and position differ between them.
            if (IsShowOperate)
            {
                this.iComboBoxCompare.Left = this.iComboBoxAdv.Left + this.iComboBoxAdv.Width;
                this.iComboBoxCompare.Visible = true;
                this.iComboBoxCompare.Properties.Items.Add(new ImageComboBoxItem("=", CmpEnum.Equal));
            }
            else
            {
                this.iComboBoxCompare.Visible = false;
                this.iComboBoxCompare.Properties.Items.Add(new ImageComboBoxItem("=", CmpEnum.Equal));
            }
            // Setting the index fires iComboBoxCompare_SelectedIndexChanged. That handler returns
            // at once while mCell is still null.
            iComboBoxCompare.SelectedIndex = 0;

            this.Height = iComboBoxAdv.Height;
        }

        /// <summary>
        /// Order matters here. The cell is rebuilt first because the operator list depends on the
        /// new mCell.cellInfo. Then the operator list is refilled and ComBoxAdvIndexChange is
        /// raised. Finally the first operator is selected, which regenerates the cell again through
        /// the operator handler.
        /// </summary>
        private void iComboBoxAdv_SelectedIndexChanged(object sender, EventArgs e)
        {
            // EditValue still belongs to the previous field's operator list, so range input
            // carries over only when the old operator was Between.
            if (iComboBoxCompare.EditValue != null && ((CmpEnum)iComboBoxCompare.EditValue == CmpEnum.Between))
            {
                GenerateCell(true);
            }
            else
            {
                GenerateCell(false);
            }
            // When the field name differs from the edit name, or the custom-SQL flag is "1", the
            // allowed operators come from the cell's comma-separated Operator string. Example:
            // "=,in,not_in" yields three items: "=" (Equal), In and NotIn. Unrecognised tokens are
            // skipped, and Between is never offered in this branch.
            if (mCell.cellInfo.FieldName != mCell.cellInfo.EdtName||mCell.cellInfo.IsCustomSql=="1")
            {
                this.iComboBoxCompare.Properties.Items.Clear();
                // An empty Operator string falls back to Equal only.
                if (mCell.cellInfo.Operator != "")
                {
                    string[] arry = mCell.cellInfo.Operator.Split(",".ToCharArray());
                    for (int i = 0; i <arry.Length; i++)
                    {
                        if (arry[i] == "=")
                        {
                            this.iComboBoxCompare.Properties.Items.Add(new ImageComboBoxItem("=", CmpEnum.Equal));
                        }
                        else if (arry[i] == ">"){
                            this.iComboBoxCompare.Properties.Items.Add(new ImageComboBoxItem(">", CmpEnum.Greater));
                        }
                        else if (arry[i] == "<"){
                            this.iComboBoxCompare.Properties.Items.Add(new ImageComboBoxItem("<", CmpEnum.Less));
                        }
                        else if (arry[i] == ">="){
                            this.iComboBoxCompare.Properties.Items.Add(new ImageComboBoxItem(">=", CmpEnum.GreaterEqual));
                        }
                        else if (arry[i] == "<="){
                            this.iComboBoxCompare.Properties.Items.Add(new ImageComboBoxItem("<=", CmpEnum.LessEqual));
                        }
                        else if (arry[i] == "<>"){
                            // The token "<>" is shown as "!=" but maps to NotEqual.
                            this.iComboBoxCompare.Properties.Items.Add(new ImageComboBoxItem("!=", CmpEnum.NotEqual));
                        }
                        else if (arry[i] == "in"){
                            this.iComboBoxCompare.Properties.Items.Add(new ImageComboBoxItem("包含", CmpEnum.In));
                        }
                        else if (arry[i] == "not_in"){
                            this.iComboBoxCompare.Properties.Items.Add(new ImageComboBoxItem("不包含", CmpEnum.NotIn));
                        }
                    }
                }
                else
                {
                    this.iComboBoxCompare.Properties.Items.Add(new ImageComboBoxItem("=", CmpEnum.Equal));
                }
               
            }
            else
            {
                this.iComboBoxCompare.Properties.ReadOnly = false;
                //先清空下拉框的Items集
                if ((mCell.cellInfo.RefType == CellRefType.Date || mCell.cellInfo.RefType == CellRefType.DateTime) || (mCell.cellInfo.RefType == CellRefType.Number))
                {
                    this.iComboBoxCompare.Properties.Items.Clear();
                    this.iComboBoxCompare.Properties.Items.Add(new ImageComboBoxItem("=", CmpEnum.Equal));
                    this.iComboBoxCompare.Properties.Items.Add(new ImageComboBoxItem(">", CmpEnum.Greater));
                    this.iComboBoxCompare.Properties.Items.Add(new ImageComboBoxItem("<", CmpEnum.Less));
                    this.iComboBoxCompare.Properties.Items.Add(new ImageComboBoxItem(">=", CmpEnum.GreaterEqual));
                    this.iComboBoxCompare.Properties.Items.Add(new ImageComboBoxItem("<=", CmpEnum.LessEqual));
                    this.iComboBoxCompare.Properties.Items.Add(new ImageComboBoxItem("介于", CmpEnum.Between));
                    this.iComboBoxCompare.Properties.Items.Add(new ImageComboBoxItem("!=", CmpEnum.NotEqual));
                }
                else if (mCell.cellInfo.RefType == CellRefType.Enum)
                {
                    this.iComboBoxCompare.Properties.Items.Clear();
                    this.iComboBoxCompare.Properties.Items.Add(new ImageComboBoxItem("=", CmpEnum.Equal));
                    this.iComboBoxCompare.Properties.Items.Add(new ImageComboBoxItem("!=", CmpEnum.NotEqual));
                }
                else
                {
                    this.iComboBoxCompare.Properties.Items.Clear();
                    this.iComboBoxCompare.Properties.Items.Add(new ImageComboBoxItem("=", CmpEnum.Equal));
                    this.iComboBoxCompare.Properties.Items.Add(new ImageComboBoxItem("!=", CmpEnum.NotEqual));
                    this.iComboBoxCompare.Properties.Items.Add(new ImageComboBoxItem("包含", CmpEnum.Like));
                }


            }
            // Raised after the operator list is rebuilt, but before the first operator is selected
            // and the cell regenerated from it.
            if (ComBoxAdvIndexChange != null)
            {
                this.ComBoxAdvIndexChange(this, EventArgs.Empty);
            }
            // The guard skips selection when every token in the Operator string was unrecognised
            // and the list is empty.
            if (iComboBoxCompare.Properties.Items.Count > 0)
            {
                this.iComboBoxCompare.SelectedIndex = 0;
            }

            // With no field, or a field whose key is empty, the operator list is reduced to Equal
            // alone.
            if ((this.iComboBoxAdv.EditValue == null) ||(this.iComboBoxAdv.EditValue.ToString() == ""))
            {
                this.iComboBoxCompare.Properties.Items.Clear();
                this.iComboBoxCompare.Properties.Items.Add(new ImageComboBoxItem("=", CmpEnum.Equal));
            }
        }

        /// <summary>
        /// Serialised on ThreadLocker.locker. The XML file is re-read on every call. Only the first
        /// mXmlNodeList node whose name attribute equals the picker's EditValue is used, and the
        /// same name selects //items/item in the file. isRange maps to RangeInput "1" or "0".
        /// </summary>
        void GenerateCell(bool isRange)
        {
            //根据选择的项生成基本控件
            try
            {
               lock (ThreadLocker.locker)
                {
                    // The old cell is removed before its replacement is created. If no node
                    // matches, the new HeadCell is never added to Controls, so no input shows even
                    // though mCell is non-null.
                    if (this.Controls.Contains(mCell)) this.Controls.Remove(mCell);
                    mCell = new HeadCell();

                    XmlDocument doc = new XmlDocument();
                    XmlReaderSettings settings = new XmlReaderSettings();
                    settings.IgnoreComments = true;
                    XmlReader reader = XmlReader.Create(PubFuncFlt.strFltItemPath, settings);
                    doc.Load(reader);
                    reader.Close();
                    foreach (XmlNode objNode in mXmlNodeList)
                    {
                        if ((this.iComboBoxAdv.EditValue != null) && ((PubFuncFlt.GetAttrText(objNode, "name") == this.iComboBoxAdv.EditValue.ToString())))
                        {
                            string nodeName = objNode.Attributes.GetNamedItem("name").Value;
                            XmlNode selectValueNode = doc.SelectSingleNode("//items/item[@name=\"" + nodeName + "\"]");
                            PubFuncFlt.SetCellInfoByNode(mCell, selectValueNode);
                            if (isRange)
                            {
                                mCell.cellInfo.RangeInput = "1";
                            }
                            else
                            {
                                mCell.cellInfo.RangeInput = "0";
                            }
                            mCell.GenerateCellControl();
                            // The row's own label shows the caption, so the cell's caption width
                            // is zero. Layout runs after the cell's controls are generated.
                            mCell.CellCaptionWidth = 0;
                            mCell.LayOutHeadCell();
                            mCell.BringToFront();
                            if (!this.Controls.Contains(mCell)) this.Controls.Add(mCell);
                            // The cell sits 5 px right of the operator box and shares its top. The
                            // row's width grows to end at the cell's right edge.
                            mCell.Left = iComboBoxCompare.Left + iComboBoxCompare.Width+5;
                            this.Width = mCell.Left + mCell.Width;
                            mCell.Top = iComboBoxCompare.Top;
                            mCell.BringToFront();

                            break;
                        }
                    }

                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Raised after a field change has rebuilt the cell and the operator list.
        /// </summary>
        public event EventHandler ComBoxAdvIndexChange;

        /// <summary>
        /// Raised after an operator change has regenerated the cell.
        /// </summary>
        public event EventHandler ComBoxCmpIndexChange;

        public string FilterId{ get; set; }

        public string AdvName { get; set; }

        /// <summary>
        /// 添加高级条件的下拉选项
        /// </summary>
        public void AddItems(Dictionary<string, string> ComboxAdvItems)
        {
            // Each dictionary key becomes the item value, which GenerateCell matches against node
            // names, and each dictionary value becomes the display text. Items are appended
            // without clearing, so a second call duplicates the entries. Null or empty input does
            // nothing.
            if (ComboxAdvItems != null && ComboxAdvItems.Count > 0)
            {
                foreach (string key in ComboxAdvItems.Keys)
                {
                    iComboBoxAdv.Properties.Items.Add(new ImageComboBoxItem(ComboxAdvItems[key], key));
                }
            }
        }

        /// <summary>
        /// Field nodes whose name attribute matches the keys passed to AddItems.
        /// </summary>
        public XmlNodeList mXmlNodeList { get; set; }

        /// <summary>
        /// 是否显示操作符
        /// </summary>
        public bool IsShowOperate
        {
            get { return mIsShowOperater; }
            set { mIsShowOperater = value; }
        }

        /// <summary>
        /// 查询方案信息名称
        /// </summary>
        public string AdvCaption
        {
            get { return lblCon.Text; }
            set { lblCon.Text = value; }
        }

        /// <summary>
        /// 返回基本條件控件
        /// </summary>
        public HeadCell Cell
        {
            get { return mCell; }
        }

        /// <summary>
        /// 返回比較符號枚舉
        /// </summary>
        public CmpEnum CompareOperator
        {
            // Returns Equal whenever no field is selected, whatever the operator box holds.
            // Otherwise it casts the operator box's EditValue.
            get
            {
                if (iComboBoxCompare == null || iComboBoxAdv.EditValue == null)
                {
                    return CmpEnum.Equal;
                }
                else
                    return (CmpEnum)iComboBoxCompare.EditValue;
            }
        }

        private void iComboBoxCompare_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Operator changes made before any field has produced a cell are ignored, including
            // the Load handler's initial selection.
            if (mCell == null)//尚未生成基本条件控件时不处理
            {
                return;
            }

            // Only Between builds the cell as a range input; every other operator builds a
            // single-value input.
            if ((CmpEnum)iComboBoxCompare.EditValue == CmpEnum.Between)
            {
               
                GenerateCell(true);
            }
            else
            {
                
                GenerateCell(false);
            }
            if (this.ComBoxCmpIndexChange != null)
            {
                this.ComBoxCmpIndexChange(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Moves to the first field and then to the first operator; each change can fire its
        /// handler.
        /// </summary>
        public void Reset()
        {
            this.SetSelectedIndexReset(0);
            this.SetCmpIndex(0);
        }

        public void SetSelectedIndexReset(int index)
        {
            // Leaves the picker alone when nothing is selected (-1) or when it is already at the
            // target index. This avoids a redundant regeneration.
            if (iComboBoxAdv.SelectedIndex!=index&&iComboBoxAdv.SelectedIndex!=-1) 
            {
                iComboBoxAdv.SelectedIndex = index;
            }
        }

        public void SetSelectedIndex(int index)
        {
            // Unlike SetSelectedIndexReset, this sets the index unconditionally.
            this.iComboBoxAdv.SelectedIndex = index;
        }

        public int GetSelectedIndex()
        {
            return this.iComboBoxAdv.SelectedIndex;
        }

        public int GetCmpIndex()
        {
            return this.iComboBoxCompare.SelectedIndex;
        }

        public void SetCmpIndex(int index)
        {
            this.iComboBoxCompare.SelectedIndex = index;
        }

        /// <summary>
        /// 获取当前的ComboBox的当前选项
        /// </summary>
        public object GetSeletedItem()
        {
            return this.iComboBoxAdv.SelectedItem;
        }

        public string GetSelectedText()
        {
           return this.iComboBoxAdv.SelectedText;
        }
        /// <summary>
        /// 生成高级查询条件
        /// </summary>
        public string GetAdvCondition()
        {
            // Returns an empty string before any field has produced a cell.
            if (mCell == null) return "";
            var cellWhere = new StringBuilder();
            PubFuncFlt.GetCellWhere(cellWhere, mCell, (CmpEnum)iComboBoxCompare.EditValue);
            return cellWhere.ToString();
        }

        /// <summary>
        /// 获取条件词典
        /// </summary>
        public Dictionary<string, object> GetAdvConditionDic(AdvCondition item)
        {
            // Writes the operator's enum name (for example GreaterEqual becomes "GreaterEqual")
            // into cellInfo.Operator. The operator comes from the item argument, not from this
            // instance. Because GenerateCell always creates a fresh HeadCell, the overwrite lasts
            // only until the next regeneration.
            if (mCell == null) return null;
            this.mCell.cellInfo.Operator = item.CompareOperator.ToString();
            return PubFuncFlt.GetCellConditionDic(mCell, item.CompareOperator);
        }
    }
}
