using System;
using System.Collections.Generic;
using SelsaRo.U8.OrderCenter.HttpHelper;
using DevExpress.XtraEditors;
using SelsaRo.U8.OrderCenter.CommonCls;
using System.Windows.Forms;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraEditors.Repository;
using WaitForm_SetDescription;
using SelsaRo.U8.OrderCenter.ReturnJsonResult;
using System.Speech;
using System.Drawing;
using System.Net.NetworkInformation;
using System.Speech.Synthesis;
using DevExpress.XtraPrinting;
using SelsaRo.U8.OrderCenter.VoucherControl;
using SelsaRo.U8.OrderCenter.EBFilter;
using DevExpress.XtraBars;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraNavBar;
using Newtonsoft.Json;
using SelsaRo.U8.OrderCenter.PopDevRefCtrl;
using log4net;
using System.Management;
using WebSocketSharp;
using DevExpress.Utils;
using DevExpress.XtraGrid.Views.Layout;
using SelsaRo.U8.OrderCenter.OmsDevRef;
using Microsoft.Win32;
using Newtonsoft.Json.Linq;
using DevExpress.XtraGrid;

namespace SelsaRo.U8.OrderCenter.Portal.YD
{
    public partial class FrmYD : DevExpress.XtraEditors.XtraForm
    {
        #region 组件设计器生成的代码
        /// <summary> 
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FrmYD));
            this.cdVch_base = new DevExpress.XtraGrid.Views.Layout.LayoutView();
            this.autoid = new DevExpress.XtraGrid.Columns.LayoutViewColumn();
            this.layoutViewField_colautoid1 = new DevExpress.XtraGrid.Views.Layout.LayoutViewField();
            this.cEBPlatform = new DevExpress.XtraGrid.Columns.LayoutViewColumn();
            this.layoutViewField_colcEBPlatform1 = new DevExpress.XtraGrid.Views.Layout.LayoutViewField();
            this.cShopName = new DevExpress.XtraGrid.Columns.LayoutViewColumn();
            this.layoutViewField_colcShopName1 = new DevExpress.XtraGrid.Views.Layout.LayoutViewField();
            this.tid = new DevExpress.XtraGrid.Columns.LayoutViewColumn();
            this.layoutViewField_coltid1 = new DevExpress.XtraGrid.Views.Layout.LayoutViewField();
            this.cTradeCode = new DevExpress.XtraGrid.Columns.LayoutViewColumn();
            this.layoutViewField_colcTradeCode1 = new DevExpress.XtraGrid.Views.Layout.LayoutViewField();
            this.buyer_nick = new DevExpress.XtraGrid.Columns.LayoutViewColumn();
            this.layoutViewField_colbuyer_nick1 = new DevExpress.XtraGrid.Views.Layout.LayoutViewField();
            this.created = new DevExpress.XtraGrid.Columns.LayoutViewColumn();
            this.layoutViewField_colcreated1 = new DevExpress.XtraGrid.Views.Layout.LayoutViewField();
            this.pay_time = new DevExpress.XtraGrid.Columns.LayoutViewColumn();
            this.layoutViewField_colpay_time1 = new DevExpress.XtraGrid.Views.Layout.LayoutViewField();
            this.sysStatus = new DevExpress.XtraGrid.Columns.LayoutViewColumn();
            this.layoutViewField_colsysStatus1 = new DevExpress.XtraGrid.Views.Layout.LayoutViewField();
            this.status = new DevExpress.XtraGrid.Columns.LayoutViewColumn();
            this.layoutViewField_colstatus1 = new DevExpress.XtraGrid.Views.Layout.LayoutViewField();
            this.buyer_message = new DevExpress.XtraGrid.Columns.LayoutViewColumn();
            this.layoutViewField_colbuyer_message1 = new DevExpress.XtraGrid.Views.Layout.LayoutViewField();
            this.seller_memo = new DevExpress.XtraGrid.Columns.LayoutViewColumn();
            this.layoutViewField_colseller_memo1 = new DevExpress.XtraGrid.Views.Layout.LayoutViewField();
            this.trade_memo = new DevExpress.XtraGrid.Columns.LayoutViewColumn();
            this.layoutViewField_coltrade_memo1 = new DevExpress.XtraGrid.Views.Layout.LayoutViewField();
            this.type = new DevExpress.XtraGrid.Columns.LayoutViewColumn();
            this.layoutViewField_coltype1 = new DevExpress.XtraGrid.Views.Layout.LayoutViewField();
            this.cShipMode = new DevExpress.XtraGrid.Columns.LayoutViewColumn();
            this.layoutViewField_colcShipMode1 = new DevExpress.XtraGrid.Views.Layout.LayoutViewField();
            this.cFenxiaoType = new DevExpress.XtraGrid.Columns.LayoutViewColumn();
            this.layoutViewField_colcFenxiaoType1 = new DevExpress.XtraGrid.Views.Layout.LayoutViewField();
            this.cSOCode = new DevExpress.XtraGrid.Columns.LayoutViewColumn();
            this.layoutViewField_colcSOCode1 = new DevExpress.XtraGrid.Views.Layout.LayoutViewField();
            this.cShipCode = new DevExpress.XtraGrid.Columns.LayoutViewColumn();
            this.layoutViewField_colcShipCode1 = new DevExpress.XtraGrid.Views.Layout.LayoutViewField();
            this.cAPBillCode = new DevExpress.XtraGrid.Columns.LayoutViewColumn();
            this.layoutViewField_colcAPBillCode1 = new DevExpress.XtraGrid.Views.Layout.LayoutViewField();
            this.num = new DevExpress.XtraGrid.Columns.LayoutViewColumn();
            this.layoutViewField_colnum1 = new DevExpress.XtraGrid.Views.Layout.LayoutViewField();
            this.total_fee = new DevExpress.XtraGrid.Columns.LayoutViewColumn();
            this.layoutViewField_coltotal_fee1 = new DevExpress.XtraGrid.Views.Layout.LayoutViewField();
            this.discount_fee = new DevExpress.XtraGrid.Columns.LayoutViewColumn();
            this.layoutViewField_coldiscount_fee1 = new DevExpress.XtraGrid.Views.Layout.LayoutViewField();
            this.adjust_fee = new DevExpress.XtraGrid.Columns.LayoutViewColumn();
            this.layoutViewField_coladjust_fee1 = new DevExpress.XtraGrid.Views.Layout.LayoutViewField();
            this.post_fee = new DevExpress.XtraGrid.Columns.LayoutViewColumn();
            this.layoutViewField_colpost_fee1 = new DevExpress.XtraGrid.Views.Layout.LayoutViewField();
            this.payment = new DevExpress.XtraGrid.Columns.LayoutViewColumn();
            this.layoutViewField_colpayment1 = new DevExpress.XtraGrid.Views.Layout.LayoutViewField();
            this.refund_num = new DevExpress.XtraGrid.Columns.LayoutViewColumn();
            this.layoutViewField_colrefund_num1 = new DevExpress.XtraGrid.Views.Layout.LayoutViewField();
            this.refund_fee = new DevExpress.XtraGrid.Columns.LayoutViewColumn();
            this.layoutViewField_colrefund_fee1 = new DevExpress.XtraGrid.Views.Layout.LayoutViewField();
            this.iweight = new DevExpress.XtraGrid.Columns.LayoutViewColumn();
            this.layoutViewField_coliweight1 = new DevExpress.XtraGrid.Views.Layout.LayoutViewField();
            this.shipping_type = new DevExpress.XtraGrid.Columns.LayoutViewColumn();
            this.layoutViewField_colshipping_type1 = new DevExpress.XtraGrid.Views.Layout.LayoutViewField();
            this.cExpressCoName = new DevExpress.XtraGrid.Columns.LayoutViewColumn();
            this.layoutViewField_colcExpressCoName1 = new DevExpress.XtraGrid.Views.Layout.LayoutViewField();
            this.cExpressCode = new DevExpress.XtraGrid.Columns.LayoutViewColumn();
            this.layoutViewField_colcExpressCode1 = new DevExpress.XtraGrid.Views.Layout.LayoutViewField();
            this.receiver_name = new DevExpress.XtraGrid.Columns.LayoutViewColumn();
            this.layoutViewField_colreceiver_name1 = new DevExpress.XtraGrid.Views.Layout.LayoutViewField();
            this.receiver_mobile = new DevExpress.XtraGrid.Columns.LayoutViewColumn();
            this.layoutViewField_colreceiver_mobile1 = new DevExpress.XtraGrid.Views.Layout.LayoutViewField();
            this.receiver_state = new DevExpress.XtraGrid.Columns.LayoutViewColumn();
            this.layoutViewField_colreceiver_state1 = new DevExpress.XtraGrid.Views.Layout.LayoutViewField();
            this.receiver_city = new DevExpress.XtraGrid.Columns.LayoutViewColumn();
            this.layoutViewField_colreceiver_city1 = new DevExpress.XtraGrid.Views.Layout.LayoutViewField();
            this.receiver_district = new DevExpress.XtraGrid.Columns.LayoutViewColumn();
            this.layoutViewField_colreceiver_district1 = new DevExpress.XtraGrid.Views.Layout.LayoutViewField();
            this.receiver_address = new DevExpress.XtraGrid.Columns.LayoutViewColumn();
            this.layoutViewField_colreceiver_address1 = new DevExpress.XtraGrid.Views.Layout.LayoutViewField();
            this.receiver_phone = new DevExpress.XtraGrid.Columns.LayoutViewColumn();
            this.layoutViewField_colreceiver_phone1 = new DevExpress.XtraGrid.Views.Layout.LayoutViewField();
            this.isInvoice = new DevExpress.XtraGrid.Columns.LayoutViewColumn();
            this.layoutViewField_colisInvoice1 = new DevExpress.XtraGrid.Views.Layout.LayoutViewField();
            this.iinvoicetype = new DevExpress.XtraGrid.Columns.LayoutViewColumn();
            this.layoutViewField_coliinvoicetype1 = new DevExpress.XtraGrid.Views.Layout.LayoutViewField();
            this.invoice_name = new DevExpress.XtraGrid.Columns.LayoutViewColumn();
            this.layoutViewField_colinvoice_name1 = new DevExpress.XtraGrid.Views.Layout.LayoutViewField();
            this.cInvoiceCode = new DevExpress.XtraGrid.Columns.LayoutViewColumn();
            this.layoutViewField_colcInvoiceCode1 = new DevExpress.XtraGrid.Views.Layout.LayoutViewField();
            this.cinvoicetaxpayernum = new DevExpress.XtraGrid.Columns.LayoutViewColumn();
            this.layoutViewField_colcinvoicetaxpayernum1 = new DevExpress.XtraGrid.Views.Layout.LayoutViewField();
            this.cinvoicecompanyphone = new DevExpress.XtraGrid.Columns.LayoutViewColumn();
            this.layoutViewField_colcinvoicecompanyphone1 = new DevExpress.XtraGrid.Views.Layout.LayoutViewField();
            this.cinvoicecompanyaddr = new DevExpress.XtraGrid.Columns.LayoutViewColumn();
            this.layoutViewField_colcinvoicecompanyaddr1 = new DevExpress.XtraGrid.Views.Layout.LayoutViewField();
            this.cinvoicecompanybank = new DevExpress.XtraGrid.Columns.LayoutViewColumn();
            this.layoutViewField_colcinvoicecompanybank1 = new DevExpress.XtraGrid.Views.Layout.LayoutViewField();
            this.cinvoicecompanyaccount = new DevExpress.XtraGrid.Columns.LayoutViewColumn();
            this.layoutViewField_colcinvoicecompanyaccount1 = new DevExpress.XtraGrid.Views.Layout.LayoutViewField();
            this.cCusCode = new DevExpress.XtraGrid.Columns.LayoutViewColumn();
            this.layoutViewField_colcCusCode1 = new DevExpress.XtraGrid.Views.Layout.LayoutViewField();
            this.cCusName = new DevExpress.XtraGrid.Columns.LayoutViewColumn();
            this.layoutViewField_colcCusName1 = new DevExpress.XtraGrid.Views.Layout.LayoutViewField();
            this.cSSName = new DevExpress.XtraGrid.Columns.LayoutViewColumn();
            this.layoutViewField_colcSSName1 = new DevExpress.XtraGrid.Views.Layout.LayoutViewField();
            this.cshiplot = new DevExpress.XtraGrid.Columns.LayoutViewColumn();
            this.layoutViewField_colcshiplot1 = new DevExpress.XtraGrid.Views.Layout.LayoutViewField();
            this.cpicklot = new DevExpress.XtraGrid.Columns.LayoutViewColumn();
            this.layoutViewField_colcpicklot1 = new DevExpress.XtraGrid.Views.Layout.LayoutViewField();
            this.csorting = new DevExpress.XtraGrid.Columns.LayoutViewColumn();
            this.layoutViewField_colcsorting1 = new DevExpress.XtraGrid.Views.Layout.LayoutViewField();
            this.bmainorder = new DevExpress.XtraGrid.Columns.LayoutViewColumn();
            this.layoutViewField_colbmainorder1 = new DevExpress.XtraGrid.Views.Layout.LayoutViewField();
            this.iprintcount = new DevExpress.XtraGrid.Columns.LayoutViewColumn();
            this.layoutViewField_coliprintcount1 = new DevExpress.XtraGrid.Views.Layout.LayoutViewField();
            this.gridControl1 = new DevExpress.XtraGrid.GridControl();
            this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.gridVch_list = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.repositoryItemCheckEdit1 = new DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit();
            this.repositoryItemButtonEdit1 = new DevExpress.XtraEditors.Repository.RepositoryItemButtonEdit();
            this.gridVch_body = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.gridVch_log = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.gridVch_promotion = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.layoutView1 = new DevExpress.XtraGrid.Views.Layout.LayoutView();
            this.layoutViewCard2 = new DevExpress.XtraGrid.Views.Layout.LayoutViewCard();
            this.layoutViewCard1 = new DevExpress.XtraGrid.Views.Layout.LayoutViewCard();
            this.item1 = new DevExpress.XtraLayout.SimpleSeparator();
            this.item2 = new DevExpress.XtraLayout.SimpleSeparator();
            this.item3 = new DevExpress.XtraLayout.SimpleSeparator();
            this.item4 = new DevExpress.XtraLayout.EmptySpaceItem();
            this.item5 = new DevExpress.XtraLayout.EmptySpaceItem();
            this.item6 = new DevExpress.XtraLayout.EmptySpaceItem();
            this.item7 = new DevExpress.XtraLayout.EmptySpaceItem();
            this.item8 = new DevExpress.XtraLayout.EmptySpaceItem();
            this.item10 = new DevExpress.XtraLayout.SimpleSeparator();
            this.MenuBatModHead = new System.Windows.Forms.ToolStripMenuItem();
            this.MenuBatModBody = new System.Windows.Forms.ToolStripMenuItem();
            this.MenuLock = new System.Windows.Forms.ToolStripMenuItem();
            this.MenuUnLock = new System.Windows.Forms.ToolStripMenuItem();
            this.MenuReCalcWeight = new System.Windows.Forms.ToolStripMenuItem();
            this.MenuUnShipLot = new System.Windows.Forms.ToolStripMenuItem();
            this.MenuAutoBatch = new System.Windows.Forms.ToolStripMenuItem();
            this.MenuAutoPosition = new System.Windows.Forms.ToolStripMenuItem();
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.bdsInfo = new System.Windows.Forms.BindingSource(this.components);
            this.bdnInfo = new System.Windows.Forms.BindingNavigator(this.components);
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.tslblLastPage = new System.Windows.Forms.ToolStripLabel();
            this.tslblNext = new System.Windows.Forms.ToolStripLabel();
            this.tslblPrevious = new System.Windows.Forms.ToolStripLabel();
            this.tslblFirstPage = new System.Windows.Forms.ToolStripLabel();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripLabel6 = new System.Windows.Forms.ToolStripLabel();
            this.tsTxtCurrentPage = new System.Windows.Forms.ToolStripTextBox();
            this.toolStripLabel5 = new System.Windows.Forms.ToolStripLabel();
            this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripLabel8 = new System.Windows.Forms.ToolStripLabel();
            this.tsTxtPageRows = new System.Windows.Forms.ToolStripTextBox();
            this.toolStripLabel7 = new System.Windows.Forms.ToolStripLabel();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.tslblTotalPages = new System.Windows.Forms.ToolStripLabel();
            this.toolStripSeparator5 = new System.Windows.Forms.ToolStripSeparator();
            this.tslblTotalRows = new System.Windows.Forms.ToolStripLabel();
            this.toolStripSeparator6 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripSelectCount = new System.Windows.Forms.ToolStripLabel();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.ebFilterCtrl1 = new SelsaRo.U8.OrderCenter.EBFilter.EBFilterCtrl();
            this.splitContainerControl1 = new DevExpress.XtraEditors.SplitContainerControl();
            this.panelControl2 = new DevExpress.XtraEditors.PanelControl();
            ((System.ComponentModel.ISupportInitialize)(this.cdVch_base)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutViewField_colautoid1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutViewField_colcEBPlatform1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutViewField_colcShopName1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutViewField_coltid1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutViewField_colcTradeCode1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutViewField_colbuyer_nick1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutViewField_colcreated1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutViewField_colpay_time1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutViewField_colsysStatus1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutViewField_colstatus1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutViewField_colbuyer_message1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutViewField_colseller_memo1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutViewField_coltrade_memo1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutViewField_coltype1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutViewField_colcShipMode1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutViewField_colcFenxiaoType1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutViewField_colcSOCode1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutViewField_colcShipCode1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutViewField_colcAPBillCode1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutViewField_colnum1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutViewField_coltotal_fee1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutViewField_coldiscount_fee1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutViewField_coladjust_fee1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutViewField_colpost_fee1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutViewField_colpayment1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutViewField_colrefund_num1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutViewField_colrefund_fee1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutViewField_coliweight1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutViewField_colshipping_type1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutViewField_colcExpressCoName1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutViewField_colcExpressCode1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutViewField_colreceiver_name1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutViewField_colreceiver_mobile1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutViewField_colreceiver_state1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutViewField_colreceiver_city1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutViewField_colreceiver_district1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutViewField_colreceiver_address1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutViewField_colreceiver_phone1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutViewField_colisInvoice1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutViewField_coliinvoicetype1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutViewField_colinvoice_name1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutViewField_colcInvoiceCode1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutViewField_colcinvoicetaxpayernum1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutViewField_colcinvoicecompanyphone1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutViewField_colcinvoicecompanyaddr1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutViewField_colcinvoicecompanybank1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutViewField_colcinvoicecompanyaccount1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutViewField_colcCusCode1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutViewField_colcCusName1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutViewField_colcSSName1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutViewField_colcshiplot1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutViewField_colcpicklot1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutViewField_colcsorting1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutViewField_colbmainorder1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutViewField_coliprintcount1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridControl1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridVch_list)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemCheckEdit1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemButtonEdit1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridVch_body)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridVch_log)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridVch_promotion)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutView1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutViewCard2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutViewCard1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.item1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.item2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.item3)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.item4)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.item5)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.item6)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.item7)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.item8)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.item10)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.bdsInfo)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.bdnInfo)).BeginInit();
            this.bdnInfo.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainerControl1)).BeginInit();
            this.splitContainerControl1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl2)).BeginInit();
            this.SuspendLayout();
            // 
            // cdVch_base
            // 
            this.cdVch_base.CardMinSize = new System.Drawing.Size(1479, 283);
            this.cdVch_base.Columns.AddRange(new DevExpress.XtraGrid.Columns.LayoutViewColumn[] {
            this.autoid,
            this.cEBPlatform,
            this.cShopName,
            this.tid,
            this.cTradeCode,
            this.buyer_nick,
            this.created,
            this.pay_time,
            this.sysStatus,
            this.status,
            this.buyer_message,
            this.seller_memo,
            this.trade_memo,
            this.type,
            this.cShipMode,
            this.cFenxiaoType,
            this.cSOCode,
            this.cShipCode,
            this.cAPBillCode,
            this.num,
            this.total_fee,
            this.discount_fee,
            this.adjust_fee,
            this.post_fee,
            this.payment,
            this.refund_num,
            this.refund_fee,
            this.iweight,
            this.shipping_type,
            this.cExpressCoName,
            this.cExpressCode,
            this.receiver_name,
            this.receiver_mobile,
            this.receiver_state,
            this.receiver_city,
            this.receiver_district,
            this.receiver_address,
            this.receiver_phone,
            this.isInvoice,
            this.iinvoicetype,
            this.invoice_name,
            this.cInvoiceCode,
            this.cinvoicetaxpayernum,
            this.cinvoicecompanyphone,
            this.cinvoicecompanyaddr,
            this.cinvoicecompanybank,
            this.cinvoicecompanyaccount,
            this.cCusCode,
            this.cCusName,
            this.cSSName,
            this.cshiplot,
            this.cpicklot,
            this.csorting,
            this.bmainorder,
            this.iprintcount});
            this.cdVch_base.GridControl = this.gridControl1;
            this.cdVch_base.HiddenItems.AddRange(new DevExpress.XtraLayout.BaseLayoutItem[] {
            this.layoutViewField_colautoid1,
            this.layoutViewField_colcshiplot1,
            this.layoutViewField_colcsorting1,
            this.layoutViewField_colcpicklot1,
            this.layoutViewField_colbmainorder1,
            this.layoutViewField_coliprintcount1,
            this.layoutViewField_colreceiver_phone1,
            this.layoutViewField_colcCusName1,
            this.layoutViewField_colcSSName1,
            this.layoutViewField_colcCusCode1});
            this.cdVch_base.Name = "cdVch_base";
            this.cdVch_base.OptionsItemText.AlignMode = DevExpress.XtraGrid.Views.Layout.FieldTextAlignMode.AutoSize;
            this.cdVch_base.OptionsItemText.TextToControlDistance = 0;
            this.cdVch_base.OptionsView.CardArrangeRule = DevExpress.XtraGrid.Views.Layout.LayoutCardArrangeRule.AllowPartialCards;
            this.cdVch_base.OptionsView.ShowCardCaption = false;
            this.cdVch_base.TemplateCard = this.layoutViewCard1;
            // 
            // autoid
            // 
            this.autoid.Caption = "autoid";
            this.autoid.CustomizationCaption = "autoid";
            this.autoid.FieldName = "autoid";
            this.autoid.LayoutViewField = this.layoutViewField_colautoid1;
            this.autoid.Name = "autoid";
            // 
            // layoutViewField_colautoid1
            // 
            this.layoutViewField_colautoid1.EditorPreferredWidth = 12;
            this.layoutViewField_colautoid1.Location = new System.Drawing.Point(0, 0);
            this.layoutViewField_colautoid1.Name = "layoutViewField_colautoid1";
            this.layoutViewField_colautoid1.Padding = new DevExpress.XtraLayout.Utils.Padding(1, 1, 1, 1);
            this.layoutViewField_colautoid1.Size = new System.Drawing.Size(1059, 237);
            this.layoutViewField_colautoid1.Spacing = new DevExpress.XtraLayout.Utils.Padding(2, 2, 2, 2);
            this.layoutViewField_colautoid1.TextSize = new System.Drawing.Size(0, 23);
            // 
            // cEBPlatform
            // 
            this.cEBPlatform.Caption = "电商平台";
            this.cEBPlatform.CustomizationCaption = "电商平台";
            this.cEBPlatform.FieldName = "cEBPlatform";
            this.cEBPlatform.LayoutViewField = this.layoutViewField_colcEBPlatform1;
            this.cEBPlatform.Name = "cEBPlatform";
            // 
            // layoutViewField_colcEBPlatform1
            // 
            this.layoutViewField_colcEBPlatform1.EditorPreferredWidth = 196;
            this.layoutViewField_colcEBPlatform1.Location = new System.Drawing.Point(0, 0);
            this.layoutViewField_colcEBPlatform1.Name = "layoutViewField_colcEBPlatform1";
            this.layoutViewField_colcEBPlatform1.Padding = new DevExpress.XtraLayout.Utils.Padding(1, 1, 1, 1);
            this.layoutViewField_colcEBPlatform1.Size = new System.Drawing.Size(226, 26);
            this.layoutViewField_colcEBPlatform1.Spacing = new DevExpress.XtraLayout.Utils.Padding(2, 2, 2, 2);
            this.layoutViewField_colcEBPlatform1.TextSize = new System.Drawing.Size(52, 14);
            // 
            // cShopName
            // 
            this.cShopName.Caption = "店铺";
            this.cShopName.CustomizationCaption = "店铺名称";
            this.cShopName.FieldName = "cShopName";
            this.cShopName.LayoutViewField = this.layoutViewField_colcShopName1;
            this.cShopName.Name = "cShopName";
            // 
            // layoutViewField_colcShopName1
            // 
            this.layoutViewField_colcShopName1.EditorPreferredWidth = 224;
            this.layoutViewField_colcShopName1.Location = new System.Drawing.Point(0, 26);
            this.layoutViewField_colcShopName1.Name = "layoutViewField_colcShopName1";
            this.layoutViewField_colcShopName1.Padding = new DevExpress.XtraLayout.Utils.Padding(1, 1, 1, 1);
            this.layoutViewField_colcShopName1.Size = new System.Drawing.Size(226, 26);
            this.layoutViewField_colcShopName1.Spacing = new DevExpress.XtraLayout.Utils.Padding(2, 2, 2, 2);
            this.layoutViewField_colcShopName1.TextSize = new System.Drawing.Size(28, 14);
            // 
            // tid
            // 
            this.tid.Caption = "交易编号";
            this.tid.CustomizationCaption = "交易编号";
            this.tid.FieldName = "tid";
            this.tid.LayoutViewField = this.layoutViewField_coltid1;
            this.tid.Name = "tid";
            // 
            // layoutViewField_coltid1
            // 
            this.layoutViewField_coltid1.EditorPreferredWidth = 196;
            this.layoutViewField_coltid1.Location = new System.Drawing.Point(0, 52);
            this.layoutViewField_coltid1.Name = "layoutViewField_coltid1";
            this.layoutViewField_coltid1.Padding = new DevExpress.XtraLayout.Utils.Padding(1, 1, 1, 1);
            this.layoutViewField_coltid1.Size = new System.Drawing.Size(226, 26);
            this.layoutViewField_coltid1.Spacing = new DevExpress.XtraLayout.Utils.Padding(2, 2, 2, 2);
            this.layoutViewField_coltid1.TextSize = new System.Drawing.Size(52, 14);
            // 
            // cTradeCode
            // 
            this.cTradeCode.Caption = "电商订单号";
            this.cTradeCode.CustomizationCaption = "订单号";
            this.cTradeCode.FieldName = "cTradeCode";
            this.cTradeCode.LayoutViewField = this.layoutViewField_colcTradeCode1;
            this.cTradeCode.Name = "cTradeCode";
            // 
            // layoutViewField_colcTradeCode1
            // 
            this.layoutViewField_colcTradeCode1.EditorPreferredWidth = 182;
            this.layoutViewField_colcTradeCode1.Location = new System.Drawing.Point(0, 78);
            this.layoutViewField_colcTradeCode1.Name = "layoutViewField_colcTradeCode1";
            this.layoutViewField_colcTradeCode1.Padding = new DevExpress.XtraLayout.Utils.Padding(1, 1, 1, 1);
            this.layoutViewField_colcTradeCode1.Size = new System.Drawing.Size(226, 26);
            this.layoutViewField_colcTradeCode1.Spacing = new DevExpress.XtraLayout.Utils.Padding(2, 2, 2, 2);
            this.layoutViewField_colcTradeCode1.TextSize = new System.Drawing.Size(64, 14);
            // 
            // buyer_nick
            // 
            this.buyer_nick.Caption = "买家会员号";
            this.buyer_nick.CustomizationCaption = "买家留言";
            this.buyer_nick.FieldName = "buyer_nick";
            this.buyer_nick.LayoutViewField = this.layoutViewField_colbuyer_nick1;
            this.buyer_nick.Name = "buyer_nick";
            // 
            // layoutViewField_colbuyer_nick1
            // 
            this.layoutViewField_colbuyer_nick1.EditorPreferredWidth = 182;
            this.layoutViewField_colbuyer_nick1.Location = new System.Drawing.Point(0, 104);
            this.layoutViewField_colbuyer_nick1.Name = "layoutViewField_colbuyer_nick1";
            this.layoutViewField_colbuyer_nick1.Padding = new DevExpress.XtraLayout.Utils.Padding(1, 1, 1, 1);
            this.layoutViewField_colbuyer_nick1.Size = new System.Drawing.Size(226, 26);
            this.layoutViewField_colbuyer_nick1.Spacing = new DevExpress.XtraLayout.Utils.Padding(2, 2, 2, 2);
            this.layoutViewField_colbuyer_nick1.TextSize = new System.Drawing.Size(64, 14);
            // 
            // created
            // 
            this.created.Caption = "交易时间";
            this.created.CustomizationCaption = "交易时间";
            this.created.DisplayFormat.FormatString = "yyyy-MM-dd HH:mm:ss";
            this.created.DisplayFormat.FormatType = DevExpress.Utils.FormatType.DateTime;
            this.created.FieldName = "created";
            this.created.LayoutViewField = this.layoutViewField_colcreated1;
            this.created.Name = "created";
            // 
            // layoutViewField_colcreated1
            // 
            this.layoutViewField_colcreated1.EditorPreferredWidth = 196;
            this.layoutViewField_colcreated1.Location = new System.Drawing.Point(0, 130);
            this.layoutViewField_colcreated1.Name = "layoutViewField_colcreated1";
            this.layoutViewField_colcreated1.Padding = new DevExpress.XtraLayout.Utils.Padding(1, 1, 1, 1);
            this.layoutViewField_colcreated1.Size = new System.Drawing.Size(226, 26);
            this.layoutViewField_colcreated1.Spacing = new DevExpress.XtraLayout.Utils.Padding(2, 2, 2, 2);
            this.layoutViewField_colcreated1.TextSize = new System.Drawing.Size(52, 14);
            // 
            // pay_time
            // 
            this.pay_time.Caption = "付款时间";
            this.pay_time.CustomizationCaption = "付款时间";
            this.pay_time.DisplayFormat.FormatString = "yyyy-MM-dd HH:mm:ss";
            this.pay_time.DisplayFormat.FormatType = DevExpress.Utils.FormatType.DateTime;
            this.pay_time.FieldName = "pay_time";
            this.pay_time.LayoutViewField = this.layoutViewField_colpay_time1;
            this.pay_time.Name = "pay_time";
            // 
            // layoutViewField_colpay_time1
            // 
            this.layoutViewField_colpay_time1.EditorPreferredWidth = 198;
            this.layoutViewField_colpay_time1.Location = new System.Drawing.Point(0, 156);
            this.layoutViewField_colpay_time1.Name = "layoutViewField_colpay_time1";
            this.layoutViewField_colpay_time1.Size = new System.Drawing.Size(226, 24);
            this.layoutViewField_colpay_time1.TextSize = new System.Drawing.Size(52, 14);
            // 
            // sysStatus
            // 
            this.sysStatus.Caption = "订单状态";
            this.sysStatus.CustomizationCaption = "订单状态";
            this.sysStatus.FieldName = "sysStatus";
            this.sysStatus.LayoutViewField = this.layoutViewField_colsysStatus1;
            this.sysStatus.Name = "sysStatus";
            // 
            // layoutViewField_colsysStatus1
            // 
            this.layoutViewField_colsysStatus1.EditorPreferredWidth = 196;
            this.layoutViewField_colsysStatus1.Location = new System.Drawing.Point(0, 180);
            this.layoutViewField_colsysStatus1.Name = "layoutViewField_colsysStatus1";
            this.layoutViewField_colsysStatus1.Padding = new DevExpress.XtraLayout.Utils.Padding(1, 1, 1, 1);
            this.layoutViewField_colsysStatus1.Size = new System.Drawing.Size(226, 26);
            this.layoutViewField_colsysStatus1.Spacing = new DevExpress.XtraLayout.Utils.Padding(2, 2, 2, 2);
            this.layoutViewField_colsysStatus1.TextSize = new System.Drawing.Size(52, 14);
            // 
            // status
            // 
            this.status.Caption = "交易状态";
            this.status.CustomizationCaption = "交易状态";
            this.status.FieldName = "status";
            this.status.LayoutViewField = this.layoutViewField_colstatus1;
            this.status.Name = "status";
            // 
            // layoutViewField_colstatus1
            // 
            this.layoutViewField_colstatus1.EditorPreferredWidth = 198;
            this.layoutViewField_colstatus1.Location = new System.Drawing.Point(0, 206);
            this.layoutViewField_colstatus1.Name = "layoutViewField_colstatus1";
            this.layoutViewField_colstatus1.Size = new System.Drawing.Size(226, 35);
            this.layoutViewField_colstatus1.TextSize = new System.Drawing.Size(52, 14);
            // 
            // buyer_message
            // 
            this.buyer_message.Caption = "买家留言";
            this.buyer_message.CustomizationCaption = "买家留言";
            this.buyer_message.FieldName = "buyer_message";
            this.buyer_message.LayoutViewField = this.layoutViewField_colbuyer_message1;
            this.buyer_message.Name = "buyer_message";
            // 
            // layoutViewField_colbuyer_message1
            // 
            this.layoutViewField_colbuyer_message1.EditorPreferredWidth = 202;
            this.layoutViewField_colbuyer_message1.Location = new System.Drawing.Point(240, 0);
            this.layoutViewField_colbuyer_message1.Name = "layoutViewField_colbuyer_message1";
            this.layoutViewField_colbuyer_message1.Size = new System.Drawing.Size(229, 24);
            this.layoutViewField_colbuyer_message1.TextSize = new System.Drawing.Size(52, 14);
            // 
            // seller_memo
            // 
            this.seller_memo.Caption = "卖家备注";
            this.seller_memo.CustomizationCaption = "卖家备注";
            this.seller_memo.FieldName = "seller_memo";
            this.seller_memo.LayoutViewField = this.layoutViewField_colseller_memo1;
            this.seller_memo.Name = "seller_memo";
            // 
            // layoutViewField_colseller_memo1
            // 
            this.layoutViewField_colseller_memo1.EditorPreferredWidth = 199;
            this.layoutViewField_colseller_memo1.Location = new System.Drawing.Point(240, 24);
            this.layoutViewField_colseller_memo1.Name = "layoutViewField_colseller_memo1";
            this.layoutViewField_colseller_memo1.Padding = new DevExpress.XtraLayout.Utils.Padding(1, 1, 1, 1);
            this.layoutViewField_colseller_memo1.Size = new System.Drawing.Size(229, 26);
            this.layoutViewField_colseller_memo1.Spacing = new DevExpress.XtraLayout.Utils.Padding(2, 2, 2, 2);
            this.layoutViewField_colseller_memo1.TextSize = new System.Drawing.Size(52, 14);
            // 
            // trade_memo
            // 
            this.trade_memo.Caption = "交易备注";
            this.trade_memo.CustomizationCaption = "交易备注";
            this.trade_memo.FieldName = "trade_memo";
            this.trade_memo.LayoutViewField = this.layoutViewField_coltrade_memo1;
            this.trade_memo.Name = "trade_memo";
            // 
            // layoutViewField_coltrade_memo1
            // 
            this.layoutViewField_coltrade_memo1.EditorPreferredWidth = 202;
            this.layoutViewField_coltrade_memo1.Location = new System.Drawing.Point(240, 50);
            this.layoutViewField_coltrade_memo1.Name = "layoutViewField_coltrade_memo1";
            this.layoutViewField_coltrade_memo1.Size = new System.Drawing.Size(229, 24);
            this.layoutViewField_coltrade_memo1.TextSize = new System.Drawing.Size(52, 14);
            // 
            // type
            // 
            this.type.Caption = "交易类型";
            this.type.CustomizationCaption = "交易类型";
            this.type.FieldName = "type";
            this.type.LayoutViewField = this.layoutViewField_coltype1;
            this.type.Name = "type";
            // 
            // layoutViewField_coltype1
            // 
            this.layoutViewField_coltype1.EditorPreferredWidth = 199;
            this.layoutViewField_coltype1.Location = new System.Drawing.Point(240, 74);
            this.layoutViewField_coltype1.Name = "layoutViewField_coltype1";
            this.layoutViewField_coltype1.Padding = new DevExpress.XtraLayout.Utils.Padding(1, 1, 1, 1);
            this.layoutViewField_coltype1.Size = new System.Drawing.Size(229, 26);
            this.layoutViewField_coltype1.Spacing = new DevExpress.XtraLayout.Utils.Padding(2, 2, 2, 2);
            this.layoutViewField_coltype1.TextSize = new System.Drawing.Size(52, 14);
            // 
            // cShipMode
            // 
            this.cShipMode.Caption = "发货模式";
            this.cShipMode.CustomizationCaption = "发货模式";
            this.cShipMode.FieldName = "cShipMode";
            this.cShipMode.LayoutViewField = this.layoutViewField_colcShipMode1;
            this.cShipMode.Name = "cShipMode";
            // 
            // layoutViewField_colcShipMode1
            // 
            this.layoutViewField_colcShipMode1.EditorPreferredWidth = 202;
            this.layoutViewField_colcShipMode1.Location = new System.Drawing.Point(240, 100);
            this.layoutViewField_colcShipMode1.Name = "layoutViewField_colcShipMode1";
            this.layoutViewField_colcShipMode1.Size = new System.Drawing.Size(229, 24);
            this.layoutViewField_colcShipMode1.TextSize = new System.Drawing.Size(52, 14);
            // 
            // cFenxiaoType
            // 
            this.cFenxiaoType.Caption = "分销类型";
            this.cFenxiaoType.CustomizationCaption = "分销类型";
            this.cFenxiaoType.FieldName = "cFenxiaoType";
            this.cFenxiaoType.LayoutViewField = this.layoutViewField_colcFenxiaoType1;
            this.cFenxiaoType.Name = "cFenxiaoType";
            // 
            // layoutViewField_colcFenxiaoType1
            // 
            this.layoutViewField_colcFenxiaoType1.EditorPreferredWidth = 202;
            this.layoutViewField_colcFenxiaoType1.Location = new System.Drawing.Point(240, 124);
            this.layoutViewField_colcFenxiaoType1.Name = "layoutViewField_colcFenxiaoType1";
            this.layoutViewField_colcFenxiaoType1.Size = new System.Drawing.Size(229, 24);
            this.layoutViewField_colcFenxiaoType1.TextSize = new System.Drawing.Size(52, 14);
            // 
            // cSOCode
            // 
            this.cSOCode.Caption = "销售订单号";
            this.cSOCode.CustomizationCaption = "销售订单号";
            this.cSOCode.FieldName = "cSOCode";
            this.cSOCode.LayoutViewField = this.layoutViewField_colcSOCode1;
            this.cSOCode.Name = "cSOCode";
            // 
            // layoutViewField_colcSOCode1
            // 
            this.layoutViewField_colcSOCode1.EditorPreferredWidth = 188;
            this.layoutViewField_colcSOCode1.Location = new System.Drawing.Point(240, 148);
            this.layoutViewField_colcSOCode1.Name = "layoutViewField_colcSOCode1";
            this.layoutViewField_colcSOCode1.Size = new System.Drawing.Size(229, 24);
            this.layoutViewField_colcSOCode1.TextSize = new System.Drawing.Size(64, 14);
            // 
            // cShipCode
            // 
            this.cShipCode.Caption = "发货单号";
            this.cShipCode.CustomizationCaption = "发货单号";
            this.cShipCode.FieldName = "cShipCode";
            this.cShipCode.LayoutViewField = this.layoutViewField_colcShipCode1;
            this.cShipCode.Name = "cShipCode";
            // 
            // layoutViewField_colcShipCode1
            // 
            this.layoutViewField_colcShipCode1.EditorPreferredWidth = 202;
            this.layoutViewField_colcShipCode1.Location = new System.Drawing.Point(240, 172);
            this.layoutViewField_colcShipCode1.Name = "layoutViewField_colcShipCode1";
            this.layoutViewField_colcShipCode1.Size = new System.Drawing.Size(229, 24);
            this.layoutViewField_colcShipCode1.TextSize = new System.Drawing.Size(52, 14);
            // 
            // cAPBillCode
            // 
            this.cAPBillCode.Caption = "收款单号";
            this.cAPBillCode.CustomizationCaption = "收款单号";
            this.cAPBillCode.FieldName = "cAPBillCode";
            this.cAPBillCode.LayoutViewField = this.layoutViewField_colcAPBillCode1;
            this.cAPBillCode.Name = "cAPBillCode";
            // 
            // layoutViewField_colcAPBillCode1
            // 
            this.layoutViewField_colcAPBillCode1.EditorPreferredWidth = 202;
            this.layoutViewField_colcAPBillCode1.Location = new System.Drawing.Point(240, 196);
            this.layoutViewField_colcAPBillCode1.Name = "layoutViewField_colcAPBillCode1";
            this.layoutViewField_colcAPBillCode1.Size = new System.Drawing.Size(229, 45);
            this.layoutViewField_colcAPBillCode1.TextSize = new System.Drawing.Size(52, 14);
            // 
            // num
            // 
            this.num.Caption = "数量";
            this.num.CustomizationCaption = "数量";
            this.num.FieldName = "num";
            this.num.LayoutViewField = this.layoutViewField_colnum1;
            this.num.Name = "num";
            // 
            // layoutViewField_colnum1
            // 
            this.layoutViewField_colnum1.EditorPreferredWidth = 223;
            this.layoutViewField_colnum1.Location = new System.Drawing.Point(483, 0);
            this.layoutViewField_colnum1.Name = "layoutViewField_colnum1";
            this.layoutViewField_colnum1.Size = new System.Drawing.Size(223, 24);
            this.layoutViewField_colnum1.TextSize = new System.Drawing.Size(28, 14);
            // 
            // total_fee
            // 
            this.total_fee.Caption = "商品金额";
            this.total_fee.CustomizationCaption = "商品金额";
            this.total_fee.DisplayFormat.FormatString = "#,##0.00";
            this.total_fee.DisplayFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
            this.total_fee.FieldName = "total_fee";
            this.total_fee.LayoutViewField = this.layoutViewField_coltotal_fee1;
            this.total_fee.Name = "total_fee";
            // 
            // layoutViewField_coltotal_fee1
            // 
            this.layoutViewField_coltotal_fee1.EditorPreferredWidth = 195;
            this.layoutViewField_coltotal_fee1.Location = new System.Drawing.Point(483, 24);
            this.layoutViewField_coltotal_fee1.Name = "layoutViewField_coltotal_fee1";
            this.layoutViewField_coltotal_fee1.Size = new System.Drawing.Size(223, 24);
            this.layoutViewField_coltotal_fee1.TextSize = new System.Drawing.Size(52, 14);
            // 
            // discount_fee
            // 
            this.discount_fee.Caption = "系统优惠金额";
            this.discount_fee.CustomizationCaption = "系统优惠金额";
            this.discount_fee.DisplayFormat.FormatString = "#,##0.00";
            this.discount_fee.DisplayFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
            this.discount_fee.FieldName = "discount_fee";
            this.discount_fee.LayoutViewField = this.layoutViewField_coldiscount_fee1;
            this.discount_fee.Name = "discount_fee";
            // 
            // layoutViewField_coldiscount_fee1
            // 
            this.layoutViewField_coldiscount_fee1.EditorPreferredWidth = 167;
            this.layoutViewField_coldiscount_fee1.Location = new System.Drawing.Point(483, 48);
            this.layoutViewField_coldiscount_fee1.Name = "layoutViewField_coldiscount_fee1";
            this.layoutViewField_coldiscount_fee1.Size = new System.Drawing.Size(223, 24);
            this.layoutViewField_coldiscount_fee1.TextSize = new System.Drawing.Size(76, 14);
            // 
            // adjust_fee
            // 
            this.adjust_fee.Caption = "卖家调整金额";
            this.adjust_fee.CustomizationCaption = "卖家调整金额";
            this.adjust_fee.DisplayFormat.FormatString = "#,##0.00";
            this.adjust_fee.DisplayFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
            this.adjust_fee.FieldName = "adjust_fee";
            this.adjust_fee.LayoutViewField = this.layoutViewField_coladjust_fee1;
            this.adjust_fee.Name = "adjust_fee";
            // 
            // layoutViewField_coladjust_fee1
            // 
            this.layoutViewField_coladjust_fee1.EditorPreferredWidth = 167;
            this.layoutViewField_coladjust_fee1.Location = new System.Drawing.Point(483, 72);
            this.layoutViewField_coladjust_fee1.Name = "layoutViewField_coladjust_fee1";
            this.layoutViewField_coladjust_fee1.Size = new System.Drawing.Size(223, 24);
            this.layoutViewField_coladjust_fee1.TextSize = new System.Drawing.Size(76, 14);
            // 
            // post_fee
            // 
            this.post_fee.Caption = "运费";
            this.post_fee.CustomizationCaption = "运费";
            this.post_fee.DisplayFormat.FormatString = "#,##0.00";
            this.post_fee.DisplayFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
            this.post_fee.FieldName = "post_fee";
            this.post_fee.LayoutViewField = this.layoutViewField_colpost_fee1;
            this.post_fee.Name = "post_fee";
            // 
            // layoutViewField_colpost_fee1
            // 
            this.layoutViewField_colpost_fee1.EditorPreferredWidth = 220;
            this.layoutViewField_colpost_fee1.Location = new System.Drawing.Point(483, 96);
            this.layoutViewField_colpost_fee1.Name = "layoutViewField_colpost_fee1";
            this.layoutViewField_colpost_fee1.Padding = new DevExpress.XtraLayout.Utils.Padding(1, 1, 1, 1);
            this.layoutViewField_colpost_fee1.Size = new System.Drawing.Size(223, 26);
            this.layoutViewField_colpost_fee1.Spacing = new DevExpress.XtraLayout.Utils.Padding(2, 2, 2, 2);
            this.layoutViewField_colpost_fee1.TextSize = new System.Drawing.Size(28, 14);
            // 
            // payment
            // 
            this.payment.Caption = "实付金额";
            this.payment.CustomizationCaption = "实付金额";
            this.payment.DisplayFormat.FormatString = "#,##0.00";
            this.payment.DisplayFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
            this.payment.FieldName = "payment";
            this.payment.LayoutViewField = this.layoutViewField_colpayment1;
            this.payment.Name = "payment";
            // 
            // layoutViewField_colpayment1
            // 
            this.layoutViewField_colpayment1.EditorPreferredWidth = 195;
            this.layoutViewField_colpayment1.Location = new System.Drawing.Point(483, 122);
            this.layoutViewField_colpayment1.Name = "layoutViewField_colpayment1";
            this.layoutViewField_colpayment1.Size = new System.Drawing.Size(223, 24);
            this.layoutViewField_colpayment1.TextSize = new System.Drawing.Size(52, 14);
            // 
            // refund_num
            // 
            this.refund_num.Caption = "累计退货数量";
            this.refund_num.CustomizationCaption = "累计退货数量";
            this.refund_num.FieldName = "refund_num";
            this.refund_num.LayoutViewField = this.layoutViewField_colrefund_num1;
            this.refund_num.Name = "refund_num";
            // 
            // layoutViewField_colrefund_num1
            // 
            this.layoutViewField_colrefund_num1.EditorPreferredWidth = 167;
            this.layoutViewField_colrefund_num1.Location = new System.Drawing.Point(483, 146);
            this.layoutViewField_colrefund_num1.Name = "layoutViewField_colrefund_num1";
            this.layoutViewField_colrefund_num1.Size = new System.Drawing.Size(223, 24);
            this.layoutViewField_colrefund_num1.TextSize = new System.Drawing.Size(76, 14);
            // 
            // refund_fee
            // 
            this.refund_fee.Caption = "累计退货金额";
            this.refund_fee.CustomizationCaption = "累计退货金额";
            this.refund_fee.DisplayFormat.FormatString = "#,##0.00";
            this.refund_fee.DisplayFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
            this.refund_fee.FieldName = "refund_fee";
            this.refund_fee.LayoutViewField = this.layoutViewField_colrefund_fee1;
            this.refund_fee.Name = "refund_fee";
            // 
            // layoutViewField_colrefund_fee1
            // 
            this.layoutViewField_colrefund_fee1.EditorPreferredWidth = 167;
            this.layoutViewField_colrefund_fee1.Location = new System.Drawing.Point(483, 170);
            this.layoutViewField_colrefund_fee1.Name = "layoutViewField_colrefund_fee1";
            this.layoutViewField_colrefund_fee1.Size = new System.Drawing.Size(223, 24);
            this.layoutViewField_colrefund_fee1.TextSize = new System.Drawing.Size(76, 14);
            // 
            // iweight
            // 
            this.iweight.Caption = "重量";
            this.iweight.CustomizationCaption = "重量";
            this.iweight.FieldName = "iweight";
            this.iweight.LayoutViewField = this.layoutViewField_coliweight1;
            this.iweight.Name = "iweight";
            // 
            // layoutViewField_coliweight1
            // 
            this.layoutViewField_coliweight1.EditorPreferredWidth = 223;
            this.layoutViewField_coliweight1.Location = new System.Drawing.Point(483, 194);
            this.layoutViewField_coliweight1.Name = "layoutViewField_coliweight1";
            this.layoutViewField_coliweight1.Size = new System.Drawing.Size(223, 47);
            this.layoutViewField_coliweight1.TextSize = new System.Drawing.Size(28, 14);
            // 
            // shipping_type
            // 
            this.shipping_type.Caption = "物流方式";
            this.shipping_type.CustomizationCaption = "发货类型";
            this.shipping_type.FieldName = "shipping_type";
            this.shipping_type.LayoutViewField = this.layoutViewField_colshipping_type1;
            this.shipping_type.Name = "shipping_type";
            // 
            // layoutViewField_colshipping_type1
            // 
            this.layoutViewField_colshipping_type1.EditorPreferredWidth = 231;
            this.layoutViewField_colshipping_type1.Location = new System.Drawing.Point(718, 0);
            this.layoutViewField_colshipping_type1.Name = "layoutViewField_colshipping_type1";
            this.layoutViewField_colshipping_type1.Padding = new DevExpress.XtraLayout.Utils.Padding(1, 1, 1, 1);
            this.layoutViewField_colshipping_type1.Size = new System.Drawing.Size(256, 26);
            this.layoutViewField_colshipping_type1.Spacing = new DevExpress.XtraLayout.Utils.Padding(2, 2, 2, 2);
            this.layoutViewField_colshipping_type1.TextSize = new System.Drawing.Size(52, 14);
            // 
            // cExpressCoName
            // 
            this.cExpressCoName.Caption = "快递公司";
            this.cExpressCoName.CustomizationCaption = "快递公司";
            this.cExpressCoName.FieldName = "cExpressCoName";
            this.cExpressCoName.LayoutViewField = this.layoutViewField_colcExpressCoName1;
            this.cExpressCoName.Name = "cExpressCoName";
            // 
            // layoutViewField_colcExpressCoName1
            // 
            this.layoutViewField_colcExpressCoName1.EditorPreferredWidth = 231;
            this.layoutViewField_colcExpressCoName1.Location = new System.Drawing.Point(718, 26);
            this.layoutViewField_colcExpressCoName1.Name = "layoutViewField_colcExpressCoName1";
            this.layoutViewField_colcExpressCoName1.Padding = new DevExpress.XtraLayout.Utils.Padding(1, 1, 1, 1);
            this.layoutViewField_colcExpressCoName1.Size = new System.Drawing.Size(256, 26);
            this.layoutViewField_colcExpressCoName1.Spacing = new DevExpress.XtraLayout.Utils.Padding(2, 2, 2, 2);
            this.layoutViewField_colcExpressCoName1.TextSize = new System.Drawing.Size(52, 14);
            // 
            // cExpressCode
            // 
            this.cExpressCode.Caption = "快递单号";
            this.cExpressCode.CustomizationCaption = "快递单号";
            this.cExpressCode.FieldName = "cExpressCode";
            this.cExpressCode.LayoutViewField = this.layoutViewField_colcExpressCode1;
            this.cExpressCode.Name = "cExpressCode";
            // 
            // layoutViewField_colcExpressCode1
            // 
            this.layoutViewField_colcExpressCode1.EditorPreferredWidth = 231;
            this.layoutViewField_colcExpressCode1.Location = new System.Drawing.Point(718, 52);
            this.layoutViewField_colcExpressCode1.Name = "layoutViewField_colcExpressCode1";
            this.layoutViewField_colcExpressCode1.Padding = new DevExpress.XtraLayout.Utils.Padding(1, 1, 1, 1);
            this.layoutViewField_colcExpressCode1.Size = new System.Drawing.Size(256, 26);
            this.layoutViewField_colcExpressCode1.Spacing = new DevExpress.XtraLayout.Utils.Padding(2, 2, 2, 2);
            this.layoutViewField_colcExpressCode1.TextSize = new System.Drawing.Size(52, 14);
            // 
            // receiver_name
            // 
            this.receiver_name.Caption = "收货人姓名";
            this.receiver_name.CustomizationCaption = "收货人姓名";
            this.receiver_name.FieldName = "receiver_name";
            this.receiver_name.LayoutViewField = this.layoutViewField_colreceiver_name1;
            this.receiver_name.Name = "receiver_name";
            // 
            // layoutViewField_colreceiver_name1
            // 
            this.layoutViewField_colreceiver_name1.EditorPreferredWidth = 217;
            this.layoutViewField_colreceiver_name1.Location = new System.Drawing.Point(718, 78);
            this.layoutViewField_colreceiver_name1.Name = "layoutViewField_colreceiver_name1";
            this.layoutViewField_colreceiver_name1.Padding = new DevExpress.XtraLayout.Utils.Padding(1, 1, 1, 1);
            this.layoutViewField_colreceiver_name1.Size = new System.Drawing.Size(256, 26);
            this.layoutViewField_colreceiver_name1.Spacing = new DevExpress.XtraLayout.Utils.Padding(2, 2, 2, 2);
            this.layoutViewField_colreceiver_name1.TextSize = new System.Drawing.Size(64, 14);
            // 
            // receiver_mobile
            // 
            this.receiver_mobile.Caption = "收货人手机号";
            this.receiver_mobile.CustomizationCaption = "收货人手机号";
            this.receiver_mobile.FieldName = "receiver_mobile";
            this.receiver_mobile.LayoutViewField = this.layoutViewField_colreceiver_mobile1;
            this.receiver_mobile.Name = "receiver_mobile";
            // 
            // layoutViewField_colreceiver_mobile1
            // 
            this.layoutViewField_colreceiver_mobile1.EditorPreferredWidth = 203;
            this.layoutViewField_colreceiver_mobile1.Location = new System.Drawing.Point(718, 104);
            this.layoutViewField_colreceiver_mobile1.Name = "layoutViewField_colreceiver_mobile1";
            this.layoutViewField_colreceiver_mobile1.Padding = new DevExpress.XtraLayout.Utils.Padding(1, 1, 1, 1);
            this.layoutViewField_colreceiver_mobile1.Size = new System.Drawing.Size(256, 26);
            this.layoutViewField_colreceiver_mobile1.Spacing = new DevExpress.XtraLayout.Utils.Padding(2, 2, 2, 2);
            this.layoutViewField_colreceiver_mobile1.TextSize = new System.Drawing.Size(76, 14);
            // 
            // receiver_state
            // 
            this.receiver_state.Caption = "收货人省";
            this.receiver_state.CustomizationCaption = "收货人省";
            this.receiver_state.FieldName = "receiver_state";
            this.receiver_state.LayoutViewField = this.layoutViewField_colreceiver_state1;
            this.receiver_state.Name = "receiver_state";
            // 
            // layoutViewField_colreceiver_state1
            // 
            this.layoutViewField_colreceiver_state1.EditorPreferredWidth = 231;
            this.layoutViewField_colreceiver_state1.Location = new System.Drawing.Point(718, 130);
            this.layoutViewField_colreceiver_state1.Name = "layoutViewField_colreceiver_state1";
            this.layoutViewField_colreceiver_state1.Padding = new DevExpress.XtraLayout.Utils.Padding(1, 1, 1, 1);
            this.layoutViewField_colreceiver_state1.Size = new System.Drawing.Size(256, 26);
            this.layoutViewField_colreceiver_state1.Spacing = new DevExpress.XtraLayout.Utils.Padding(2, 2, 2, 2);
            this.layoutViewField_colreceiver_state1.TextSize = new System.Drawing.Size(52, 14);
            // 
            // receiver_city
            // 
            this.receiver_city.Caption = "收货人市";
            this.receiver_city.CustomizationCaption = "收货人市";
            this.receiver_city.FieldName = "receiver_city";
            this.receiver_city.LayoutViewField = this.layoutViewField_colreceiver_city1;
            this.receiver_city.Name = "receiver_city";
            // 
            // layoutViewField_colreceiver_city1
            // 
            this.layoutViewField_colreceiver_city1.EditorPreferredWidth = 231;
            this.layoutViewField_colreceiver_city1.Location = new System.Drawing.Point(718, 156);
            this.layoutViewField_colreceiver_city1.Name = "layoutViewField_colreceiver_city1";
            this.layoutViewField_colreceiver_city1.Padding = new DevExpress.XtraLayout.Utils.Padding(1, 1, 1, 1);
            this.layoutViewField_colreceiver_city1.Size = new System.Drawing.Size(256, 26);
            this.layoutViewField_colreceiver_city1.Spacing = new DevExpress.XtraLayout.Utils.Padding(2, 2, 2, 2);
            this.layoutViewField_colreceiver_city1.TextSize = new System.Drawing.Size(52, 14);
            // 
            // receiver_district
            // 
            this.receiver_district.Caption = "收货人区";
            this.receiver_district.CustomizationCaption = "收货人区";
            this.receiver_district.FieldName = "receiver_district";
            this.receiver_district.LayoutViewField = this.layoutViewField_colreceiver_district1;
            this.receiver_district.Name = "receiver_district";
            // 
            // layoutViewField_colreceiver_district1
            // 
            this.layoutViewField_colreceiver_district1.EditorPreferredWidth = 231;
            this.layoutViewField_colreceiver_district1.Location = new System.Drawing.Point(718, 182);
            this.layoutViewField_colreceiver_district1.Name = "layoutViewField_colreceiver_district1";
            this.layoutViewField_colreceiver_district1.Padding = new DevExpress.XtraLayout.Utils.Padding(1, 1, 1, 1);
            this.layoutViewField_colreceiver_district1.Size = new System.Drawing.Size(256, 26);
            this.layoutViewField_colreceiver_district1.Spacing = new DevExpress.XtraLayout.Utils.Padding(2, 2, 2, 2);
            this.layoutViewField_colreceiver_district1.TextSize = new System.Drawing.Size(52, 14);
            // 
            // receiver_address
            // 
            this.receiver_address.Caption = "收货人详细地址";
            this.receiver_address.CustomizationCaption = "收货地址";
            this.receiver_address.FieldName = "receiver_address";
            this.receiver_address.LayoutViewField = this.layoutViewField_colreceiver_address1;
            this.receiver_address.Name = "receiver_address";
            // 
            // layoutViewField_colreceiver_address1
            // 
            this.layoutViewField_colreceiver_address1.EditorPreferredWidth = 189;
            this.layoutViewField_colreceiver_address1.Location = new System.Drawing.Point(718, 208);
            this.layoutViewField_colreceiver_address1.Name = "layoutViewField_colreceiver_address1";
            this.layoutViewField_colreceiver_address1.OptionsCustomization.AllowDrop = DevExpress.XtraLayout.ItemDragDropMode.Forbid;
            this.layoutViewField_colreceiver_address1.Padding = new DevExpress.XtraLayout.Utils.Padding(1, 1, 1, 1);
            this.layoutViewField_colreceiver_address1.Size = new System.Drawing.Size(256, 33);
            this.layoutViewField_colreceiver_address1.Spacing = new DevExpress.XtraLayout.Utils.Padding(2, 2, 2, 2);
            this.layoutViewField_colreceiver_address1.TextSize = new System.Drawing.Size(88, 14);
            // 
            // receiver_phone
            // 
            this.receiver_phone.Caption = "收货人电话";
            this.receiver_phone.CustomizationCaption = "收货人电话";
            this.receiver_phone.FieldName = "receiver_phone";
            this.receiver_phone.LayoutViewField = this.layoutViewField_colreceiver_phone1;
            this.receiver_phone.Name = "receiver_phone";
            // 
            // layoutViewField_colreceiver_phone1
            // 
            this.layoutViewField_colreceiver_phone1.EditorPreferredWidth = 23;
            this.layoutViewField_colreceiver_phone1.Location = new System.Drawing.Point(0, 0);
            this.layoutViewField_colreceiver_phone1.Name = "layoutViewField_colreceiver_phone1";
            this.layoutViewField_colreceiver_phone1.Padding = new DevExpress.XtraLayout.Utils.Padding(1, 1, 1, 1);
            this.layoutViewField_colreceiver_phone1.Size = new System.Drawing.Size(1059, 237);
            this.layoutViewField_colreceiver_phone1.Spacing = new DevExpress.XtraLayout.Utils.Padding(2, 2, 2, 2);
            this.layoutViewField_colreceiver_phone1.TextSize = new System.Drawing.Size(149, 16);
            // 
            // isInvoice
            // 
            this.isInvoice.Caption = "是否开票";
            this.isInvoice.CustomizationCaption = "是否开票";
            this.isInvoice.FieldName = "isInvoice";
            this.isInvoice.LayoutViewField = this.layoutViewField_colisInvoice1;
            this.isInvoice.Name = "isInvoice";
            // 
            // layoutViewField_colisInvoice1
            // 
            this.layoutViewField_colisInvoice1.EditorPreferredWidth = 245;
            this.layoutViewField_colisInvoice1.Location = new System.Drawing.Point(986, 0);
            this.layoutViewField_colisInvoice1.Name = "layoutViewField_colisInvoice1";
            this.layoutViewField_colisInvoice1.Padding = new DevExpress.XtraLayout.Utils.Padding(1, 1, 1, 1);
            this.layoutViewField_colisInvoice1.Size = new System.Drawing.Size(268, 26);
            this.layoutViewField_colisInvoice1.Spacing = new DevExpress.XtraLayout.Utils.Padding(2, 2, 2, 2);
            this.layoutViewField_colisInvoice1.TextSize = new System.Drawing.Size(52, 14);
            // 
            // iinvoicetype
            // 
            this.iinvoicetype.Caption = "发票类型";
            this.iinvoicetype.CustomizationCaption = "发票类型";
            this.iinvoicetype.FieldName = "iinvoicetype";
            this.iinvoicetype.LayoutViewField = this.layoutViewField_coliinvoicetype1;
            this.iinvoicetype.Name = "iinvoicetype";
            // 
            // layoutViewField_coliinvoicetype1
            // 
            this.layoutViewField_coliinvoicetype1.EditorPreferredWidth = 247;
            this.layoutViewField_coliinvoicetype1.Location = new System.Drawing.Point(986, 26);
            this.layoutViewField_coliinvoicetype1.Name = "layoutViewField_coliinvoicetype1";
            this.layoutViewField_coliinvoicetype1.Size = new System.Drawing.Size(268, 24);
            this.layoutViewField_coliinvoicetype1.TextSize = new System.Drawing.Size(52, 14);
            // 
            // invoice_name
            // 
            this.invoice_name.Caption = "发票抬头";
            this.invoice_name.CustomizationCaption = "发票抬头";
            this.invoice_name.FieldName = "invoice_name";
            this.invoice_name.LayoutViewField = this.layoutViewField_colinvoice_name1;
            this.invoice_name.Name = "invoice_name";
            // 
            // layoutViewField_colinvoice_name1
            // 
            this.layoutViewField_colinvoice_name1.EditorPreferredWidth = 247;
            this.layoutViewField_colinvoice_name1.Location = new System.Drawing.Point(986, 50);
            this.layoutViewField_colinvoice_name1.Name = "layoutViewField_colinvoice_name1";
            this.layoutViewField_colinvoice_name1.Size = new System.Drawing.Size(268, 24);
            this.layoutViewField_colinvoice_name1.TextSize = new System.Drawing.Size(52, 14);
            // 
            // cInvoiceCode
            // 
            this.cInvoiceCode.Caption = "发票号";
            this.cInvoiceCode.CustomizationCaption = "发票号";
            this.cInvoiceCode.FieldName = "cInvoiceCode";
            this.cInvoiceCode.LayoutViewField = this.layoutViewField_colcInvoiceCode1;
            this.cInvoiceCode.Name = "cInvoiceCode";
            // 
            // layoutViewField_colcInvoiceCode1
            // 
            this.layoutViewField_colcInvoiceCode1.EditorPreferredWidth = 259;
            this.layoutViewField_colcInvoiceCode1.Location = new System.Drawing.Point(986, 74);
            this.layoutViewField_colcInvoiceCode1.Name = "layoutViewField_colcInvoiceCode1";
            this.layoutViewField_colcInvoiceCode1.Padding = new DevExpress.XtraLayout.Utils.Padding(1, 1, 1, 1);
            this.layoutViewField_colcInvoiceCode1.Size = new System.Drawing.Size(268, 26);
            this.layoutViewField_colcInvoiceCode1.Spacing = new DevExpress.XtraLayout.Utils.Padding(2, 2, 2, 2);
            this.layoutViewField_colcInvoiceCode1.TextSize = new System.Drawing.Size(40, 14);
            // 
            // cinvoicetaxpayernum
            // 
            this.cinvoicetaxpayernum.Caption = "纳税人识别码";
            this.cinvoicetaxpayernum.CustomizationCaption = "纳税人识别码";
            this.cinvoicetaxpayernum.FieldName = "cinvoicetaxpayernum";
            this.cinvoicetaxpayernum.LayoutViewField = this.layoutViewField_colcinvoicetaxpayernum1;
            this.cinvoicetaxpayernum.Name = "cinvoicetaxpayernum";
            // 
            // layoutViewField_colcinvoicetaxpayernum1
            // 
            this.layoutViewField_colcinvoicetaxpayernum1.EditorPreferredWidth = 219;
            this.layoutViewField_colcinvoicetaxpayernum1.Location = new System.Drawing.Point(986, 100);
            this.layoutViewField_colcinvoicetaxpayernum1.Name = "layoutViewField_colcinvoicetaxpayernum1";
            this.layoutViewField_colcinvoicetaxpayernum1.Size = new System.Drawing.Size(268, 24);
            this.layoutViewField_colcinvoicetaxpayernum1.TextSize = new System.Drawing.Size(76, 14);
            // 
            // cinvoicecompanyphone
            // 
            this.cinvoicecompanyphone.Caption = "开票公司电话";
            this.cinvoicecompanyphone.CustomizationCaption = "开票公司电话";
            this.cinvoicecompanyphone.FieldName = "cinvoicecompanyphone";
            this.cinvoicecompanyphone.LayoutViewField = this.layoutViewField_colcinvoicecompanyphone1;
            this.cinvoicecompanyphone.Name = "cinvoicecompanyphone";
            // 
            // layoutViewField_colcinvoicecompanyphone1
            // 
            this.layoutViewField_colcinvoicecompanyphone1.EditorPreferredWidth = 219;
            this.layoutViewField_colcinvoicecompanyphone1.Location = new System.Drawing.Point(986, 124);
            this.layoutViewField_colcinvoicecompanyphone1.Name = "layoutViewField_colcinvoicecompanyphone1";
            this.layoutViewField_colcinvoicecompanyphone1.Size = new System.Drawing.Size(268, 24);
            this.layoutViewField_colcinvoicecompanyphone1.TextSize = new System.Drawing.Size(76, 14);
            // 
            // cinvoicecompanyaddr
            // 
            this.cinvoicecompanyaddr.Caption = "开票公司地址";
            this.cinvoicecompanyaddr.CustomizationCaption = "开票公司地址";
            this.cinvoicecompanyaddr.FieldName = "cinvoicecompanyaddr";
            this.cinvoicecompanyaddr.LayoutViewField = this.layoutViewField_colcinvoicecompanyaddr1;
            this.cinvoicecompanyaddr.Name = "cinvoicecompanyaddr";
            // 
            // layoutViewField_colcinvoicecompanyaddr1
            // 
            this.layoutViewField_colcinvoicecompanyaddr1.EditorPreferredWidth = 219;
            this.layoutViewField_colcinvoicecompanyaddr1.Location = new System.Drawing.Point(986, 148);
            this.layoutViewField_colcinvoicecompanyaddr1.Name = "layoutViewField_colcinvoicecompanyaddr1";
            this.layoutViewField_colcinvoicecompanyaddr1.Size = new System.Drawing.Size(268, 24);
            this.layoutViewField_colcinvoicecompanyaddr1.TextSize = new System.Drawing.Size(76, 14);
            // 
            // cinvoicecompanybank
            // 
            this.cinvoicecompanybank.Caption = "开票公司开户行";
            this.cinvoicecompanybank.CustomizationCaption = "开票公司开户行";
            this.cinvoicecompanybank.FieldName = "cinvoicecompanybank";
            this.cinvoicecompanybank.LayoutViewField = this.layoutViewField_colcinvoicecompanybank1;
            this.cinvoicecompanybank.Name = "cinvoicecompanybank";
            // 
            // layoutViewField_colcinvoicecompanybank1
            // 
            this.layoutViewField_colcinvoicecompanybank1.EditorPreferredWidth = 205;
            this.layoutViewField_colcinvoicecompanybank1.Location = new System.Drawing.Point(986, 172);
            this.layoutViewField_colcinvoicecompanybank1.Name = "layoutViewField_colcinvoicecompanybank1";
            this.layoutViewField_colcinvoicecompanybank1.Size = new System.Drawing.Size(268, 24);
            this.layoutViewField_colcinvoicecompanybank1.TextSize = new System.Drawing.Size(88, 14);
            // 
            // cinvoicecompanyaccount
            // 
            this.cinvoicecompanyaccount.Caption = "开票公司银行账号";
            this.cinvoicecompanyaccount.CustomizationCaption = "开票公司银行账号";
            this.cinvoicecompanyaccount.FieldName = "cinvoicecompanyaccount";
            this.cinvoicecompanyaccount.LayoutViewField = this.layoutViewField_colcinvoicecompanyaccount1;
            this.cinvoicecompanyaccount.Name = "cinvoicecompanyaccount";
            // 
            // layoutViewField_colcinvoicecompanyaccount1
            // 
            this.layoutViewField_colcinvoicecompanyaccount1.EditorPreferredWidth = 191;
            this.layoutViewField_colcinvoicecompanyaccount1.Location = new System.Drawing.Point(986, 196);
            this.layoutViewField_colcinvoicecompanyaccount1.Name = "layoutViewField_colcinvoicecompanyaccount1";
            this.layoutViewField_colcinvoicecompanyaccount1.Size = new System.Drawing.Size(268, 45);
            this.layoutViewField_colcinvoicecompanyaccount1.TextSize = new System.Drawing.Size(100, 14);
            // 
            // cCusCode
            // 
            this.cCusCode.Caption = "客户编码";
            this.cCusCode.CustomizationCaption = "客户编码";
            this.cCusCode.FieldName = "cCusCode";
            this.cCusCode.LayoutViewField = this.layoutViewField_colcCusCode1;
            this.cCusCode.Name = "cCusCode";
            // 
            // layoutViewField_colcCusCode1
            // 
            this.layoutViewField_colcCusCode1.EditorPreferredWidth = 23;
            this.layoutViewField_colcCusCode1.Location = new System.Drawing.Point(0, 0);
            this.layoutViewField_colcCusCode1.Name = "layoutViewField_colcCusCode1";
            this.layoutViewField_colcCusCode1.Padding = new DevExpress.XtraLayout.Utils.Padding(1, 1, 1, 1);
            this.layoutViewField_colcCusCode1.Size = new System.Drawing.Size(1059, 237);
            this.layoutViewField_colcCusCode1.Spacing = new DevExpress.XtraLayout.Utils.Padding(2, 2, 2, 2);
            this.layoutViewField_colcCusCode1.TextSize = new System.Drawing.Size(149, 16);
            // 
            // cCusName
            // 
            this.cCusName.Caption = "客户名称";
            this.cCusName.CustomizationCaption = "客户名称";
            this.cCusName.FieldName = "cCusName";
            this.cCusName.LayoutViewField = this.layoutViewField_colcCusName1;
            this.cCusName.Name = "cCusName";
            // 
            // layoutViewField_colcCusName1
            // 
            this.layoutViewField_colcCusName1.EditorPreferredWidth = 23;
            this.layoutViewField_colcCusName1.Location = new System.Drawing.Point(0, 0);
            this.layoutViewField_colcCusName1.Name = "layoutViewField_colcCusName1";
            this.layoutViewField_colcCusName1.Padding = new DevExpress.XtraLayout.Utils.Padding(1, 1, 1, 1);
            this.layoutViewField_colcCusName1.Size = new System.Drawing.Size(1059, 237);
            this.layoutViewField_colcCusName1.Spacing = new DevExpress.XtraLayout.Utils.Padding(2, 2, 2, 2);
            this.layoutViewField_colcCusName1.TextSize = new System.Drawing.Size(149, 16);
            // 
            // cSSName
            // 
            this.cSSName.Caption = "结算类型";
            this.cSSName.CustomizationCaption = "结算类型";
            this.cSSName.FieldName = "cSSName";
            this.cSSName.LayoutViewField = this.layoutViewField_colcSSName1;
            this.cSSName.Name = "cSSName";
            // 
            // layoutViewField_colcSSName1
            // 
            this.layoutViewField_colcSSName1.EditorPreferredWidth = 23;
            this.layoutViewField_colcSSName1.Location = new System.Drawing.Point(0, 0);
            this.layoutViewField_colcSSName1.Name = "layoutViewField_colcSSName1";
            this.layoutViewField_colcSSName1.Padding = new DevExpress.XtraLayout.Utils.Padding(1, 1, 1, 1);
            this.layoutViewField_colcSSName1.Size = new System.Drawing.Size(1059, 237);
            this.layoutViewField_colcSSName1.Spacing = new DevExpress.XtraLayout.Utils.Padding(2, 2, 2, 2);
            this.layoutViewField_colcSSName1.TextSize = new System.Drawing.Size(149, 16);
            // 
            // cshiplot
            // 
            this.cshiplot.Caption = "电商发货号";
            this.cshiplot.CustomizationCaption = "电商发货号";
            this.cshiplot.FieldName = "cshiplot";
            this.cshiplot.LayoutViewField = this.layoutViewField_colcshiplot1;
            this.cshiplot.Name = "cshiplot";
            // 
            // layoutViewField_colcshiplot1
            // 
            this.layoutViewField_colcshiplot1.EditorPreferredWidth = 12;
            this.layoutViewField_colcshiplot1.Location = new System.Drawing.Point(0, 0);
            this.layoutViewField_colcshiplot1.Name = "layoutViewField_colcshiplot1";
            this.layoutViewField_colcshiplot1.Size = new System.Drawing.Size(1059, 237);
            this.layoutViewField_colcshiplot1.TextSize = new System.Drawing.Size(149, 16);
            // 
            // cpicklot
            // 
            this.cpicklot.Caption = "电商拣货号";
            this.cpicklot.CustomizationCaption = "电商拣货号";
            this.cpicklot.FieldName = "cpicklot";
            this.cpicklot.LayoutViewField = this.layoutViewField_colcpicklot1;
            this.cpicklot.Name = "cpicklot";
            // 
            // layoutViewField_colcpicklot1
            // 
            this.layoutViewField_colcpicklot1.EditorPreferredWidth = 12;
            this.layoutViewField_colcpicklot1.Location = new System.Drawing.Point(0, 0);
            this.layoutViewField_colcpicklot1.Name = "layoutViewField_colcpicklot1";
            this.layoutViewField_colcpicklot1.Size = new System.Drawing.Size(1059, 237);
            this.layoutViewField_colcpicklot1.TextSize = new System.Drawing.Size(149, 16);
            // 
            // csorting
            // 
            this.csorting.Caption = "电商分拣号";
            this.csorting.CustomizationCaption = "电商分拣号";
            this.csorting.FieldName = "csorting";
            this.csorting.LayoutViewField = this.layoutViewField_colcsorting1;
            this.csorting.Name = "csorting";
            // 
            // layoutViewField_colcsorting1
            // 
            this.layoutViewField_colcsorting1.EditorPreferredWidth = 12;
            this.layoutViewField_colcsorting1.Location = new System.Drawing.Point(0, 0);
            this.layoutViewField_colcsorting1.Name = "layoutViewField_colcsorting1";
            this.layoutViewField_colcsorting1.Size = new System.Drawing.Size(1059, 237);
            this.layoutViewField_colcsorting1.TextSize = new System.Drawing.Size(149, 16);
            // 
            // bmainorder
            // 
            this.bmainorder.Caption = "是否主订单";
            this.bmainorder.CustomizationCaption = "是否主订单";
            this.bmainorder.FieldName = "bmainorder";
            this.bmainorder.LayoutViewField = this.layoutViewField_colbmainorder1;
            this.bmainorder.Name = "bmainorder";
            // 
            // layoutViewField_colbmainorder1
            // 
            this.layoutViewField_colbmainorder1.EditorPreferredWidth = 12;
            this.layoutViewField_colbmainorder1.Location = new System.Drawing.Point(0, 0);
            this.layoutViewField_colbmainorder1.Name = "layoutViewField_colbmainorder1";
            this.layoutViewField_colbmainorder1.Size = new System.Drawing.Size(1059, 237);
            this.layoutViewField_colbmainorder1.TextSize = new System.Drawing.Size(149, 16);
            // 
            // iprintcount
            // 
            this.iprintcount.Caption = "打印次数";
            this.iprintcount.CustomizationCaption = "打印次数";
            this.iprintcount.FieldName = "iprintcount";
            this.iprintcount.LayoutViewField = this.layoutViewField_coliprintcount1;
            this.iprintcount.Name = "iprintcount";
            // 
            // layoutViewField_coliprintcount1
            // 
            this.layoutViewField_coliprintcount1.EditorPreferredWidth = 12;
            this.layoutViewField_coliprintcount1.Location = new System.Drawing.Point(0, 0);
            this.layoutViewField_coliprintcount1.Name = "layoutViewField_coliprintcount1";
            this.layoutViewField_coliprintcount1.Size = new System.Drawing.Size(1059, 237);
            this.layoutViewField_coliprintcount1.TextSize = new System.Drawing.Size(149, 16);
            // 
            // gridControl1
            // 
            this.gridControl1.ContextMenuStrip = this.contextMenuStrip1;
            this.gridControl1.Cursor = System.Windows.Forms.Cursors.Default;
            this.gridControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gridControl1.Location = new System.Drawing.Point(3, 139);
            this.gridControl1.MainView = this.gridVch_list;
            this.gridControl1.Name = "gridControl1";
            this.gridControl1.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
            this.repositoryItemCheckEdit1,
            this.repositoryItemButtonEdit1});
            this.gridControl1.Size = new System.Drawing.Size(1265, 175);
            this.gridControl1.TabIndex = 0;
            this.gridControl1.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.gridVch_list,
            this.gridVch_body,
            this.gridVch_log,
            this.gridVch_promotion,
            this.layoutView1,
            this.cdVch_base});
            this.gridControl1.FocusedViewChanged += new DevExpress.XtraGrid.ViewFocusEventHandler(this.gridControl1_FocusedViewChanged);
            this.gridControl1.DoubleClick += new System.EventHandler(this.gridControl1_DoubleClick);
            // 
            // contextMenuStrip1
            // 
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            this.contextMenuStrip1.Size = new System.Drawing.Size(61, 4);
            // 
            // gridVch_list
            // 
            this.gridVch_list.Appearance.EvenRow.BackColor = System.Drawing.Color.OldLace;
            this.gridVch_list.Appearance.EvenRow.Options.UseBackColor = true;
            this.gridVch_list.Appearance.FocusedRow.BackColor = System.Drawing.Color.Khaki;
            this.gridVch_list.Appearance.FocusedRow.Options.UseBackColor = true;
            this.gridVch_list.Appearance.OddRow.BackColor = System.Drawing.Color.Cornsilk;
            this.gridVch_list.Appearance.OddRow.Options.UseBackColor = true;
            this.gridVch_list.GridControl = this.gridControl1;
            this.gridVch_list.Name = "gridVch_list";
            this.gridVch_list.OptionsView.EnableAppearanceEvenRow = true;
            this.gridVch_list.OptionsView.EnableAppearanceOddRow = true;
            this.gridVch_list.OptionsView.ShowAutoFilterRow = true;
            this.gridVch_list.OptionsView.ShowGroupPanel = false;
            this.gridVch_list.PopupMenuShowing += new DevExpress.XtraGrid.Views.Grid.PopupMenuShowingEventHandler(this.gridVch_list_PopupMenuShowing);
            this.gridVch_list.CustomColumnDisplayText += new DevExpress.XtraGrid.Views.Base.CustomColumnDisplayTextEventHandler(this.gridVch_list_CustomColumnDisplayText);
            this.gridVch_list.DoubleClick += new System.EventHandler(this.gridList_DoubleClick);
            // 
            // repositoryItemCheckEdit1
            // 
            this.repositoryItemCheckEdit1.AutoHeight = false;
            this.repositoryItemCheckEdit1.Caption = "Check";
            this.repositoryItemCheckEdit1.Name = "repositoryItemCheckEdit1";
            // 
            // repositoryItemButtonEdit1
            // 
            this.repositoryItemButtonEdit1.AutoHeight = false;
            this.repositoryItemButtonEdit1.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton()});
            this.repositoryItemButtonEdit1.Name = "repositoryItemButtonEdit1";
            // 
            // gridVch_body
            // 
            this.gridVch_body.GridControl = this.gridControl1;
            this.gridVch_body.Name = "gridVch_body";
            this.gridVch_body.CustomDrawGroupPanel += new DevExpress.XtraGrid.Views.Base.CustomDrawEventHandler(this.gridVch_body_CustomDrawGroupPanel);
            this.gridVch_body.PopupMenuShowing += new DevExpress.XtraGrid.Views.Grid.PopupMenuShowingEventHandler(this.gridVch_body_PopupMenuShowing);
            this.gridVch_body.KeyDown += new System.Windows.Forms.KeyEventHandler(this.gridVch_body_KeyDown);
            this.gridVch_body.MouseUp += new System.Windows.Forms.MouseEventHandler(this.gridVch_body_MouseUp);
            this.gridVch_body.DoubleClick += new System.EventHandler(this.gridVch_body_DoubleClick);
            // 
            // gridVch_log
            // 
            this.gridVch_log.GridControl = this.gridControl1;
            this.gridVch_log.Name = "gridVch_log";
            this.gridVch_log.OptionsBehavior.AllowAddRows = DevExpress.Utils.DefaultBoolean.False;
            this.gridVch_log.OptionsBehavior.AllowDeleteRows = DevExpress.Utils.DefaultBoolean.False;
            this.gridVch_log.OptionsBehavior.Editable = false;
            this.gridVch_log.OptionsBehavior.ReadOnly = true;
            this.gridVch_log.VertScrollVisibility = DevExpress.XtraGrid.Views.Base.ScrollVisibility.Never;
            this.gridVch_log.KeyDown += new System.Windows.Forms.KeyEventHandler(this.gridVch_log_KeyDown);
            // 
            // gridVch_promotion
            // 
            this.gridVch_promotion.GridControl = this.gridControl1;
            this.gridVch_promotion.Name = "gridVch_promotion";
            this.gridVch_promotion.OptionsBehavior.AllowAddRows = DevExpress.Utils.DefaultBoolean.False;
            this.gridVch_promotion.OptionsBehavior.AllowDeleteRows = DevExpress.Utils.DefaultBoolean.False;
            this.gridVch_promotion.OptionsBehavior.Editable = false;
            this.gridVch_promotion.OptionsBehavior.ReadOnly = true;
            this.gridVch_promotion.VertScrollVisibility = DevExpress.XtraGrid.Views.Base.ScrollVisibility.Never;
            this.gridVch_promotion.KeyDown += new System.Windows.Forms.KeyEventHandler(this.gridVch_promotion_KeyDown);
            // 
            // layoutView1
            // 
            this.layoutView1.GridControl = this.gridControl1;
            this.layoutView1.Name = "layoutView1";
            this.layoutView1.TemplateCard = this.layoutViewCard2;
            // 
            // layoutViewCard2
            // 
            this.layoutViewCard2.HeaderButtonsLocation = DevExpress.Utils.GroupElementLocation.AfterText;
            this.layoutViewCard2.Name = "layoutViewTemplateCard";
            // 
            // layoutViewCard1
            // 
            this.layoutViewCard1.CustomizationFormText = "TemplateCard";
            this.layoutViewCard1.GroupBordersVisible = false;
            this.layoutViewCard1.HeaderButtonsLocation = DevExpress.Utils.GroupElementLocation.AfterText;
            this.layoutViewCard1.Items.AddRange(new DevExpress.XtraLayout.BaseLayoutItem[] {
            this.layoutViewField_colcreated1,
            this.layoutViewField_colsysStatus1,
            this.item1,
            this.layoutViewField_colcTradeCode1,
            this.layoutViewField_colcEBPlatform1,
            this.layoutViewField_colcShopName1,
            this.layoutViewField_coltid1,
            this.layoutViewField_colbuyer_nick1,
            this.layoutViewField_colpay_time1,
            this.layoutViewField_colstatus1,
            this.layoutViewField_colbuyer_message1,
            this.layoutViewField_colseller_memo1,
            this.layoutViewField_coltrade_memo1,
            this.layoutViewField_coltype1,
            this.layoutViewField_colcFenxiaoType1,
            this.layoutViewField_colcSOCode1,
            this.layoutViewField_colreceiver_mobile1,
            this.layoutViewField_colreceiver_state1,
            this.layoutViewField_colreceiver_city1,
            this.layoutViewField_colreceiver_district1,
            this.layoutViewField_colreceiver_address1,
            this.layoutViewField_colshipping_type1,
            this.layoutViewField_colreceiver_name1,
            this.layoutViewField_colcExpressCoName1,
            this.layoutViewField_colcExpressCode1,
            this.item2,
            this.layoutViewField_colrefund_fee1,
            this.layoutViewField_colnum1,
            this.layoutViewField_coltotal_fee1,
            this.layoutViewField_coldiscount_fee1,
            this.layoutViewField_coladjust_fee1,
            this.layoutViewField_colpost_fee1,
            this.layoutViewField_colpayment1,
            this.layoutViewField_colrefund_num1,
            this.item3,
            this.layoutViewField_colcAPBillCode1,
            this.layoutViewField_colcShipCode1,
            this.layoutViewField_coliweight1,
            this.layoutViewField_colisInvoice1,
            this.layoutViewField_coliinvoicetype1,
            this.layoutViewField_colinvoice_name1,
            this.layoutViewField_colcinvoicecompanybank1,
            this.layoutViewField_colcInvoiceCode1,
            this.layoutViewField_colcinvoicetaxpayernum1,
            this.layoutViewField_colcinvoicecompanyphone1,
            this.layoutViewField_colcinvoicecompanyaddr1,
            this.layoutViewField_colcinvoicecompanyaccount1,
            this.item4,
            this.item5,
            this.item6,
            this.item7,
            this.item8,
            this.item10,
            this.layoutViewField_colcShipMode1});
            this.layoutViewCard1.Name = "layoutViewCard1";
            this.layoutViewCard1.OptionsItemText.TextToControlDistance = 0;
            this.layoutViewCard1.Padding = new DevExpress.XtraLayout.Utils.Padding(1, 1, 1, 1);
            this.layoutViewCard1.Text = "TemplateCard";
            this.layoutViewCard1.TextLocation = DevExpress.Utils.Locations.Left;
            // 
            // item1
            // 
            this.item1.AllowHotTrack = false;
            this.item1.CustomizationFormText = "item1";
            this.item1.Location = new System.Drawing.Point(238, 0);
            this.item1.Name = "item1";
            this.item1.Size = new System.Drawing.Size(2, 241);
            // 
            // item2
            // 
            this.item2.AllowHotTrack = false;
            this.item2.CustomizationFormText = "item2";
            this.item2.Location = new System.Drawing.Point(716, 0);
            this.item2.Name = "item2";
            this.item2.Size = new System.Drawing.Size(2, 241);
            // 
            // item3
            // 
            this.item3.AllowHotTrack = false;
            this.item3.CustomizationFormText = "item3";
            this.item3.Location = new System.Drawing.Point(481, 0);
            this.item3.Name = "item3";
            this.item3.Size = new System.Drawing.Size(2, 241);
            // 
            // item4
            // 
            this.item4.AllowHotTrack = false;
            this.item4.CustomizationFormText = "item4";
            this.item4.Location = new System.Drawing.Point(226, 0);
            this.item4.Name = "item4";
            this.item4.Size = new System.Drawing.Size(12, 241);
            this.item4.TextSize = new System.Drawing.Size(0, 0);
            // 
            // item5
            // 
            this.item5.AllowHotTrack = false;
            this.item5.CustomizationFormText = "item5";
            this.item5.Location = new System.Drawing.Point(974, 0);
            this.item5.Name = "item5";
            this.item5.Size = new System.Drawing.Size(10, 241);
            this.item5.TextSize = new System.Drawing.Size(0, 0);
            // 
            // item6
            // 
            this.item6.AllowHotTrack = false;
            this.item6.CustomizationFormText = "item6";
            this.item6.Location = new System.Drawing.Point(1254, 0);
            this.item6.Name = "item6";
            this.item6.Size = new System.Drawing.Size(12, 241);
            this.item6.TextSize = new System.Drawing.Size(0, 0);
            // 
            // item7
            // 
            this.item7.AllowHotTrack = false;
            this.item7.CustomizationFormText = "item7";
            this.item7.Location = new System.Drawing.Point(469, 0);
            this.item7.Name = "item7";
            this.item7.Size = new System.Drawing.Size(12, 241);
            this.item7.TextSize = new System.Drawing.Size(0, 0);
            // 
            // item8
            // 
            this.item8.AllowHotTrack = false;
            this.item8.CustomizationFormText = "item8";
            this.item8.Location = new System.Drawing.Point(706, 0);
            this.item8.Name = "item8";
            this.item8.Size = new System.Drawing.Size(10, 241);
            this.item8.TextSize = new System.Drawing.Size(0, 0);
            // 
            // item10
            // 
            this.item10.AllowHotTrack = false;
            this.item10.CustomizationFormText = "item10";
            this.item10.Location = new System.Drawing.Point(984, 0);
            this.item10.Name = "item10";
            this.item10.Size = new System.Drawing.Size(2, 241);
            // 
            // MenuBatModHead
            // 
            this.MenuBatModHead.Name = "MenuBatModHead";
            this.MenuBatModHead.Size = new System.Drawing.Size(32, 19);
            // 
            // MenuBatModBody
            // 
            this.MenuBatModBody.Name = "MenuBatModBody";
            this.MenuBatModBody.Size = new System.Drawing.Size(32, 19);
            // 
            // MenuLock
            // 
            this.MenuLock.Name = "MenuLock";
            this.MenuLock.Size = new System.Drawing.Size(32, 19);
            // 
            // MenuUnLock
            // 
            this.MenuUnLock.Name = "MenuUnLock";
            this.MenuUnLock.Size = new System.Drawing.Size(32, 19);
            // 
            // MenuReCalcWeight
            // 
            this.MenuReCalcWeight.Name = "MenuReCalcWeight";
            this.MenuReCalcWeight.Size = new System.Drawing.Size(32, 19);
            // 
            // MenuUnShipLot
            // 
            this.MenuUnShipLot.Name = "MenuUnShipLot";
            this.MenuUnShipLot.Size = new System.Drawing.Size(32, 19);
            // 
            // MenuAutoBatch
            // 
            this.MenuAutoBatch.Name = "MenuAutoBatch";
            this.MenuAutoBatch.Size = new System.Drawing.Size(32, 19);
            // 
            // MenuAutoPosition
            // 
            this.MenuAutoPosition.Name = "MenuAutoPosition";
            this.MenuAutoPosition.Size = new System.Drawing.Size(32, 19);
            // 
            // imageList1
            // 
            this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
            this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList1.Images.SetKeyName(0, "flag_red.png");
            this.imageList1.Images.SetKeyName(1, "flag_yellow.png");
            this.imageList1.Images.SetKeyName(2, "flag_green.png");
            this.imageList1.Images.SetKeyName(3, "flag_blue.png");
            this.imageList1.Images.SetKeyName(4, "flag_violet.png");
            this.imageList1.Images.SetKeyName(5, "pic_red.png");
            this.imageList1.Images.SetKeyName(6, "pic_yellow.png");
            this.imageList1.Images.SetKeyName(7, "pic_violet.png");
            // 
            // bdnInfo
            // 
            this.bdnInfo.AddNewItem = null;
            this.bdnInfo.CountItem = null;
            this.bdnInfo.CountItemFormat = "/{0}";
            this.bdnInfo.DeleteItem = null;
            this.bdnInfo.Dock = System.Windows.Forms.DockStyle.Fill;
            this.bdnInfo.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripSeparator1,
            this.tslblLastPage,
            this.tslblNext,
            this.tslblPrevious,
            this.tslblFirstPage,
            this.toolStripSeparator2,
            this.toolStripLabel6,
            this.tsTxtCurrentPage,
            this.toolStripLabel5,
            this.toolStripSeparator4,
            this.toolStripLabel8,
            this.tsTxtPageRows,
            this.toolStripLabel7,
            this.toolStripSeparator3,
            this.tslblTotalPages,
            this.toolStripSeparator5,
            this.tslblTotalRows,
            this.toolStripSeparator6,
            this.toolStripSelectCount});
            this.bdnInfo.Location = new System.Drawing.Point(0, 317);
            this.bdnInfo.MoveFirstItem = null;
            this.bdnInfo.MoveLastItem = null;
            this.bdnInfo.MoveNextItem = null;
            this.bdnInfo.MovePreviousItem = null;
            this.bdnInfo.Name = "bdnInfo";
            this.bdnInfo.PositionItem = null;
            this.bdnInfo.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.bdnInfo.Size = new System.Drawing.Size(1271, 23);
            this.bdnInfo.TabIndex = 5;
            this.bdnInfo.Text = "bindingNavigator1";
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(6, 23);
            // 
            // tslblLastPage
            // 
            this.tslblLastPage.IsLink = true;
            this.tslblLastPage.Name = "tslblLastPage";
            this.tslblLastPage.Size = new System.Drawing.Size(29, 20);
            this.tslblLastPage.Text = "末页";
            this.tslblLastPage.Click += new System.EventHandler(this.tslblLastPage_Click);
            // 
            // tslblNext
            // 
            this.tslblNext.IsLink = true;
            this.tslblNext.Name = "tslblNext";
            this.tslblNext.Size = new System.Drawing.Size(41, 20);
            this.tslblNext.Text = "下一页";
            this.tslblNext.Click += new System.EventHandler(this.tslblNext_Click);
            // 
            // tslblPrevious
            // 
            this.tslblPrevious.IsLink = true;
            this.tslblPrevious.Name = "tslblPrevious";
            this.tslblPrevious.Size = new System.Drawing.Size(41, 20);
            this.tslblPrevious.Text = "上一页";
            this.tslblPrevious.Click += new System.EventHandler(this.tslblPrevious_Click);
            // 
            // tslblFirstPage
            // 
            this.tslblFirstPage.IsLink = true;
            this.tslblFirstPage.Name = "tslblFirstPage";
            this.tslblFirstPage.Size = new System.Drawing.Size(29, 20);
            this.tslblFirstPage.Text = "首页";
            this.tslblFirstPage.Click += new System.EventHandler(this.tslblFirstPage_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new System.Drawing.Size(6, 23);
            // 
            // toolStripLabel6
            // 
            this.toolStripLabel6.Name = "toolStripLabel6";
            this.toolStripLabel6.Size = new System.Drawing.Size(17, 20);
            this.toolStripLabel6.Text = "页";
            // 
            // tsTxtCurrentPage
            // 
            this.tsTxtCurrentPage.Name = "tsTxtCurrentPage";
            this.tsTxtCurrentPage.Size = new System.Drawing.Size(49, 23);
            this.tsTxtCurrentPage.Validating += new System.ComponentModel.CancelEventHandler(this.tsTxtCurrentPage_Validating);
            this.tsTxtCurrentPage.Click += new System.EventHandler(this.tsTxtCurrentPage_Click);
            this.tsTxtCurrentPage.TextBox.TextChanged += new System.EventHandler(this.tsTxtCurrentPage_TextChanged);
            // 
            // toolStripLabel5
            // 
            this.toolStripLabel5.Name = "toolStripLabel5";
            this.toolStripLabel5.Size = new System.Drawing.Size(29, 20);
            this.toolStripLabel5.Text = "当前";
            // 
            // toolStripSeparator4
            // 
            this.toolStripSeparator4.Name = "toolStripSeparator4";
            this.toolStripSeparator4.Size = new System.Drawing.Size(6, 23);
            // 
            // toolStripLabel8
            // 
            this.toolStripLabel8.Name = "toolStripLabel8";
            this.toolStripLabel8.Size = new System.Drawing.Size(17, 20);
            this.toolStripLabel8.Text = "行";
            // 
            // tsTxtPageRows
            // 
            this.tsTxtPageRows.Name = "tsTxtPageRows";
            this.tsTxtPageRows.Size = new System.Drawing.Size(49, 23);
            this.tsTxtPageRows.Validating += new System.ComponentModel.CancelEventHandler(this.tsTxtPageRows_Validating);
            this.tsTxtPageRows.Click += new System.EventHandler(this.tsTxtPageRows_Click);
            // 
            // toolStripLabel7
            // 
            this.toolStripLabel7.Name = "toolStripLabel7";
            this.toolStripLabel7.Size = new System.Drawing.Size(29, 20);
            this.toolStripLabel7.Text = "每页";
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            this.toolStripSeparator3.Size = new System.Drawing.Size(6, 23);
            // 
            // tslblTotalPages
            // 
            this.tslblTotalPages.Name = "tslblTotalPages";
            this.tslblTotalPages.Size = new System.Drawing.Size(47, 20);
            this.tslblTotalPages.Tag = "共{0}页";
            this.tslblTotalPages.Text = "共{0}页";
            // 
            // toolStripSeparator5
            // 
            this.toolStripSeparator5.Name = "toolStripSeparator5";
            this.toolStripSeparator5.Size = new System.Drawing.Size(6, 23);
            // 
            // tslblTotalRows
            // 
            this.tslblTotalRows.Name = "tslblTotalRows";
            this.tslblTotalRows.Size = new System.Drawing.Size(47, 20);
            this.tslblTotalRows.Text = "共{0}行";
            // 
            // toolStripSeparator6
            // 
            this.toolStripSeparator6.Name = "toolStripSeparator6";
            this.toolStripSeparator6.Size = new System.Drawing.Size(6, 23);
            // 
            // toolStripSelectCount
            // 
            this.toolStripSelectCount.Name = "toolStripSelectCount";
            this.toolStripSelectCount.Size = new System.Drawing.Size(95, 20);
            this.toolStripSelectCount.Text = "已选择{0}条记录";
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 1;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.Controls.Add(this.gridControl1, 0, 2);
            this.tableLayoutPanel1.Controls.Add(this.bdnInfo, 0, 3);
            this.tableLayoutPanel1.Controls.Add(this.ebFilterCtrl1, 0, 1);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel1.Margin = new System.Windows.Forms.Padding(1);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 4;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 19F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 117F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 23F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(1271, 340);
            this.tableLayoutPanel1.TabIndex = 13;
            // 
            // ebFilterCtrl1
            // 
            this.ebFilterCtrl1.batchSearchType = null;
            this.ebFilterCtrl1.CellCaptionWidth = 0;
            this.ebFilterCtrl1.CellEditorWidth = 0;
            this.ebFilterCtrl1.CellMarginWidth = 0;
            this.ebFilterCtrl1.DataUrl = null;
            this.ebFilterCtrl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ebFilterCtrl1.FilterId = null;
            this.ebFilterCtrl1.IsNeedSaveLastInput = false;
            this.ebFilterCtrl1.isNotShowBtnClear = false;
            this.ebFilterCtrl1.IsShowAdvCodition = true;
            this.ebFilterCtrl1.IsShowBatchSearchButton = true;
            this.ebFilterCtrl1.IsShowSearchButton = true;
            this.ebFilterCtrl1.IsShowSolution = true;
            this.ebFilterCtrl1.Location = new System.Drawing.Point(1, 20);
            this.ebFilterCtrl1.m_Helper = null;
            this.ebFilterCtrl1.Margin = new System.Windows.Forms.Padding(1);
            this.ebFilterCtrl1.Name = "ebFilterCtrl1";
            this.ebFilterCtrl1.Size = new System.Drawing.Size(1269, 138);
            this.ebFilterCtrl1.TabIndex = 11;
            this.ebFilterCtrl1.SearchClick += new SelsaRo.U8.OrderCenter.EBFilter.EBFilterCtrl.SearchClickHandler(this.ebFilterCtrl1_SearchClick);
            // 
            // splitContainerControl1
            // 
            this.splitContainerControl1.CollapsePanel = DevExpress.XtraEditors.SplitCollapsePanel.Panel2;
            this.splitContainerControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainerControl1.Horizontal = false;
            this.splitContainerControl1.Location = new System.Drawing.Point(0, 0);
            this.splitContainerControl1.Name = "splitContainerControl1";
            this.splitContainerControl1.Panel1.Controls.Add(this.tableLayoutPanel1);
            this.splitContainerControl1.Panel1.Text = "Panel1";
            this.splitContainerControl1.Panel2.Controls.Add(this.panelControl2);
            this.splitContainerControl1.Panel2.Text = "Panel2";
            this.splitContainerControl1.Size = new System.Drawing.Size(1271, 626);
            this.splitContainerControl1.SplitterPosition = 340;
            this.splitContainerControl1.TabIndex = 14;
            this.splitContainerControl1.Text = "splitContainerControl1";
            this.splitContainerControl1.SplitGroupPanelCollapsed += new DevExpress.XtraEditors.SplitGroupPanelCollapsedEventHandler(this.splitContainerControl1_SplitGroupPanelCollapsed);
            // 
            // panelControl2
            // 
            this.panelControl2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelControl2.Location = new System.Drawing.Point(0, 0);
            this.panelControl2.Name = "panelControl2";
            this.panelControl2.Size = new System.Drawing.Size(1271, 281);
            this.panelControl2.TabIndex = 0;
            // 
            // FrmYD
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 14F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1271, 626);
            this.Controls.Add(this.splitContainerControl1);
            this.Name = "FrmYD";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "电商单据列表示例";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FrmDemo_FormClosing);
            this.Resize += new System.EventHandler(this.FrmDemo_Resize);
            ((System.ComponentModel.ISupportInitialize)(this.cdVch_base)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutViewField_colautoid1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutViewField_colcEBPlatform1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutViewField_colcShopName1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutViewField_coltid1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutViewField_colcTradeCode1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutViewField_colbuyer_nick1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutViewField_colcreated1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutViewField_colpay_time1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutViewField_colsysStatus1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutViewField_colstatus1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutViewField_colbuyer_message1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutViewField_colseller_memo1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutViewField_coltrade_memo1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutViewField_coltype1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutViewField_colcShipMode1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutViewField_colcFenxiaoType1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutViewField_colcSOCode1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutViewField_colcShipCode1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutViewField_colcAPBillCode1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutViewField_colnum1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutViewField_coltotal_fee1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutViewField_coldiscount_fee1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutViewField_coladjust_fee1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutViewField_colpost_fee1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutViewField_colpayment1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutViewField_colrefund_num1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutViewField_colrefund_fee1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutViewField_coliweight1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutViewField_colshipping_type1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutViewField_colcExpressCoName1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutViewField_colcExpressCode1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutViewField_colreceiver_name1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutViewField_colreceiver_mobile1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutViewField_colreceiver_state1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutViewField_colreceiver_city1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutViewField_colreceiver_district1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutViewField_colreceiver_address1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutViewField_colreceiver_phone1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutViewField_colisInvoice1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutViewField_coliinvoicetype1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutViewField_colinvoice_name1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutViewField_colcInvoiceCode1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutViewField_colcinvoicetaxpayernum1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutViewField_colcinvoicecompanyphone1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutViewField_colcinvoicecompanyaddr1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutViewField_colcinvoicecompanybank1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutViewField_colcinvoicecompanyaccount1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutViewField_colcCusCode1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutViewField_colcCusName1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutViewField_colcSSName1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutViewField_colcshiplot1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutViewField_colcpicklot1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutViewField_colcsorting1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutViewField_colbmainorder1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutViewField_coliprintcount1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridControl1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridVch_list)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemCheckEdit1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemButtonEdit1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridVch_body)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridVch_log)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridVch_promotion)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutView1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutViewCard2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutViewCard1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.item1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.item2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.item3)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.item4)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.item5)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.item6)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.item7)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.item8)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.item10)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.bdsInfo)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.bdnInfo)).EndInit();
            this.bdnInfo.ResumeLayout(false);
            this.bdnInfo.PerformLayout();
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainerControl1)).EndInit();
            this.splitContainerControl1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.panelControl2)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion
    }
}
