/*
 * Builds a DevExpress query-filter panel from XML configuration and turns what the user enters
 * into query conditions. After FilterId and the display options are set, Init calls LoadCtrl:
 * AddCtrlsByXML creates one HeadCell per configured item, LayOutControl adds the cells and the
 * AdvCondition rows to panelHeader and builds the condition XML, and LoadSolution lists saved
 * solution files. Init then calls ResizeFilter to arrange everything. Callers read the input as
 * SQL-where text plus a parameter dictionary (GetSqlWhere, then GetParaDic) or as a list of
 * dictionaries (GetConditions). Inputs round-trip through mXmlCondition, which is also stored in
 * the PubFuncFlt.m_DicCondition cache and written to solution files under the Solutions folder.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using System.Text;
using SelsaRo.U8.OrderCenter.HttpHelper;
using DevExpress.XtraEditors;
using SelsaRo.U8.OrderCenter.CommonCls.Model;
using SelsaRo.U8.OrderCenter.CommonCls.Enum;

namespace SelsaRo.U8.OrderCenter.EBFilter
{
    public partial class EBFilterCtrl : XtraUserControl
    {
        #region 相关属性，字段

        /// <summary>
        /// Assigned only by EBFilterCtrl_Load, from the server name, account and user name; it
        /// stays "" when no server is set.
        /// </summary>
        string mDirPath = "";
        /// <summary>
        /// The current condition document, with root/filter/items holding item and advitem nodes.
        /// InitCondition builds it or takes it from the cache, SetConditionFromFile reloads it,
        /// ConditionToXml fills it, and SaveLastInput stores this same object in the shared cache.
        /// </summary>
        System.Xml.XmlDocument mXmlCondition = new System.Xml.XmlDocument();
        /// <summary>
        /// These flags are read by LoadCtrl, AddAdvCtrls and the layout code. They must be set
        /// before Init, because nothing rereads them later.
        /// </summary>
        bool mShowSearchButton = true;
        bool mShowBatchSearchButton = true;
        bool mShowAdvCondition = true;
        bool mShowSolution = true;
        /// <summary>
        /// Number of AdvCondition rows to create. The last row is the single-value row and the
        /// others get an operator combo. With 1, only the single-value row exists; with 0, none
        /// exist.
        /// </summary>
        int mAdvConditionCount = 4;

        /// <summary>
        /// Parameter-style conditions from cells whose cellInfo.bPara is set. GetAllCondition
        /// recreates it, and GetConditions() sets it to null, so it is only valid right after a
        /// GetSqlWhere call.
        /// </summary>
        Dictionary<string, string> ParaCoditionDic;

        /// <summary>
        /// Solution labels keyed by solution name. DelSolution and the save-over check use it to
        /// find an existing solution.
        /// </summary>
        Dictionary<string, LblSolution> mDicSolution = new Dictionary<string, LblSolution>();
        /// <summary>
        /// Head cells keyed by cellInfo.EdtName. The same key names the item node in the condition
        /// XML, so it must match between the two.
        /// </summary>
        Dictionary<string, HeadCell> headCells = new Dictionary<string, HeadCell>();
        /// <summary>
        /// Advanced rows keyed "adv0", "adv1" and so on. The key is also the item attribute of the
        /// advitem node.
        /// </summary>
        Dictionary<string, AdvCondition> headCellAdvs = new Dictionary<string, AdvCondition>();
        /// <summary>
        /// These three widths are copied into each HeadCell when AddCtrlsByXML creates it, so
        /// changing them after Init has no effect on existing cells.
        /// </summary>
        int mCellCaptionWidth;
        int mCellEditorWidth;
        int mCellMarginWidth;

        bool mNeedSaveLastInput;
        /// <summary>
        /// When non-empty, GetAllCondition returns this text as is and GetParaDic returns an empty
        /// dictionary. btnSearch_Click clears it.
        /// </summary>
        string mBatchSearchCondition;
        /// <summary>
        /// Set from the batch dialog on OK and cleared to null by a normal search.
        /// GetBatchConditions returns it.
        /// </summary>
        Dictionary<string, object> mDicBatchConditions;

        #endregion

        protected override CreateParams CreateParams
        {
            get
            {
                CreateParams cp = base.CreateParams;
                // With WS_CLIPCHILDREN cleared, the control's own painting no longer excludes the
                // areas covered by its child controls.
                cp.Style &= ~0x02000000;  // 取消 WS_CLIPCHILDREN
                return cp;
            }
        }

        /// <summary>
        /// Selects which FrmBatchSearch constructor btnBatchSearch_Click uses; see that method for
        /// the values it checks.
        /// </summary>
        public string batchSearchType
        {
            get;
            set;
        }
        /// <summary>
        /// When true, LoadCtrl hides the reset button and also the batch-search button, and moves
        /// the search button into the first column.
        /// </summary>
        public bool isNotShowBtnClear
        {
            get;
            set;
        }
        /// <summary>
        /// Used as the filterid in XPath lookups on the configuration file, as the cache key in
        /// PubFuncFlt.m_DicCondition, and as the "FilterId__" prefix of solution file names.
        /// </summary>
        public string FilterId
        {
            get;
            set;
        }

        /// <summary>
        /// Raised after a clicked solution's file has been applied to the editors. The sender is
        /// the LblSolution that was clicked.
        /// </summary>
        public event LinkLabelLinkClickedEventHandler SolutionClick;

        /// <summary>
        /// Reading this property is not free of side effects: when last input is kept, it first
        /// writes the current editor values into the shared cache.
        /// </summary>
        public Dictionary<string, HeadCell> DicCells
        {
            get
            {
                if (IsNeedSaveLastInput)
                {
                    SaveLastInput();
                }
                return headCells;
            }
        }

        public string DataUrl
        {
            // Reads and writes PubFuncFlt.OriUrl rather than a field of this control, so the value
            // is shared by everything that uses PubFuncFlt.OriUrl.
            get { return PubFuncFlt.OriUrl; }
            set { PubFuncFlt.OriUrl = value; }
        }

        public bool IsShowAdvCodition
        {
            get { return mShowAdvCondition; }
            set { mShowAdvCondition = value; }
        }
        /// <summary>
        /// 是否需要保存上一次输入
        /// </summary>
        public bool IsNeedSaveLastInput
        {
            get { return mNeedSaveLastInput; }
            set { mNeedSaveLastInput = value; }
        }

        /// <summary>
        /// 显示查询方案
        /// </summary>
        public bool IsShowSolution
        {
            get { return mShowSolution; }
            set { mShowSolution = value; }
        }
        /// <summary>
        /// 高级选项的个数
        /// </summary>
        public int AdvConditionCount
        {
            // Write-only. It takes effect only if set before LoadCtrl builds the advanced rows.
            set { mAdvConditionCount = value; }
        }
        public bool IsShowSearchButton
        {
            get { return mShowSearchButton; }
            set { mShowSearchButton = value; }
        }
        public bool IsShowBatchSearchButton
        {
            get { return mShowBatchSearchButton; }
            set { mShowBatchSearchButton = value; }
        }
        /// <summary>
        /// 标签列的宽度
        /// </summary>
        public int CellCaptionWidth
        {
            get { return mCellCaptionWidth; }
            set { mCellCaptionWidth = value; }
        }

        /// <summary>
        /// 编辑列的默认宽度
        /// </summary>
        public int CellEditorWidth
        {
            get { return mCellEditorWidth; }
            set { mCellEditorWidth = value; }
        }
        /// <summary>
        /// 单元格与单元格之间的间距
        /// </summary>
        public int CellMarginWidth
        {
            get { return mCellMarginWidth; }
            set { mCellMarginWidth = value; }
        }

        public HttpHelper.HttpHelper m_Helper
        {
            get { return PubFuncFlt.m_Helper; }
            // Null is ignored, so the last non-null helper stays in PubFuncFlt.m_Helper.
            set
            {
                if (value != null)
                {
                    PubFuncFlt.m_Helper = value;
                }
            }
        }

        public delegate void EBEventHandle(object sender, EventArgs e);
        public delegate void SearchClickHandler(object sender, EventArgs e);
        /// <summary>
        /// Raised by btnSearch_Click after the batch state has been cleared, so a handler calling
        /// GetSqlWhere gets conditions from the editors.
        /// </summary>
        public event SearchClickHandler SearchClick;
        /// <summary>
        /// Raised after the batch dialog closes with OK. The handler reads the dialog's result
        /// through GetBatchConditions.
        /// </summary>
        public event SearchClickHandler BatchSearchClick;

        public delegate void RefresfDataHanle(Dictionary<string, object> reserveDic);
        /// <summary>
        /// Raised with a null argument once a quick solution file has been rewritten and applied.
        /// </summary>
        public event RefresfDataHanle RefresfDataHanleEvent;

        public EBFilterCtrl()
        {
            InitializeComponent();
        }


        /// <summary>
        /// 调用查询单统一控件之前先设置FilterId属性
        /// </summary>
        public void Init()
        {
            // These two filter ids get a taller solution strip and smaller 60x25 buttons. This
            // must happen before LoadCtrl lays out the strip.
            if (this.FilterId == "TradeDetailsDoc" || this.FilterId == "HistoryAndNowAllDoc")
            {
                //单据转换的过滤器样式要和单据列表的一样大
                this.panelSolution.Height = 30;
                this.btnSaveSolution.Height = 25;
                this.btnSaveSolution.Width = 60;
                this.btnClear.Height = 25;
                this.btnClear.Width = 60;
                this.btnSearch.Height = 25;
                this.btnSearch.Width = 60;
                this.btnBatchSearch.Height = 25;
                this.btnBatchSearch.Width = 60;
            }
            // LoadCtrl must fill headCells first; ResizeFilter only positions cells that already
            // exist.
            LoadCtrl();
            ResizeFilter();
        }

        /// <summary>
        /// 获取SqlWhere
        /// </summary>
        /// <returns></returns>
        public string GetSqlWhere()
        {
            // Calling this also rebuilds ParaCoditionDic, and saves the last input when that
            // option is on, so call it before GetParaDic.
            return GetAllCondition();
        }
       
        public Dictionary<string, string> GetParaDic()
        {
            // After a batch condition, parameter conditions are not used, so an empty dictionary
            // is returned instead of the editor-based one.
            if (!string.IsNullOrEmpty(this.mBatchSearchCondition))
            {
                return new Dictionary<string, string>();
            }
            // This is null until GetAllCondition has run, and again after GetConditions() has been
            // called.
            return ParaCoditionDic;
        }

        /// <summary>
        /// 加载查询控件(可选是否显示一些控件)
        /// </summary>
        public void LoadCtrl()
        {
            System.Type MethodType = System.Reflection.MethodBase.GetCurrentMethod().DeclaringType;
            log4net.ILog _logger = log4net.LogManager.GetLogger(MethodType);
            try
            {
                _logger.Debug("EBFilterCtrl LoadCtrl Begin");
                // If batch search is hidden, the search item moves into column 1, which the batch
                // item used, and the batch item is set to Never so no gap is left.
                if (mShowSearchButton)
                {
                    btnSearch.Visible = true;
                    if (mShowBatchSearchButton)
                        layoutControlItem2.Visibility = DevExpress.XtraLayout.Utils.LayoutVisibility.Always;
                    else
                    {
                        layoutControl1.BeginUpdate();
                        layoutControlItem1.OptionsTableLayoutItem.RowIndex = 0;
                        layoutControlItem1.OptionsTableLayoutItem.ColumnIndex = 1;
                        layoutControlItem1.OptionsTableLayoutItem.ColumnSpan = 1;
                        layoutControlItem2.Visibility = DevExpress.XtraLayout.Utils.LayoutVisibility.Never;
                        layoutControl1.EndUpdate();
                    }
                }
                else
                {
                    // The layout items stay visible here; only the buttons themselves are hidden.
                    btnSearch.Visible = false;
                    btnBatchSearch.Visible = false;
                }

                if (mShowSolution)
                {
                    layoutControlItem4.Visibility = DevExpress.XtraLayout.Utils.LayoutVisibility.Always;
                    layoutControlItem5.Visibility = DevExpress.XtraLayout.Utils.LayoutVisibility.Always;
                    panelSolution.Visible = true;
                    btnSaveSolution.Visible = true;
                }
                else
                {
                    layoutControlItem4.Visibility = DevExpress.XtraLayout.Utils.LayoutVisibility.Never;
                    layoutControlItem5.Visibility = DevExpress.XtraLayout.Utils.LayoutVisibility.Never;
                }

                // 是否显示 重置按钮
                if (isNotShowBtnClear)
                {
                    // The search item moves to column 0 and the batch item is hidden, whatever
                    // mShowBatchSearchButton says. This runs after the block above, so it
                    // overrides it.
                    this.layoutControl1.BeginUpdate();
                    this.layoutControlItem3.Visibility = DevExpress.XtraLayout.Utils.LayoutVisibility.Never;
                    layoutControlItem1.OptionsTableLayoutItem.RowIndex = 0;
                    layoutControlItem1.OptionsTableLayoutItem.ColumnIndex = 0;
                    layoutControlItem1.OptionsTableLayoutItem.ColumnSpan = 1;
                    layoutControlItem2.Visibility = DevExpress.XtraLayout.Utils.LayoutVisibility.Never;
                    this.layoutControl1.EndUpdate();
                }


                _logger.Debug("EBFilterCtrl LoadCtrl AddCtrlsByXML Begin");
                // Uses the same lock object as GetAdvNodeList, so reading the configuration files
                // here is serialized with other holders of ThreadLocker.locker.
                lock (ThreadLocker.locker)
                {
                        AddCtrlsByXML();
                    
                }
                _logger.Debug("EBFilterCtrl LoadCtrl AddCtrlsByXML end");
                _logger.Debug("EBFilterCtrl LoadCtrl LayOutControl Begin");
                // Order matters: LayOutControl needs the cells created above, and it builds the
                // advanced rows and condition XML that later saving and loading rely on.
                LayOutControl();
                _logger.Debug("EBFilterCtrl LoadCtrl LayOutControl end");
                _logger.Debug("EBFilterCtrl LoadCtrl LoadSolution begin");
                LoadSolution();
                _logger.Debug("EBFilterCtrl LoadCtrl LoadSolution end");
                _logger.Debug("EBFilterCtrl LoadCtrl end");
            }
            catch (Exception ex)
            {
                // Any failure is only logged at Info level. The control is left with whatever was
                // built before the exception.
                _logger.Info(ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// 添加高级选项的控件
        /// </summary>
        private void AddAdvCtrls()
        {
            // When advanced conditions are hidden, no rows are created, and headCellAdvs stays
            // empty for InitCondition and the condition builders.
            if (!IsShowAdvCodition)
            {
                return;
            }
            try
            {
                // With an empty FilterId this returns null. The exception that GetAdvItems then
                // raises is shown by the catch below as a message box.
                XmlNodeList nodelist = GetAdvNodeList();
                Dictionary<string, string> dicOne, dicTwo;
                GetAdvItems(nodelist, out dicOne, out dicTwo);

                // Example with the default count of 4: adv0 to adv2 get operator combos filled
                // from dicTwo, and adv3 is the single-value row filled from dicOne.
                for (int i = 0; i < mAdvConditionCount; i++)
                {
                    AdvCondition adv = new AdvCondition();
                    if (i == mAdvConditionCount - 1)
                    {
                        // dicOne always contains the blank entry, so a count above 1 means at
                        // least one configured single-value item exists. Otherwise the last row is
                        // hidden.
                        if (dicOne.Count > 1)
                        {
                            adv.IsShowOperate = false;
                            adv.AddItems(dicOne);
                            adv.mXmlNodeList = nodelist;
                            adv.ComBoxAdvIndexChange += new EventHandler(adv_ComBoxIndexChange);
                            adv.Visible = true;
                        }
                        else
                        {
                            adv.Visible = false;
                        }
                    }
                    else
                    {
                        adv.IsShowOperate = true;
                        adv.AddItems(dicTwo);
                        adv.mXmlNodeList = nodelist;
                        adv.ComBoxAdvIndexChange += new EventHandler(adv_ComBoxIndexChange);
                        adv.ComBoxCmpIndexChange += new EventHandler(adv_ComBoxIndexChange);
                    }
                    // Captions are numbered from 1 while names start at 0, so adv0 is shown as the
                    // first condition.
                    adv.AdvName = "adv" + i;
                    adv.AdvCaption = "条件" + (i + 1);
                    // The dictionary and the panel are checked separately, so a second LoadCtrl
                    // keeps the first row registered under each name.
                    if (!headCellAdvs.ContainsKey(adv.AdvName))
                        headCellAdvs.Add(adv.AdvName, adv);
                    if (!panelHeader.Controls.Contains(adv))
                        panelHeader.Controls.Add(adv);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }

        }

        /// <summary>
        /// 初始化查询XMl内容
        /// </summary>
        private void InitCondition()
        {
            // A cached document for this FilterId is reused by reference and pushed into the
            // editors. Otherwise a blank document is built from the current cells and rows.
            if (mNeedSaveLastInput
                && PubFuncFlt.m_DicCondition != null
                && PubFuncFlt.m_DicCondition.Keys.Contains(FilterId))
            {
                SetConditionFromCache(FilterId);
            }
            else
            {
                // The skeleton must contain a node for every head cell and advanced row, with
                // every attribute present. ConditionToXml only updates existing nodes and
                // attributes and never creates them.
                StringBuilder sb = new StringBuilder();
                sb.AppendLine("<root>");
                sb.AppendLine("<filter filterid=\"" + FilterId + "\" solutionname=\"\" solutionid=\"\">");

                sb.AppendLine("<items>");
                CellInfo info;
                foreach (HeadCell cell in headCells.Values)
                {
                    info = cell.cellInfo;
                    sb.AppendLine("<item " +
                            "name=\"" + info.EdtName + "\" caption=\"" +
                            info.Caption + "\" position=\"\" rangeinput=\"" +
                            info.RangeInput + "\" value1=\"\" value2=\"\" text1=\"\" text2=\"\" returnvalue1=\"\" returnvalue2=\"\">" +
                            "</item>");
                }

                foreach (AdvCondition adv in headCellAdvs.Values)
                {
                    // Only selectedindex is filled at build time. ConditionToXml writes the field
                    // name, caption, operator index and values later.
                    sb.AppendLine("<advitem item=\"" + adv.AdvName + "\"" +
                        " selectedindex=\"" + adv.GetSelectedIndex() + "\"" +
                        " name=\"\" caption=\"\" cmpindex=\"\" cmpenum=\"\" position=\"\"" +
                        " rangeinput=\"\" value1=\"\" value2=\"\" text1=\"\" text2=\"\" returnvalue1=\"\" returnvalue2=\"\">" +
                        "</advitem>");
                }

                sb.AppendLine("</items>");

                sb.AppendLine("</filter>");
                sb.AppendLine("</root>");

                // Replaces the contents of the current mXmlCondition object instead of creating a
                // new document.
                mXmlCondition.LoadXml(sb.ToString());
            }
        }

        private void adv_ComBoxIndexChange(object sender, EventArgs e)
        {
            // Changing a row's field or operator can change its width, so the advanced rows and
            // the strip below them are placed again.
            ResizeAdvCodition();
        }

        public void ResizeFilter()
        {
            panelHeader.Top = 0;
            panelHeader.Left = 0;
            this.SuspendLayout();
            // Cells flow left to right from x=5 and wrap to a new line when they pass the header
            // width. Example with an 800-wide header and 250-wide cells: lefts 5, 255 and 505; the
            // fourth cell would end at 1005, so it moves to x=5 one cell height plus 1 lower.
            int totalwidth = 5;
            int top = 5;
            foreach (HeadCell cell in headCells.Values)
            {
                // The cell's internal layout runs first, so its Width and Height are current
                // before they are used for placement.
                cell.LayOutHeadCell();
                cell.Left = totalwidth;
                cell.Top = top;
                totalwidth += cell.Width;
                if (totalwidth > panelHeader.Width && cell.Left != 0)
                {
                    totalwidth = 5;
                    top = top + cell.Height + 1;
                    cell.Left = totalwidth;
                    cell.Top = top;
                    totalwidth += cell.Width;
                }
                // The header height follows the lowest cell. The extra 10 pixels of padding are
                // added only when no advanced rows will be stacked below. With no cells, the
                // height is left unchanged.
                if (IsShowAdvCodition)
                {
                    panelHeader.Height = cell.Top + cell.Height;
                }
                else
                {
                    panelHeader.Height = cell.Top + cell.Height + 10;
                }
            }

            ResizeAdvCodition();

            this.ResumeLayout(false);
        }

        private void ResizeAdvCodition()
        {
            int advWidth = 0, advHeight = 0;
            int i = 0;
            // Advanced rows start at the header's left edge, directly below the head cells,
            // because the header height already ends at the last cell.
            advWidth = panelHeader.Left;
            advHeight = panelHeader.Height;
            if (IsShowAdvCodition)
            {
                foreach (AdvCondition adv in headCellAdvs.Values)
                {
                    if (!adv.Visible)
                    {
                        continue;
                    }
                    i++;
                    adv.Left = advWidth;
                    adv.Top = advHeight;
                    advWidth += adv.Width;
                    // The fourth visible row in a run always wraps, and the count restarts at 0 on
                    // that row. With four visible rows, three sit on the first line and the fourth
                    // starts the next. A row at x=0 never wraps on width alone.
                    if ((advWidth > panelHeader.Width && adv.Left != 0) || i == 4)
                    {
                        advWidth = 0;
                        advHeight = advHeight + adv.Height;
                        adv.Left = advWidth;
                        adv.Top = advHeight;
                        advWidth += adv.Width;
                        i = 0;
                    }
                    // The header is grown to cover the last placed row plus 10 pixels, so the
                    // solution strip below it does not overlap the rows.
                    panelHeader.Height = adv.Top + adv.Height + 10;


                }
            }
            panelSolution.Top = panelHeader.Height;
            panelSolution.Left = panelHeader.Left;
            panelSolution.Width = panelHeader.Width;
            // Buttons are placed from the right edge of the strip with 5-pixel gaps. Without batch
            // search, reset sits next to search; save always sits left of reset.
            btnSearch.Left = panelSolution.Right - btnSearch.Width - 5;
            btnBatchSearch.Left = btnSearch.Left - btnBatchSearch.Width - 5;
            if (!mShowBatchSearchButton)
            {
                btnClear.Left = btnSearch.Left - btnClear.Width - 5;
            }
            else
            {
                btnClear.Left = btnBatchSearch.Left - btnClear.Width - 5;
            }
            btnSaveSolution.Left = btnClear.Left - btnSaveSolution.Width - 5;
            // Setting Height raises Resize; EBFilterCtrl_Resize ignores it while it is still running.
            if (this.Height != panelSolution.Top + panelSolution.Height)
            {
                this.Height = panelSolution.Top + panelSolution.Height;
            }
        }

        private void EBFilterCtrl_Load(object sender, EventArgs e)
        {
            // The local folder path uses the server up to the first colon, so "host:8080" becomes
            // "host", followed by account and user folders under the startup path.
            string dirPath = HttpHelper.HttpHelper.Server;
            if (string.IsNullOrEmpty(dirPath))
            {
                return;
            }
            int colonIndex = dirPath.IndexOf(":");
            if (colonIndex >= 0)
            {
                dirPath = dirPath.Substring(0, colonIndex);
            }
            mDirPath = Application.StartupPath + "\\" + dirPath + "\\" + HttpHelper.HttpHelper.AccId + "\\" + HttpHelper.HttpHelper.username + "\\";
        }   

        private void AddCtrlsByXML()
        {
            System.Type MethodType = System.Reflection.MethodBase.GetCurrentMethod().DeclaringType;
            log4net.ILog _logger = log4net.LogManager.GetLogger(MethodType);
            try
            {
                _logger.Debug("EBFilterCtrl AddCtrlsByXML Begin");
                // An empty FilterId is only reported. Loading continues, and the XPath then
                // matches filters whose filterid is empty.
                if (FilterId == "")
                {
                    MessageBox.Show("过滤FilterId为空！");
                }

                XmlDocument xmlDoc = new XmlDocument();
                XmlReaderSettings settings = new XmlReaderSettings();
                settings.IgnoreComments = true;//忽略文档里面的注释
                // PubFuncFlt.strConfigFilePath lists which items each filter shows.
                // PubFuncFlt.strFltItemPath, read below, holds each item's definition.
                XmlReader reader = XmlReader.Create(PubFuncFlt.strConfigFilePath, settings);
                xmlDoc.Load(reader);
                reader.Close();
                _logger.Debug("EBFilterCtrl AddCtrlsByXML from path:" + PubFuncFlt.strConfigFilePath);

                XmlNodeList xmlCtrls = xmlDoc.DocumentElement.SelectNodes("/root/filter[@filterid=\"" + FilterId + "\"]/items/item");
                XmlDocument xmlRef = new XmlDocument();
                XmlReaderSettings refSettings = new XmlReaderSettings();
                refSettings.IgnoreComments = true;//忽略文档里面的注释
                XmlReader refReader = XmlReader.Create(PubFuncFlt.strFltItemPath, refSettings);
                xmlRef.Load(refReader);
                refReader.Close();


                foreach (XmlNode xmlCtrl in xmlCtrls)
                {
                    // An item without a name attribute throws here. The catch logs it, and the
                    // remaining items are not loaded.
                    string strItemName = xmlCtrl.Attributes.GetNamedItem("name").Value;
                    // The definition is found by name anywhere under an items element of the
                    // definitions file, and the first match wins.
                    XmlNode xmlCell = xmlRef.SelectSingleNode("//items/item[@name=\"" + strItemName + "\"]");
                    HeadCell tmpCell = new HeadCell();
                    PubFuncFlt.SetCellInfoByNode(tmpCell, xmlCell);
                    tmpCell.CellCaptionWidth = this.CellCaptionWidth;
                    tmpCell.CellMarginWidth = this.CellMarginWidth;
                    tmpCell.CellEditorWidth = this.CellEditorWidth;
                    // If two configured items share an EdtName, the first cell is kept and the
                    // later one is discarded.
                    if (!headCells.Keys.Contains(tmpCell.cellInfo.EdtName))
                    {
                        headCells.Add(tmpCell.cellInfo.EdtName, tmpCell);
                    }
                }
                _logger.Debug("EBFilterCtrl AddCtrlsByXML end");
            }
            catch (Exception ex)
            {
                _logger.Info(ex.Message + ex.StackTrace);
            }
        }

        private void GetAdvItems(XmlNodeList nodelist, out Dictionary<string, string> dicOne, out Dictionary<string, string> dicTwo)
        {
            // Both lists start with a blank entry so each combo offers an empty choice.
            // AddAdvCtrls treats a count of 1 as "no single-value items".
            dicOne = new Dictionary<string, string>();
            dicTwo = new Dictionary<string, string>();
            dicOne.Add("", "");
            dicTwo.Add("", "");
            string xcaption, xname;
            foreach (XmlNode xmlnode in nodelist)
            {
                xname = PubFuncFlt.GetAttrText(xmlnode, "name");
                xcaption = PubFuncFlt.GetAttrText(xmlnode, "caption");
                // The flag is accepted in either attribute spelling. Only the exact value "1"
                // routes an item to the single-value list.
                if (PubFuncFlt.GetAttrText(xmlnode, "isOnlyOne") == "1" ||
                    PubFuncFlt.GetAttrText(xmlnode, "isonlyone") == "1")
                {
                    // A repeated name keeps its first caption.
                    if (!dicOne.Keys.Contains(xname))
                    {
                        dicOne.Add(xname, xcaption);
                    }
                }
                else
                {
                    if (!dicTwo.Keys.Contains(xname))
                    {
                        dicTwo.Add(xname, xcaption);
                    }
                }
            }
        }

        private XmlNodeList GetAdvNodeList()
        {
            try
            {
                // Returns null instead of reading the file when no filter is set. AddAdvCtrls then
                // fails and reports it.
                if (FilterId == "")
                    return null;

                lock (ThreadLocker.locker)
                {
                    XmlDocument xmlDoc = new XmlDocument();
                    XmlReaderSettings settings = new XmlReaderSettings();
                    settings.IgnoreComments = true;//忽略文档里面的注释
                    XmlReader reader = XmlReader.Create(PubFuncFlt.strConfigFilePath, settings);
                    xmlDoc.Load(reader);
                    reader.Close();


                    // Only advitem nodes under this filter's items are returned. These define
                    // which fields the advanced rows can choose.
                    XmlNodeList xmlCtrls = xmlDoc.DocumentElement.SelectNodes("/root/filter[@filterid=\"" + FilterId + "\"]/items/advitem");
                    return xmlCtrls;
                }
            }
            catch (Exception ex)
            {
                // Any failure reaches the caller. AddAdvCtrls shows it in a message box.
                throw ex;
            }
        }

        private void LayOutControl()
        {

            panelHeader.Top = 0;
            panelHeader.Left = 0;
            // The header must span the full control width before cells are created, because
            // ResizeFilter wraps against panelHeader.Width.
            panelHeader.Width = this.Width;
            foreach (HeadCell cell in headCells.Values)
            {
                // Editors are generated, then laid out and brought to front, before the cell is
                // added to the header. Cells already in the header are not added again.
                cell.GenerateCellControl();
                cell.LayOutHeadCell();
                cell.BringToFront();
                if (!panelHeader.Controls.Contains(cell))
                    panelHeader.Controls.Add(cell);
            }
            //单据转换过滤器不需要高级条件模块
            if (this.FilterId != "RefundRefTrade")
            {
                // Only filter "RefundRefTrade" skips the advanced rows. With none created, the
                // condition builders and the XML skeleton contain no advitem.
                AddAdvCtrls();
            }
            // Must run after the cells and rows exist, because the skeleton or cached document is
            // matched against them.
            InitCondition();
            // Raises Resize with a null argument. That runs EBFilterCtrl_Resize and therefore
            // ResizeFilter with the new layout.
            this.OnResize(null);
        }

        private void btnSearch_Click(object sender, EventArgs e)
        {
            // Clearing both batch fields makes GetSqlWhere and GetParaDic fall back to the editor
            // values for this search.
            mBatchSearchCondition = "";
            mDicBatchConditions = null;
            if (SearchClick != null)
            {
                SearchClick.Invoke(sender, e);
            }
        }

        private string GetAllCondition()
        {
            string condition = "";
            // A non-empty batch condition bypasses the editors completely and returns the stored
            // text.
            if (!string.IsNullOrEmpty(this.mBatchSearchCondition))
            {
                condition = this.mBatchSearchCondition;
                if (string.IsNullOrEmpty(condition))
                {
                    condition = " 1=1";
                }
                return condition;
            }
            StringBuilder sbCondition = new StringBuilder();

            // " 1=1 " is the base, so the result is never empty even when no cell adds a clause.
            sbCondition.Append(" 1=1 ");
            ParaCoditionDic = null;
            ParaCoditionDic = new Dictionary<string, string>();
            foreach (HeadCell cell in headCells.Values)
            {
                // Parameter cells go into ParaCoditionDic instead of the where text. Head cells
                // always compare with Equal.
                if (cell.cellInfo.bPara)
                {
                    PubFuncFlt.AddParaToDic(cell, ref ParaCoditionDic, CmpEnum.Equal);
                }
                else
                {
                    PubFuncFlt.GetCellWhere(sbCondition, cell, CmpEnum.Equal);
                }
            }
            // The last input is saved here, between the head-cell and advanced-row passes, so the
            // cache matches the values this call reads.
            if (this.IsNeedSaveLastInput)
            {
                SaveLastInput();
            }
            if (IsShowAdvCodition)
            {
                foreach (AdvCondition adv in headCellAdvs.Values)
                {
                    // Rows without a chosen field have no Cell and are skipped. Parameter rows use
                    // the row's own CompareOperator, not Equal.
                    if (adv.Cell == null)
                    {
                        continue;
                    }
                    if (adv.Cell.cellInfo.bPara)
                    {
                        PubFuncFlt.AddParaToDic(adv.Cell, ref ParaCoditionDic, adv.CompareOperator);
                    }
                    else
                    {
                        sbCondition.Append(adv.GetAdvCondition());
                    }
                }
            }
           
            condition = sbCondition.ToString();
            return condition;
        }

 

        public Dictionary<string, object> GetBatchConditions()
        {
            // Null until a batch dialog closes with OK. It is reset to null by a normal search.
            return mDicBatchConditions;
        }

        //根据字段名 获取相应的值
        public string GetConditions(string fielname, bool isDisplatVal)
        {
            // Returns the value of the first cell whose FieldName matches, read from that cell's
            // first editor only, either as shown or as stored. Returns an empty string when no
            // cell matches.
            string returnvalue = string.Empty;
            foreach (HeadCell cell in headCells.Values)
            {
                if (cell.cellInfo.FieldName == fielname)
                {
                    if (isDisplatVal)
                    {
                        returnvalue = PubFuncFlt.GetCtrlDisplayValByType(cell.Ctrl1, cell.cellInfo.RefType);
                    }
                    else
                    {
                        returnvalue = PubFuncFlt.GetCtrlValByType(cell.Ctrl1, cell.cellInfo.RefType);
                    }

                    break;
                }
            }
            return returnvalue;
        }

        public List<Dictionary<string, object>> GetConditions()
        {
            List<Dictionary<string, object>> list = new List<Dictionary<string, object>>();
            // Clearing this makes GetParaDic return null until GetSqlWhere runs again. Batch state
            // is not consulted here.
            ParaCoditionDic = null;
            foreach (HeadCell cell in headCells.Values)
            {
                // A null result means the helper produced no condition for that cell, so nothing
                // is added to the list.
                Dictionary<string, object> cellCondition = PubFuncFlt.GetCellConditionDic(cell, CmpEnum.Equal);
                if (cellCondition == null)
                {

                    continue;
                }
                list.Add(cellCondition);
            }
            if (this.IsNeedSaveLastInput)
            {
                SaveLastInput();
            }

            if (IsShowAdvCodition)
            {
                foreach (AdvCondition adv in headCellAdvs.Values)
                {
                    if (adv.Cell == null)
                    {
                        continue;
                    }
                    // Advanced rows add their dictionaries after all head-cell dictionaries, in
                    // the order the rows were stored.
                    Dictionary<string, object> advCondition = adv.GetAdvConditionDic(adv);
                    if (advCondition == null)
                    {
                        continue;
                    }
                    list.Add(advCondition);
                }
            }

            return list;
        }

        public void SaveLastInput()
        {
            // The cached entry is the same object as mXmlCondition, not a copy. Later
            // ConditionToXml calls and file loads change the cached entry too, and so does another
            // control that picked it up from the cache.
            if (IsNeedSaveLastInput)
            {
                if (PubFuncFlt.m_DicCondition == null)
                {
                    PubFuncFlt.m_DicCondition = new Dictionary<string, XmlDocument>();
                }
                ConditionToXml();
                PubFuncFlt.m_DicCondition[FilterId] = mXmlCondition;
            }
        }

        //布局中再次引发的 Resize 不再重排（父容器把高度改回时不致无限递归）
        private bool mResizing;

        private void EBFilterCtrl_Resize(object sender, EventArgs e)
        {
            // Setting Height inside ResizeAdvCodition raises Resize again. This flag makes that
            // nested call return without laying out again.
            if (mResizing)
            {
                return;
            }
            mResizing = true;
            try
            {
                panelHeader.Width = this.Width;
                ResizeFilter();
            }
            finally
            {
                // Reset in finally, so an exception during layout does not leave later resizes
                // blocked.
                mResizing = false;
            }
        }

        //xml 读取方案文件路径 
        //控件内容保存到xml中; 控件设置从xml中读取;
        //将方案存入到相应的文件中；
        private void LoadSolution()
        {
            System.Type MethodType = System.Reflection.MethodBase.GetCurrentMethod().DeclaringType;
            log4net.ILog _logger = log4net.LogManager.GetLogger(MethodType);
            _logger.Debug("EBFilterCtrl LoadSolution Begin");
            // Solutions are shared by every filter in this folder and are told apart by the
            // "FilterId__" prefix of the file name.
            string strSolutionPath = System.Windows.Forms.Application.StartupPath + "\\Solutions\\";
            _logger.Debug("EBFilterCtrl LoadSolution get solutionpath=" + strSolutionPath);
            if (!DirFile.IsExistDirectory(strSolutionPath))
            {
                return;
            }
            // Example: with FilterId "TradeList", the file "TradeList__Mine.xml" becomes solution
            // "Mine". Files for other filters fail the prefix test and are skipped. The extension
            // is not checked.
            List<string> files = DirFile.GetFileList(strSolutionPath);
            string filenamenoextension, strfilePath;
            int solindex;
            string solutionname;
            for (int i = 0; i < files.Count; i++)
            {
                strfilePath = files[i];
                filenamenoextension = DirFile.GetFileNameNoExtension(strfilePath);

                if (!filenamenoextension.StartsWith(FilterId + "__"))
                {
                    continue;
                }
                solindex = (FilterId + "__").Length;
                solutionname = filenamenoextension.Substring(solindex);

                AddLabelSolutionCtrl(solutionname, strfilePath);
            }
            _logger.Debug("EBFilterCtrl LoadSolution end");
        }

        private void btnSaveSolution_Click(object sender, EventArgs e)
        {
            System.Type MethodType = System.Reflection.MethodBase.GetCurrentMethod().DeclaringType;
            log4net.ILog _logger = log4net.LogManager.GetLogger(MethodType);
            _logger.Debug("EBFilterCtrl btnSaveSolution_Click Begin");
            string strSolutionPath = System.Windows.Forms.Application.StartupPath + "\\Solutions\\";
            _logger.Debug("EBFilterCtrl btnSaveSolution_Click get solutionpath=" + strSolutionPath);
            FrmSaveSolution frmSaveSolution = new FrmSaveSolution();

            if (frmSaveSolution.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                string strFilePath = strSolutionPath + FilterId + "__" + frmSaveSolution.SolutionName
                + ".xml";
                _logger.Debug("EBFilterCtrl btnSaveSolution_Click get strFilePath=" + strFilePath);

                string solutionname = frmSaveSolution.SolutionName;

                // Saving under an existing name asks first; "No" abandons the save. "Yes" removes
                // the old label before the new one is added.
                if (mDicSolution.ContainsKey(solutionname))
                {
                    if (MessageBox.Show("方案已存在,是否替换?", "查询方案", MessageBoxButtons.YesNo) == System.Windows.Forms.DialogResult.No)
                    {
                        return;
                    }
                    DelSolution(solutionname);
                }
                _logger.Debug("EBFilterCtrl btnSaveSolution_Click begin SaveFile strFilePath=" + strFilePath);
                // Errors inside SaveFile are shown in a message box only. The label below is still
                // added whether or not the file was written.
                SaveFile(strFilePath);
                _logger.Debug("EBFilterCtrl btnSaveSolution_Click end SaveFile strFilePath=" + strFilePath);

                AddLabelSolutionCtrl(solutionname, strFilePath);
                _logger.Debug("EBFilterCtrl btnSaveSolution_Click end");
            }
        }

        private void AddLabelSolutionCtrl(string name, string filepath)
        {
            LblSolution ls = new LblSolution(name, FilterId, filepath);
            ls.SolutionClick += new LinkLabelLinkClickedEventHandler(Ls_SolutionClick);
            ls.SolutionDelete += new LinkLabelLinkClickedEventHandler(Ls_SolutionDelete);
            // The Name is set to the solution name so DelSolution(string) can find the label by
            // key.
            ls.Name = name;

            // The indexer overwrites any entry with the same name instead of throwing.
            mDicSolution[name] = ls;

            ls.Top = btnSaveSolution.Top;
            flpSolutionSet.Controls.Add(ls);
            // The buttons are brought in front of the new label.
            btnSaveSolution.BringToFront();
            btnSearch.BringToFront();
            btnBatchSearch.BringToFront();
        }

        private void Ls_SolutionDelete(object sender, LinkLabelLinkClickedEventArgs e)
        {
            LblSolution tmpls = sender as LblSolution;
            if (tmpls != null)
            {
                // Deletes without asking. The label, the dictionary entry and the file are all
                // removed.
                DelSolution(tmpls);
            }
        }

        private void DelSolution(LblSolution tmpls)
        {
            if (flpSolutionSet.Controls.Contains(tmpls))
                flpSolutionSet.Controls.Remove(tmpls);
            if (mDicSolution.ContainsKey(tmpls.SolutionName)) mDicSolution.Remove(tmpls.SolutionName);
            DirFile.DeleteFile(tmpls.FilePath);
        }

        private void DelSolution(string solutionName)
        {
            // The label is found by its control Name, which AddLabelSolutionCtrl set to the
            // solution name.
            if (flpSolutionSet.Controls.ContainsKey(solutionName))
            {
                flpSolutionSet.Controls.RemoveByKey(solutionName);
            }
            if (mDicSolution.ContainsKey(solutionName))
                mDicSolution.Remove(solutionName);
            // After the removal above, the file of every LblSolution still found under this name
            // in flpSolutionSet is deleted.
            Control[] tmpcrls = flpSolutionSet.Controls.Find(solutionName, true);
            foreach (Control ctrl in tmpcrls)
            {
                LblSolution tmpls = ctrl as LblSolution;
                if (tmpls != null)
                {
                    DirFile.DeleteFile(tmpls.FilePath);
                }
            }
        }

        private void Ls_SolutionClick(object sender, LinkLabelLinkClickedEventArgs e)
        {
            LblSolution tmpls = sender as LblSolution;
            if (tmpls != null)
            {
                // The file is applied to the editors before SolutionClick is raised, so a handler
                // that queries sees the solution's values.
                SetConditionFromFile(tmpls.FilePath);
                if (SolutionClick != null)
                {
                    SolutionClick.Invoke(tmpls, e);
                }
            }
        }
        /// <summary>
        /// 设置查询筛选条件并执行查询
        /// </summary>
        /// <param name="solutionName">快捷方案名称</param>
        /// <param name="time">查询的月数</param>
        public void GetSolutionAndSearch(string solutionName, string time)
        {
            // Quick solutions are read from ConfigFiles\<name>.xml, not from the Solutions folder.
            // The file is rewritten on disk on every call.
            string strPath = Application.StartupPath + "\\ConfigFiles\\";
            string strFilePath = strPath + solutionName + ".xml";
            if (string.IsNullOrEmpty(time))
            {
                // An empty time means a three-month window.
                time = "3";
            }

            updateNodeValue(strFilePath, time);
            SetConditionFromFile(strFilePath);

            if (RefresfDataHanleEvent != null)
            {
                RefresfDataHanleEvent(null);
            }
        }

        /// <summary>
        /// 更新快捷方案xml节点中的查询时间值
        /// </summary>
        /// <param name="path">快捷方案节点，即文件名称</param>
        /// <param name="time">查询的月数</param>
        private void updateNodeValue(string path, string time)
        {
            string start = string.Empty;
            string end = string.Empty;
            // Months become days at 30 per month: "3" gives 90 days and "0.5" gives 15.
            // Non-numeric text throws FormatException, and Convert.ToInt16 throws
            // OverflowException above 32767 days.
            double months = Convert.ToDouble(time);            //转化为传进来的实际月数
            double days = months * 30;                          //转化为实际天数，一个月按30天算
            int dayNumber = Convert.ToInt16(days);
            DateTime currentDay = DateTime.Now;
            // The window runs from the start of the day that many days back, at 00:00:00, to the
            // end of today, at 23:59:59.
            end = currentDay.ToString("yyyy-MM-dd");
            end += " 23:59:59";
            currentDay = currentDay.AddDays(-dayNumber);
            start = currentDay.ToString("yyyy-MM-dd");
            start += " 00:00:00";

            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.Load(path);
            XmlNodeList items = xmlDoc.SelectSingleNode("root").ChildNodes;
            if (items == null || items.Count == 0)
                return;

            XmlNodeList xmlNodeItems;
            // Follows the saved layout: root's first child is the filter, its first child is
            // items, and the children of items are the item and advitem nodes.
            XmlElement xeRoot = (XmlElement)items.Item(0);
            XmlElement xeFillter = (XmlElement)xeRoot.FirstChild;
            xmlNodeItems = xeFillter.ChildNodes;

            for (int i = 0; i < xmlNodeItems.Count; i++)
            {
                XmlElement xeSub = (XmlElement)xmlNodeItems.Item(i);

                // Only these three date items get the new range, written to the value, text and
                // return-value attributes so all three readings agree.
                if (xeSub.GetAttribute("name") == "created")
                {
                    xeSub.SetAttribute("value1", start);
                    xeSub.SetAttribute("text1", start);
                    xeSub.SetAttribute("returnvalue1", start);

                    xeSub.SetAttribute("value2", end);
                    xeSub.SetAttribute("text2", end);
                    xeSub.SetAttribute("returnvalue2", end);
                }
                if (xeSub.GetAttribute("name") == "created_refund")
                {
                    xeSub.SetAttribute("value1", start);
                    xeSub.SetAttribute("text1", start);
                    xeSub.SetAttribute("returnvalue1", start);

                    xeSub.SetAttribute("value2", end);
                    xeSub.SetAttribute("text2", end);
                    xeSub.SetAttribute("returnvalue2", end);
                }

                if (xeSub.GetAttribute("name") == "created_apply")
                {
                    xeSub.SetAttribute("value1", start);
                    xeSub.SetAttribute("text1", start);
                    xeSub.SetAttribute("returnvalue1", start);

                    xeSub.SetAttribute("value2", end);
                    xeSub.SetAttribute("text2", end);
                    xeSub.SetAttribute("returnvalue2", end);
                }
            }

            // The updated range is saved back to the same file before SetConditionFromFile reads
            // it.
            xmlDoc.Save(path);
        }

        /// <summary>
        /// 设置查询筛选条件并执行查询
        /// </summary>
        /// <param name="_enumCardType">查询类型转换</param>
        /// <param name="solutionName">快捷方案名称</param>
        /// <param name="reserveDic">更新之后的快捷方案节点值，或者是条件值</param>
        public void GetSolutionAndSearchForRef(enumCardType _enumCardType, string solutionName, Dictionary<string, object> reserveDic)
        {
            string strPath = Application.StartupPath + "\\ConfigFiles\\";
            string strFilePath = strPath + solutionName + ".xml";


            // Only the "tid" item is updated. The file is then applied and listeners are told to
            // refresh.
            updateNodeValue(strFilePath, reserveDic);
            SetConditionFromFile(strFilePath);

            if (RefresfDataHanleEvent != null)
            {
                RefresfDataHanleEvent(null);
            }
        }

        /// <summary>
        /// 更新快捷方案xml节点中的查询时间值
        /// </summary>
        /// <param name="path">快捷方案节点，即文件名称</param>
        /// <param name="reserveDic">包含需写进快捷方案节点的值，现阶段只需关注TID的值，根据索引值来区分不同字段</param>
        private void updateNodeValue(string path, Dictionary<string, object> reserveDic)
        {
            string start = string.Empty;
            // With a null dictionary or no "tid" key, the tid item is cleared to empty text.
            if (reserveDic != null
                && reserveDic.ContainsKey("tid"))
            {
                start = reserveDic["tid"].ToString();
            }                                                 

            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.Load(path);
            XmlNodeList items = xmlDoc.SelectSingleNode("root").ChildNodes;
            if (items == null || items.Count == 0)
                return;

            XmlNodeList xmlNodeItems;
            XmlElement xeRoot = (XmlElement)items.Item(0);
            XmlElement xeFillter = (XmlElement)xeRoot.FirstChild;
            xmlNodeItems = xeFillter.ChildNodes;

            for (int i = 0; i < xmlNodeItems.Count; i++)
            {
                XmlElement xeSub = (XmlElement)xmlNodeItems.Item(i);

                if (xeSub.GetAttribute("name") == "tid")
                {
                    xeSub.SetAttribute("value1", start);
                    xeSub.SetAttribute("text1", start);
                    xeSub.SetAttribute("returnvalue1", start);

                    // tid is a single value, so the second value, text and return value are
                    // cleared.
                    xeSub.SetAttribute("value2", string.Empty);
                    xeSub.SetAttribute("text2", string.Empty);
                    xeSub.SetAttribute("returnvalue2", string.Empty);
                }
            }

            xmlDoc.Save(path);
        }

        private void SaveFile(string fileName)
        {
            try
            {
                // Any existing file is deleted first, then current editor values are written into
                // mXmlCondition, and the Solutions folder is created if needed before saving.
                DirFile.DeleteFile(fileName);

                ConditionToXml();
                PubFuncFlt.FolderCreate(System.Windows.Forms.Application.StartupPath + "\\Solutions\\");
                mXmlCondition.Save(fileName);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void SetConditionFromCache(string filterId)
        {
            // The cached document object itself becomes mXmlCondition, so this control and the
            // cache keep sharing one instance.
            mXmlCondition = PubFuncFlt.m_DicCondition[filterId];
            SetConditionByXml(mXmlCondition);
        }

        private void SetConditionFromFile(string filePath)
        {
            // A missing file leaves the editors and mXmlCondition unchanged.
            if (!System.IO.File.Exists(filePath))
                return;

            // Load replaces the contents of the current object. If that object is the one stored
            // in PubFuncFlt.m_DicCondition, the cache entry changes with it.
            mXmlCondition.Load(filePath);
            SetConditionByXml(mXmlCondition);
        }

        private void SetConditionByXml(XmlDocument xmlDoc)
        {
            string value1, value2, text1, text2, returnvalue1, returnvalue2;
            value1 = value2 = text1 = text2 = returnvalue1 = returnvalue2 = "";

            XmlNode xmlItem;
            foreach (HeadCell cell in headCells.Values)
            {
                // Values are reset for each cell, so a cell without a node in the document is
                // cleared instead of keeping the previous cell's values.
                value1 = value2 = text1 = text2 = returnvalue1 = returnvalue2 = "";
                xmlItem = xmlDoc.SelectSingleNode("/root/filter/items/item[@name=\"" + cell.cellInfo.EdtName + "\"]");
                if (xmlItem != null)
                {
                    value1 = PubFuncFlt.GetAttrText(xmlItem, "value1");
                    value2 = PubFuncFlt.GetAttrText(xmlItem, "value2");
                    text1 = PubFuncFlt.GetAttrText(xmlItem, "text1");
                    text2 = PubFuncFlt.GetAttrText(xmlItem, "text2");
                    returnvalue1 = PubFuncFlt.GetAttrText(xmlItem, "returnvalue1");
                    returnvalue2 = PubFuncFlt.GetAttrText(xmlItem, "returnvalue2");
                }

                PubFuncFlt.SetValueAndText(cell, value1, value2, text1, text2, returnvalue1, returnvalue2);
            }
            foreach (AdvCondition adv in headCellAdvs.Values)
            {
                value1 = value2 = text1 = text2 = returnvalue1 = returnvalue2 = "";
                // Advanced rows are read from mXmlCondition, which is the document both callers
                // pass in.
                xmlItem = mXmlCondition.SelectSingleNode("/root/filter/items/advitem[@item=\"" + adv.AdvName + "\"]");
                if (xmlItem != null)
                {
                    value1 = PubFuncFlt.GetAttrText(xmlItem, "value1");
                    value2 = PubFuncFlt.GetAttrText(xmlItem, "value2");
                    text1 = PubFuncFlt.GetAttrText(xmlItem, "text1");
                    text2 = PubFuncFlt.GetAttrText(xmlItem, "text2");
                    returnvalue1 = PubFuncFlt.GetAttrText(xmlItem, "returnvalue1");
                    returnvalue2 = PubFuncFlt.GetAttrText(xmlItem, "returnvalue2");

                    string selectedindex = PubFuncFlt.GetAttrText(xmlItem, "selectedindex");

                    string name = PubFuncFlt.GetAttrText(xmlItem, "name");

                    string cmpindex = PubFuncFlt.GetAttrText(xmlItem, "cmpindex");

                    // Field and operator indexes are restored before the values are written into
                    // the row's cell. An empty index means 0, and a non-numeric index throws.
                    adv.SetSelectedIndex(string.IsNullOrEmpty(selectedindex) ? 0 : int.Parse(selectedindex));
                    adv.SetCmpIndex(string.IsNullOrEmpty(cmpindex) ? 0 : int.Parse(cmpindex));

                }
                else
                {
                    adv.SetSelectedIndex(0);
                    adv.SetCmpIndex(0);
                }
                // Hidden rows get their indexes but no values.
                if (adv.Visible)
                    PubFuncFlt.SetValueAndText(adv.Cell, value1, value2, text1, text2, returnvalue1, returnvalue2);
            }
        }

        private void ConditionToXml()
        {
            string value1, value2, text1, text2, returnvalue1, returnvalue2;
            value1 = value2 = text1 = text2 = returnvalue1 = returnvalue2 = "";
            XmlNode xmlItem;
            foreach (HeadCell cell in headCells.Values)
            {
                PubFuncFlt.GetValueAndText(cell, out value1, out value2, out text1, out text2, out returnvalue1, out returnvalue2);

                // Only item nodes under the current FilterId are updated. A cell without a node is
                // skipped, and nothing is created for it.
                xmlItem = mXmlCondition.SelectSingleNode("/root/filter[@filterid=\"" + FilterId + "\"]/items/item[@name=\"" + cell.cellInfo.EdtName + "\"]");
                if (xmlItem != null)
                {
                    // The indexer returns null for a missing attribute, so these writes depend on
                    // the full attribute set that InitCondition's skeleton provides.
                    xmlItem.Attributes["value1"].Value = value1;
                    xmlItem.Attributes["value2"].Value = value2;
                    xmlItem.Attributes["text1"].Value = text1;
                    xmlItem.Attributes["text2"].Value = text2;
                    xmlItem.Attributes["returnvalue1"].Value = returnvalue1;
                    xmlItem.Attributes["returnvalue2"].Value = returnvalue2;
                }
            }
            foreach (AdvCondition adv in headCellAdvs.Values)
            {
                // A row with no chosen field keeps whatever its advitem node held before.
                if (adv.Cell == null)
                {
                    continue;
                }
                PubFuncFlt.GetValueAndText(adv.Cell, out value1, out value2, out text1, out text2, out returnvalue1, out returnvalue2);

                xmlItem = mXmlCondition.SelectSingleNode("/root/filter[@filterid=\"" + FilterId + "\"]/items/advitem[@item=\"" + adv.AdvName + "\"]");
                if (xmlItem != null)
                {
                    xmlItem.Attributes["selectedindex"].Value = adv.GetSelectedIndex().ToString();

                    xmlItem.Attributes["name"].Value = adv.Cell.cellInfo.EdtName;
                    xmlItem.Attributes["caption"].Value = adv.Cell.cellInfo.Caption;
                    xmlItem.Attributes["cmpindex"].Value = adv.GetCmpIndex().ToString();

                    xmlItem.Attributes["rangeinput"].Value = adv.Cell.cellInfo.RangeInput;

                    xmlItem.Attributes["value1"].Value = value1;
                    xmlItem.Attributes["value2"].Value = value2;
                    xmlItem.Attributes["text1"].Value = text1;
                    xmlItem.Attributes["text2"].Value = text2;
                    xmlItem.Attributes["returnvalue1"].Value = returnvalue1;
                    xmlItem.Attributes["returnvalue2"].Value = returnvalue2;
                }
            }
        }

        public void ClearCondition()
        {
            foreach (HeadCell cell in headCells.Values)
            {
                if (cell.RefType == CellRefType.CheckBox)
                {
                    // Checkbox cells go back to their configured neutral state, Indeterminate only
                    // when DefaultValue says so, instead of being blanked.
                    CheckEdit chk = cell.Ctrl1 as CheckEdit;
                    if (cell.cellInfo.DefaultValue == "Indeterminate")
                    {
                        chk.CheckState = CheckState.Indeterminate;
                    }
                    else
                    {
                        chk.CheckState = CheckState.Unchecked;
                    }
                }
                else
                {
                    // Other cells get empty values and texts. Neither mXmlCondition nor the cache
                    // changes until the next save.
                    PubFuncFlt.SetValueAndText(cell, "", "", "", "", "", "");
                }
            }
            foreach (AdvCondition adv in headCellAdvs.Values)
            {
                adv.Reset();
            }
        }

        private void btnClear_Click(object sender, EventArgs e)
        {
            ClearCondition();
        }

        //用户批量查询
        private void btnBatchSearch_Click(object sender, EventArgs e)
        {
            //退款单取得退款单查询，售后单查询 
            if ((this.batchSearchType != null
                && (this.batchSearchType == "refund"
                || this.batchSearchType == "refundjd"
                || this.batchSearchType == "refundsourcejd"))
                || this.batchSearchType == "refundsource")
            {
                // The four refund-related types open the dialog with the type. Any other value,
                // including null, opens the default dialog.
                FrmBatchSearch frmbatchsearch = new FrmBatchSearch(this.batchSearchType);
                if (frmbatchsearch.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    // Only the dictionary is stored; mBatchSearchCondition is left as it is.
                    // Cancel keeps the previous batch dictionary and raises nothing.
                    this.mDicBatchConditions = frmbatchsearch.GetConditions();
                    frmbatchsearch.Close();
                    if (BatchSearchClick != null)
                        BatchSearchClick(sender, e);
                }
            }
            else
            {
                FrmBatchSearch frmbatchsearch = new FrmBatchSearch();
                if (frmbatchsearch.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    this.mDicBatchConditions = frmbatchsearch.GetConditions();
                    frmbatchsearch.Close();
                    if (BatchSearchClick != null)
                        BatchSearchClick(sender, e);
                }
            }
        }

        /// <summary>
        /// 根据DicValue中的值刷新ListFilter
        /// </summary>
        public void RenewInit(Dictionary<string, string> dicValue)
        {
            string value1, value2, text1, text2, returnvalue1, returnvalue2;
            value1 = value2 = text1 = text2 = returnvalue1 = returnvalue2 = "";

            foreach (HeadCell cell in headCells.Values)
            {
                // Keys are matched against cellInfo.EdtName. Cells of types other than the three
                // handled below are ignored.
                if (dicValue.ContainsKey(cell.cellInfo.EdtName))
                {
                    if (cell.RefType == CellRefType.DateTime)
                    {
                        // The value is a date keyword or day offset, turned into a range from that
                        // day at 00:00:00 to today at 23:59:59. "weekbefore" gives a range
                        // starting six days ago. An empty value makes DateDescToVal return null,
                        // and .Value then throws InvalidOperationException.
                        value1 = this.DateDescToVal(dicValue[cell.cellInfo.EdtName]).Value.ToString("yyyy-MM-dd") + " 00:00:00";
                        value2 = System.DateTime.Now.ToString("yyyy-MM-dd") + " 23:59:59";
                        text1 = value1;
                        text2 = value2;
                        returnvalue1 = value1;
                        returnvalue2 = value2;
                        PubFuncFlt.SetValueAndText(cell, value1, value2, text1, text2, returnvalue1, returnvalue2);
                    }
                    if (cell.RefType == CellRefType.CheckBox)
                    {
                        // Checkbox and CheckCombo cells take the text as their first value and
                        // leave the second blank.
                        value1 = dicValue[cell.cellInfo.EdtName];
                        value2 = "";
                        text1 = value1;
                        text2 = value2;
                        returnvalue1 = value1;
                        returnvalue2 = value2;
                        PubFuncFlt.SetValueAndText(cell, value1, value2, text1, text2, returnvalue1, returnvalue2);
                    }
                    if (cell.RefType == CellRefType.CheckCombo)
                    {
                        value1 = dicValue[cell.cellInfo.EdtName];
                        value2 = "";
                        text1 = value1;
                        text2 = value2;
                        returnvalue1 = value1;
                        returnvalue2 = value2;
                        PubFuncFlt.SetValueAndText(cell, value1, value2, text1, text2, returnvalue1, returnvalue2);
                    }
                }
            }
        }

        /// <summary>
        /// 字符串转日期
        /// </summary>
        /// <param name="strVal"></param>
        /// <returns></returns>
        private Nullable<DateTime> DateDescToVal(string strVal)
        {
            if (string.IsNullOrEmpty(strVal))
                return default(Nullable<DateTime>);
            DateTime _Now = System.DateTime.Now;
            // Keywords are matched case-insensitively and keep the current time of day. RenewInit
            // uses only the date part.
            switch (strVal.ToLower())
            {
                case "beforeyestoday":
                    return _Now.AddDays(-2);
                case "yestoday":
                    return _Now.AddDays(-1);
                case "today":
                    return _Now;
                case "tomorrow":
                    return _Now.AddDays(1);
                case "aftertomorrow":
                    return _Now.AddDays(2);
                case "twoweeksbefore":
                    return _Now.AddDays(-14);
                case "weekbefore":
                    // This keyword steps back six days, not seven.
                    return _Now.AddDays(-6);
                case "weekafter":
                    return _Now.AddDays(7);
                case "towweeksafter":
                    return _Now.AddDays(14);
                case "10daysbefore":
                    return _Now.AddDays(-10);
                case "10daysafter":
                    return _Now.AddDays(10);
                case "firstdayofmonth":
                    return new DateTime(_Now.Year, _Now.Month, 1);
                case "lastdayofmonth":
                    // Moves to the last day of the current month. Example: on day 10 of a 30-day
                    // month, 30 - 10 = 20 days are added, giving day 30.
                    return _Now.AddDays(DateTime.DaysInMonth(_Now.Year, _Now.Month) - _Now.Day);
                case "":
                    return default(Nullable<DateTime>);
                default:
                    int iVal;
                    // Any other text is read as a signed day offset: "-30" means 30 days ago.
                    // Unparsable text gives 0, which means today.
                    int.TryParse(strVal, out iVal);
                    return _Now.AddDays(iVal);
            }
        }

        private void btnClear1_Click(object sender, EventArgs e)
        {
            this.ClearCondition();
        }
    }
}
