/*
 * A DevExpress user control that hosts a toolbar: a bar manager with one top bar, four dock
 * controls for the edges, and an image collection. Public properties and fields hold the settings
 * a host form supplies, such as the data link, form code, session key, HTTP helper, permission
 * codes and the admin flag.
 */
using DevExpress.Utils;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using SelsaRo.U8.OrderCenter.HttpHelper;
namespace SelsaRo.U8.OrderCenter
{
    /// <summary>
    /// 通用工具栏
    /// </summary>
    public partial class RibbonToolBar : DevExpress.XtraEditors.XtraUserControl
    {
        /// <summary>
        /// Handlers of this type get the bar item click arguments plus a text value and a
        /// DataTable.
        /// </summary>
        public delegate void selectibutton(object sender, DevExpress.XtraBars.ItemClickEventArgs e,string text,DataTable dt);
        /// <summary>
        /// 数据链接
        /// </summary>
        public string dataUrl { get; set; }
        /// <summary>
        /// 枚举类型
        /// </summary>
        public string enumType { get; set; }
        /// <summary>
        /// 过滤按钮名称
        /// </summary>
        public string btnfilter { get; set; }
        /// <summary>
        /// 功能菜单号cFormCode
        /// </summary>
        public string cFormCode { get; set; }
        /// <summary>
        /// 项目的SessionKey
        /// </summary>
        public string SessionKey { get; set; }

        /// <summary>
        /// HTTP请求帮助类
        /// </summary>
        public HttpHelper.HttpHelper helper { get; set; }

        /// <summary>
        /// 当前打开的子窗体页面名称
        /// </summary>
        public string cPageName { get; set; }  
        /// <summary>
        /// 是否能修改
        /// </summary>
        public bool bEnableModify { get; set; }

        /// <summary>
        /// 所有权限编码
        /// </summary>
        public List<string> authCodes;
        /// <summary>
        /// 是否设置管理员按钮
        /// </summary>
        public bool bAdmin=false;

        private DevExpress.Utils.ImageCollection imageCollection1;
        /// <summary>
        /// barMain owns barTop, and the four BarDockControl fields are the areas where its bars can
        /// dock.
        /// </summary>
        private DevExpress.XtraBars.BarManager barMain;
        private DevExpress.XtraBars.Bar barTop;
        private DevExpress.XtraBars.BarDockControl barDockControlTop;
        private DevExpress.XtraBars.BarDockControl barDockControlBottom;
        private DevExpress.XtraBars.BarDockControl barDockControlLeft;
        private DevExpress.XtraBars.BarDockControl barDockControlRight;
        private System.ComponentModel.IContainer components = null;

        public RibbonToolBar()
        {
            // None of the public settings are set here, so they stay null or false until the host
            // assigns them after construction.
            InitializeComponent();
           
        }

        /// <summary>
        /// This stays null until a handler subscribes, so any code that raises it must check for
        /// null first.
        /// </summary>
        public event DevExpress.XtraBars.ItemClickEventHandler ItemCommonClick;

    }
}
