// 替身(stand-in)：ActiveX 打印控件 AxPRINTCONTROLLib.AxPrintControl（COM，不可得），普通 Control。
// 只提供本系统调用的成员；不按样式排版，预览时把数据原文按行打印出来。
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Printing;
using System.Windows.Forms;

namespace AxPRINTCONTROLLib
{
    public class AxPrintControl : Control, ISupportInitialize
    {
        private string dataXml = "";

        /// <summary>
        /// 设计器保存的控件状态，这里只保存不使用
        /// </summary>
        public AxHost.State OcxState { get; set; }

        /// <summary>
        /// 设置要打印的数据与样式
        /// </summary>
        public void SetDataStyleXML(string dataXml, bool bDataFile, string styleXml, bool bStyleFile, string styleName)
        {
            this.dataXml = dataXml ?? "";
        }

        /// <summary>
        /// 打印预览
        /// </summary>
        public void PrintPreview()
        {
            string[] lines = dataXml.Replace("><", ">\n<").Split('\n');
            int next = 0;
            PrintDocument doc = new PrintDocument();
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
            using (PrintPreviewDialog dlg = new PrintPreviewDialog())
            {
                dlg.Document = doc;
                dlg.ShowDialog();
            }
        }

        void ISupportInitialize.BeginInit() { }
        void ISupportInitialize.EndInit() { }
    }
}
