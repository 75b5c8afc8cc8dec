/*
 * Dialog that gathers order-download filter criteria from an embedded EBFilterCtrl and hands them
 * back to the caller through public properties. The caller sets _oriUrl and FilterId before the
 * form is shown, because the filter control reads both when it loads. Confirm copies each filter
 * cell's value into a property, chosen by the cell's editor name, and then validates the result.
 * Only a passing confirm closes the form with bclosed true, while cancel closes it with bclosed
 * false. The caller can then read bclosed and the criteria properties.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using SelsaRo.U8.OrderCenter.EBFilter;


namespace SelsaRo.U8.OrderCenter.Portal
{
   public partial  class frmDownload : Form
    {
        /// <summary>
        /// Shop codes from the "shopref" cell; becomes an empty list when that cell has no
        /// selection.
        /// </summary>
        private List<string> _cShopid;
        private string _cShopname;
        private string _start_created;
        private string _end_created;
        private string _Buyer_nike;
        private string _tid;
        private string _cEBPlatform;
        private string _status;

        /// <summary>
        /// Backing field for bclosed, which tells the caller whether the form closed through a
        /// successful confirm.
        /// </summary>
        private bool _bclosed;
        /// <summary>
        /// Passed to the filter control as its DataUrl when the control loads.
        /// </summary>
        public string _oriUrl { get; set; }
        /// <summary>
        /// 布局的Guid
        /// </summary>
        public string FilterId { get; set; }
        public frmDownload()
        {
            InitializeComponent();  
        }
        public List<string> cShopid
        {
            get { return _cShopid; }
            set { _cShopid = value; }
        }
        /// <summary>
        /// 店铺名称
        /// </summary>
        public string cShopname
        {
            get { return _cShopname; }
            set { _cShopname = value; }
        }
        /// <summary>
        /// 下载订单的开始时间
        /// </summary>
        public string start_created
        {
            get { return _start_created; }
            set { _start_created = value; }
        }
        /// <summary>
        /// 下载订单的结束时间
        /// </summary>
        public string end_created
        {
            get { return _end_created; }
            set { _end_created = value; }
        }
        /// <summary>
        /// 买家昵称
        /// </summary>
        public string Buyer_nike
        {
            get { return _Buyer_nike; }
            set { _Buyer_nike = value; }
        }
        /// <summary>
        /// 网店交易编码
        /// </summary>
        public string tid
        {
            get { return _tid; }
            set { _tid = value; }
        }
          /// <summary>
        /// 电商平台
        /// </summary>
        public string cEBPlatform
        {
            get { return _cEBPlatform; }
            set { _cEBPlatform = value; }
        }
        /// <summary>
        /// 订单状态
        /// </summary>
        public string status
        {
            get { return _status; }
            set { _status = value; }
        }
        public bool bclosed
        {
            get { return _bclosed; }
            set { _bclosed = value; }
        }
        private void ebFilterCtrl1_Load(object sender, EventArgs e)
        {
            // These settings override the designer values (saving last input on, solution panel
            // off), and Init runs last so it sees all of them.
            ebFilterCtrl1.DataUrl = _oriUrl;
            ebFilterCtrl1.FilterId = FilterId;
            ebFilterCtrl1.IsShowAdvCodition = false;
            ebFilterCtrl1.IsNeedSaveLastInput = true;
            ebFilterCtrl1.IsShowSolution = false;
            ebFilterCtrl1.m_Helper = PubFuncYH.helper;
            ebFilterCtrl1.Init();
        }
        /// <summary>
        /// 点击确定按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void button1_Click(object sender, EventArgs e)
        {
          string  cname = "", cvalue = "", tname = "", tcode = "", sTextStart = "", sTextEnd = "";
          // Each cell sets only the property matching its EdtName, and cells with any other editor
          // name are ignored.
          foreach (HeadCell cell in ebFilterCtrl1.DicCells.Values) {
              PubFuncFlt.GetValueAndText(cell, out cname, out cvalue, out tname, out tcode, out sTextStart,
                  out sTextEnd);
               if (cell.cellInfo.EdtName == "shopref")
               {
                   // Reset for every shopref cell so that an empty selection leaves Count at 0 for
                   // the later check.
                   cShopid = new List<string>();
                   if (!string.IsNullOrWhiteSpace(sTextStart))
                   {
                       // A comma-separated value such as "S01,S02" becomes the list ["S01","S02"].
                       var shopcodes = sTextStart.Split(",".ToCharArray());
                       cShopid = shopcodes.ToList();
                   }
                   
                   cShopname = tname;
               }
               else if (cell.cellInfo.EdtName == "created") {
                   start_created = sTextStart;
                   end_created = sTextEnd;
               }
               else if (cell.cellInfo.EdtName == "buyer_nick") {
                   Buyer_nike = sTextStart;
               }
               else if (cell.cellInfo.EdtName == "tid") {
                   tid = sTextStart;
               }
               else if (cell.cellInfo.EdtName == "cEBPlatform")
               {
                   // The "nodata" value is treated as no platform chosen, which stores an empty
                   // string.
                   if (sTextStart == "nodata")
                   {
                       cEBPlatform = "";
                   }
                   else {
                       cEBPlatform = sTextStart;
                   }
               }
              else if (cell.cellInfo.EdtName == "status")
               {
                   // Each of these values, "nodata", "1", an empty string or a single space,
                   // clears the status filter by storing an empty string.
                   if (sTextStart == "nodata" || sTextStart == "1" || sTextStart == ""||sTextStart==" ") {
                       status = "";
                   }
                   else {
                       status =sTextStart;
                   }
               }
             
          }
           
            // This first check accepts the listed platform codes and also the Chinese platform
            // names, so a name such as "淘宝商城" gets past it.
            if (cEBPlatform!="" &&cEBPlatform!="jingdong" && cEBPlatform != "TOP" && cEBPlatform != "paipai" && cEBPlatform != "dangdang" && cEBPlatform != "YHD" && cEBPlatform != "suning" && cEBPlatform != "yilian" && cEBPlatform != "jumei" && cEBPlatform != "udh" && cEBPlatform != "umall" && cEBPlatform != "vip" && cEBPlatform != "mls" && cEBPlatform != "alibaba" && cEBPlatform != "淘宝商城" && cEBPlatform != "京东商城" && cEBPlatform != "一号店" && cEBPlatform != "亚马逊" && cEBPlatform != "当当" && cEBPlatform != "拍拍" && cEBPlatform != "易迅" && cEBPlatform != "易联" && cEBPlatform != "自建网站" && cEBPlatform != "聚美优品" && cEBPlatform != "U订货" && cEBPlatform != "唯品会" && cEBPlatform != "飞牛商城" && cEBPlatform != "美丽说" && cEBPlatform != "U商城" && cEBPlatform != "贝贝网" && cEBPlatform!="苏宁易购" && cEBPlatform != "阿里巴巴")
            {
                MessageBox.Show("所在电商平台暂时不支持订单下载");
            }
            else if (cShopid.Count <= 0 && cEBPlatform == "") {
                MessageBox.Show("电商平台和店铺不能同时为空！");
            }
            else if (start_created == "" || end_created == "")
            {
                   MessageBox.Show("请选择要下载的起始交易时间");
            }
            else{
                // The dates are compared as parsed DateTime values rather than as strings.
                if(DateTime.Parse(start_created)>DateTime.Parse(end_created)){
                    MessageBox.Show("起止时间设置错误，请重新设置");
                }
                else
                {
                    // This second check allows only the code values, so a Chinese name that passed
                    // the first check is rejected here with the same message.
                    if (cEBPlatform != "" && cEBPlatform != "jingdong" && cEBPlatform != "TOP" && cEBPlatform != "paipai" && cEBPlatform != "dangdang" && cEBPlatform != "YHD" && cEBPlatform != "suning" && cEBPlatform != "yilian" && cEBPlatform != "jumei" && cEBPlatform != "udh" && cEBPlatform != "umall" && cEBPlatform != "vip" && cEBPlatform != "mls" && cEBPlatform != "alibaba")
                    {
                        MessageBox.Show("所在电商平台暂时不支持订单下载");
                    }
                    else {
                        // When shops and a platform are both given, the platform is cleared and
                        // the shop list alone drives the download.
                        if (cEBPlatform != "" && cShopid.Count > 0) {
                            cEBPlatform = "";
                        }
                        this.Close();
                        // Set only on this path, after every check has passed.
                        bclosed = true;
                    }
                }             
            }
        }
        /// <summary>
        /// 关闭窗体
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void frmDoenload_FormClosed(object sender, FormClosingEventArgs e)
        {
            this.DialogResult = DialogResult.OK;
        }
        /// <summary>
        /// 点击取消按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void button2_Click(object sender, EventArgs e)
        {
            this.Close();
            // Marks the close as a cancel, so the caller can tell it apart from a confirmed close.
            bclosed = false;
        }
    }
}
