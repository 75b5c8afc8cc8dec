// Stand-in for the DevExpress WinForms controls of namespace DevExpress.XtraGrid.Views.Layout, written on System.Windows.Forms:
// a LayoutView (card view) shows the same data as a plain grid, one row per card, one column per field.
using System.Collections.Generic;
using System.Drawing;
using DevExpress.Utils;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraLayout;

namespace DevExpress.XtraGrid.Views.Layout
{
    public enum FieldTextAlignMode { AlignGlobal, AutoSize }
    public enum LayoutCardArrangeRule { ShowWholeCards, AllowPartialCards }

    public class LayoutViewOptionsView
    {
        public LayoutCardArrangeRule CardArrangeRule { get; set; }
        public bool ShowCardCaption { get; set; } = true;
    }

    public class LayoutViewOptionsItemText
    {
        public FieldTextAlignMode AlignMode { get; set; }
        public int TextToControlDistance { get; set; } = 5;
    }

    /// <summary>卡片视图：卡片的布局只作设计器设置保存，数据按列显示。</summary>
    public class LayoutView : ColumnView
    {
        public LayoutViewOptionsView OptionsView { get; } = new LayoutViewOptionsView();
        public LayoutViewOptionsItemText OptionsItemText { get; } = new LayoutViewOptionsItemText();
        public LayoutViewCard TemplateCard { get; set; }
        /// <summary>
        /// Like TemplateCard and the option classes above, this is only stored: the view draws no
        /// cards, unlike DevExpress, where it sets the smallest size a card may take.
        /// </summary>
        public Size CardMinSize { get; set; }
        public List<BaseLayoutItem> HiddenItems { get; } = new List<BaseLayoutItem>();
    }

    /// <summary>卡片模板（卡片里各字段的分组）。</summary>
    public class LayoutViewCard : LayoutControlGroup
    {
        public GroupElementLocation HeaderButtonsLocation { get; set; }
        public Locations TextLocation { get; set; }
    }

    public class LayoutViewFieldOptionsCustomization
    {
        public ItemDragDropMode AllowDrop { get; set; }
    }

    /// <summary>卡片里的一个字段。</summary>
    public class LayoutViewField : LayoutControlItem
    {
        public int EditorPreferredWidth { get; set; }
        public LayoutViewFieldOptionsCustomization OptionsCustomization { get; } = new LayoutViewFieldOptionsCustomization();
    }
}
