/*
 * A small clickable tag for one saved query solution. linkLabel1 shows the solution name and
 * raises SolutionClick. The "×" link asks for confirmation and raises SolutionDelete only if the
 * user agrees. Mouse hover and leave handlers restyle each link's font. SolutionName, FilterId and
 * FilePath are stored here for event subscribers to read from the sender.
 */
using System;
using DevExpress.XtraEditors;
using System.Windows.Forms;
using System.Diagnostics;
using System.Drawing;

namespace SelsaRo.U8.OrderCenter.EBFilter
{
    public partial class LblSolution : DevExpress.XtraEditors.XtraUserControl
    {
        public LblSolution(string solutionName,string filterId,string filePath)
        {
            InitializeComponent();
            this.SolutionName=solutionName;
            FilePath = filePath;
            this.FilterId = filterId;
            linkLabel1.Text = solutionName;
            // Replaces the designer's text for the delete link.
            linkLabel2.Text = "×";
            linkLabel2.MouseHover += new EventHandler(LinkLabel2_MouseHover);
            linkLabel2.MouseLeave += new EventHandler(LinkLabel2_MouseLeave);
            linkLabel1.MouseHover += new EventHandler(LinkLabel1_MouseHover);
            linkLabel1.MouseLeave += new EventHandler(LinkLabel1_MouseLeave);
        }

        private void LinkLabel1_MouseLeave(object sender, EventArgs e)
        {
            linkLabel1.Font = new Font(linkLabel1.Font, FontStyle.Regular);
        }

        private void LinkLabel1_MouseHover(object sender, EventArgs e)
        {
            // Creates a new Font from the current one with only the style changed, giving an
            // underline on hover.
            linkLabel1.Font = new Font(linkLabel1.Font, FontStyle.Underline);
        }

        /// <summary>
        /// 选项卡名称
        /// </summary>
        public string SolutionName { get; set; }

        public event LinkLabelLinkClickedEventHandler SolutionClick;

        public event LinkLabelLinkClickedEventHandler SolutionDelete;

        public string FilterId;
       
        public string FilePath;

        private void LinkLabel2_MouseLeave(object sender, EventArgs e)
        {
            linkLabel2.Font = new Font(linkLabel2.Font, FontStyle.Regular);
        }

        private void LinkLabel2_MouseHover(object sender, EventArgs e)
        {
            // While hovered, the delete link turns bold, underlined and red. Debug.Print runs only
            // in DEBUG builds.
            linkLabel2.Font = new Font(linkLabel2.Font, FontStyle.Underline | FontStyle.Bold);
            linkLabel2.ForeColor = Color.Red;
            Debug.Print(SolutionName+(this.linkLabel1.Width+this.linkLabel1.Left).ToString()+"_"+this.linkLabel2.Left);
        }

        private void linkLabel1_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            if (SolutionClick != null)
            {
                
                // Event args are passed as null, so subscribers must rely on the sender.
                SolutionClick(this, null);
            }
        }

        private void linkLabel2_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            //删除选项卡
            DialogResult dr= MessageBox.Show("确认要删除该查询方案[" + SolutionName + "]吗?", "查询方案", MessageBoxButtons.YesNo);
            // The dialog offers only Yes and No, so anything but No goes on to delete.
            if (dr == DialogResult.No)
            {
                return;
            }
            if (SolutionDelete != null)
            {
                SolutionDelete(this, null);
            }

        }
    }
}
