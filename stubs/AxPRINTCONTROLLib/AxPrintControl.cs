// 替身(stand-in)：ActiveX 打印控件 AxPRINTCONTROLLib.AxPrintControl（COM，不可得），普通 Control。
// 只提供本系统调用的成员；不按样式排版，打印、预览时把数据原文按行打印出来，页面设置用系统的页面设置对话框。
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Printing;
using System.Windows.Forms;

namespace AxPRINTCONTROLLib
{
    public delegate void _DPrintControlEvents_SettingChangedEventHandler(object sender, _DPrintControlEvents_SettingChangedEvent e);
    public delegate void _DPrintControlEvents_PressOKEventHandler(object sender, _DPrintControlEvents_PressOKEvent e);

    /// <summary>
    /// 打印设置改变：varLocalSettings为设置的xml片段
    /// </summary>
    public class _DPrintControlEvents_SettingChangedEvent
    {
        public object varLocalSettings;
        public _DPrintControlEvents_SettingChangedEvent(object varLocalSettings) { this.varLocalSettings = varLocalSettings; }
    }

    /// <summary>
    /// 打印设置确定：varLocalSettings为设置的xml片段
    /// </summary>
    public class _DPrintControlEvents_PressOKEvent
    {
        public object varLocalSettings;
        public _DPrintControlEvents_PressOKEvent(object varLocalSettings) { this.varLocalSettings = varLocalSettings; }
    }

    public class AxPrintControl : Control, ISupportInitialize
    {
        private string dataXml = "";
        private readonly PageSettings pageSettings = new PageSettings();

        public event _DPrintControlEvents_SettingChangedEventHandler SettingChanged;
        public event _DPrintControlEvents_PressOKEventHandler PressOK;

        /// <summary>
        /// 设计器保存的控件状态，这里只保存不使用
        /// </summary>
        public AxHost.State OcxState { get; set; }

        /// <summary>
        /// 是否允许保存设置
        /// </summary>
        public bool EnableSave { get; set; }

        /// <summary>
        /// 设置要打印的数据与样式
        /// </summary>
        public void SetDataStyleXML(string dataXml, bool bDataFile, string styleXml, bool bStyleFile, string styleName)
        {
            this.dataXml = dataXml ?? "";
        }

        /// <summary>
        /// 页面设置，确定后以“纸张设置”xml片段通知
        /// </summary>
        public void PageSetup()
        {
            using (PageSetupDialog dlg = new PageSetupDialog())
            {
                dlg.PageSettings = pageSettings;
                if (dlg.ShowDialog() != DialogResult.OK)
                    return;
            }
            string settings = "<纸张设置 宽度=\"" + pageSettings.PaperSize.Width + "\" 高度=\"" + pageSettings.PaperSize.Height + "\" 横向=\"" + pageSettings.Landscape + "\"/>";
            SettingChanged?.Invoke(this, new _DPrintControlEvents_SettingChangedEvent(settings));
            PressOK?.Invoke(this, new _DPrintControlEvents_PressOKEvent(settings));
        }

        /// <summary>
        /// 打印预览
        /// </summary>
        public void PrintPreview()
        {
            using (PrintPreviewDialog dlg = new PrintPreviewDialog())
            {
                dlg.Document = CreateDocument();
                dlg.ShowDialog();
            }
        }

        /// <summary>
        /// 打印（preview为true时预览）
        /// </summary>
        public void PrintEx(bool preview)
        {
            if (preview)
                PrintPreview();
            else
                CreateDocument().Print();
        }

        private PrintDocument CreateDocument()
        {
            string[] lines = dataXml.Replace("><", ">\n<").Split('\n');
            int next = 0;
            PrintDocument doc = new PrintDocument();
            doc.DefaultPageSettings = pageSettings;
            doc.PrintPage += (s, e) =>
            {
                float y = e.MarginBounds.Top;
                while (next < lines.Length && y < e.MarginBounds.Bottom)
                {
                    e.Graphics.DrawString(lines[next++], Font, Brushes.Black, e.MarginBounds.Left, y);
                    y += Font.GetHeight(e.Graphics);
                }
                e.HasMorePages = next < lines.Length;
            };
            return doc;
        }

        void ISupportInitialize.BeginInit() { }
        void ISupportInitialize.EndInit() { }
    }
}
