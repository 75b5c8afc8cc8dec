/*
 * Shows one notice in a form. Init stores the title, read flag, body, time and author in fields.
 * Load copies the title, time and author into labels, and the body label's Paint handler draws the
 * body itself, so Init must run before the form is shown. The constructor sizes the form to 62% by
 * 70% of the screen working area and centres it on its parent; for example, 1920x1040 gives
 * 1190x728.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using SelsaRo.U8.OrderCenter.CommonCls;

namespace SelsaRo.U8.OrderCenter.Portal
{
    public partial class FrmNotice : DevExpress.XtraEditors.XtraForm
    {
        private string _title;
        private string _isRead;
        private string _detailInfo;
        private string _created;
        private string _cardType;

        public FrmNotice()
        {
            InitializeComponent();
            this.Load += FrmNotice_Load;

            labelControl2.Text = "";
            this.WindowState = FormWindowState.Normal;
            this.StartPosition = FormStartPosition.CenterParent;
            Rectangle rect = Screen.GetWorkingArea(this);
            this.Width = Convert.ToInt16(rect.Width * 0.62);
            this.Height = Convert.ToInt16(rect.Height * 0.7);
        }

        private void FrmNotice_Load(object sender, EventArgs e)
        {
            this.lblTitle.Text = this._title;
            this.lblTitle.ForeColor = Color.Red;
            lblTime.Text = "发布时间：" + _created + "";
            lblAuthor.Text = "发布人：" + _cardType + "";
        }

        /// <summary>
        /// 初始化公告信息
        /// </summary>
        /// <param name="title">标题</param>
        /// <param name="isRead">是否查看MYes:已查看，MNo:未查看</param>
        /// <param name="detailInfo">内容</param>
        /// <param name="created">发布时间</param>
        /// <param name="cardType">发布人</param>
        public void Init(string title, string isRead, string detailInfo, string created, string cardType)
        {
            this._title = title;
            this._isRead = isRead;
            this._detailInfo = detailInfo;
            this._created = created;
            this._cardType = cardType;
        }

        /// <summary>
        /// Draws the body one character at a time so it can indent and wrap by hand. A null body
        /// fails at text.Length, so Init must have supplied a string.
        /// </summary>
        private void lblTxt_Paint(object sender, PaintEventArgs e)
        {
            string text = _detailInfo;
            Graphics graphics = e.Graphics;
            System.Drawing.Font font = new Font("Arial", 12);
            Brush brush = new SolidBrush(Color.Black);
            float letterSpacingPercentage = 0.01f;     // percent of letter width
            SizeF size = graphics.MeasureString("A", font);
            float xCord = 40;                          // x location of text
            float yCord = 0;                          // y location of text

            int length = text.Length;
            for (int index = 0; index < length; index++)
            {
                string cur = text.Substring(index, 1);
                if (cur == "#")
                {
                    // A run of # marks starts a new line: the first # plus n more moves y down one
                    // line (font height + 20), sets x to 40 times n and skips the run. For "###",
                    // n is 2 and x is 80. A lone # is drawn as text.
                    int tabindex = index + 1;
                    int tabcount = 0;
                    bool flag = true;
                    while (flag && tabindex < length)
                    {
                        string curback = text.Substring(tabindex, 1);
                        if (curback == "#")
                        {
                            tabcount++;
                            tabindex++;
                        }
                        else
                            break;
                    }
                    if (tabcount != 0)
                    {
                        yCord = yCord + font.Height + 20;
                        xCord = 40 * tabcount;
                        index = index + tabcount;
                        continue;
                    }
                }
                graphics.DrawString(cur, font, brush, xCord, yCord);
                SizeF currentLetterSize = graphics.MeasureString(cur, font);
                // Advances by the glyph's width plus 1% of the width of "A" as extra spacing.
                xCord += currentLetterSize.Width + size.Width * letterSpacingPercentage;
                // Wraps once 10 pixels or less remain; wrapped lines start at x 0, not the 40 used
                // for the first line.
                if ((lblTxt.Width - Convert.ToInt16(xCord)) <= 10)
                {
                    yCord = yCord + font.Height + 20;
                    xCord = 0;
                }
            }
            string str1 = "最终解释权归示例公司电商通开发部";
            // The fixed footer goes one line below the last text, 320 pixels left of the label's
            // right edge.
            xCord = lblTxt.Width - 320;
            yCord = yCord + font.Height + 20;
            graphics.DrawString(str1, font, brush, xCord, yCord);
            SizeF currentLetterSize1 = graphics.MeasureString(str1, font);
        }
    }
}
