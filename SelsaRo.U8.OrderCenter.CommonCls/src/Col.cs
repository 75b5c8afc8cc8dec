/*
 * Every property is a string, including the order, the width and the b-prefixed flags. Values
 * therefore pass between the table and the request text without parsing, and callers convert them
 * when they need numbers or booleans.
 */
namespace SelsaRo.U8.OrderCenter.CommonCls
{
    /// <summary>
    /// 栏目设置的一列（与SetColData取得的栏目表同名的列），保存时提交到/omsbillmeta/groupset
    /// </summary>
    public class Col
    {
        public string id { get; set; }
        public string iBillTplGroupId { get; set; }
        public string cName { get; set; }
        public string cFieldName { get; set; }
        public string cCaption { get; set; }
        public string cShowCaption { get; set; }
        public string iOrder { get; set; }
        public string iColWidth { get; set; }
        public string bShowIt { get; set; }
        public string bHidden { get; set; }
        public string bMustSelect { get; set; }
        public string bNeedSum { get; set; }
        public string cSubId { get; set; }
    }
}
