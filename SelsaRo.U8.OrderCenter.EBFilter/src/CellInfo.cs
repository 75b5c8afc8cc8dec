using System.Xml.Serialization;

namespace SelsaRo.U8.OrderCenter.EBFilter
{
    /// <summary>
    /// 筛选条件项目类的定义
    /// </summary>
    public class CellInfo
    {
        /// <summary>
        /// 数据地址
        /// </summary>
        public static string DataUrl {get; set; }

        /// <summary>
        /// The static widths are shared by every CellInfo and default to 60, 110 and 5 pixels. A
        /// change made anywhere affects every cell built after it.
        /// </summary>
        private static int mCaptionWidth = 60;
        /// <summary>
        /// 栏位宽度
        /// </summary>
        public static int CellCaptionWidth
        {
            get { return mCaptionWidth; }
            set { mCaptionWidth = value; }
        }

        private static int mEditorWidth = 110;
        /// <summary>
        /// 编辑栏位宽度
        /// </summary>
        public static int CellEditorWidth
        {
            get { return mEditorWidth; }
            set { mEditorWidth = value; }
        }

        private static int mMarginWidth = 5;
        /// <summary>
        /// 栏位间隔宽度
        /// </summary>
        public static int CellMarginWidth
        {
            // This is the gap between the caption and the editor, shared by every CellInfo.
            get { return mMarginWidth; }
            set { mMarginWidth = value; }
        }

        /// <summary>
        /// 编辑器名字控件
        /// </summary>
        public string EdtName { get; set; }

        /// <summary>
        /// 参照类型
        /// </summary>
        public CellRefType RefType { get; set; }
        /// <summary>
        /// 字段类型
        /// </summary>
        public string FieldType { get; set; }
        /// <summary>
        /// 默认值
        /// </summary>
        public string DefaultValue { get; set; }  
        /// <summary>
        /// 描述值
        /// </summary>
        public string DescValue { get; set; }

        /// <summary>
        /// 范围输入范围
        /// </summary>
        public string RangeInput { get; set; }
        /// <summary>
        /// 是否允许多选
        /// </summary>
        public string MultSelect { get; set; }
        /// <summary>
        /// 标题
        /// </summary>
        public string Caption { get; set; }
        /// <summary>
        /// 参照ID名
        /// </summary>
        public string RefId { get; set; }
        /// <summary>
        /// 字段名
        /// </summary>
        public string FieldName { get; set; }
        /// <summary>
        /// 返回值
        /// </summary>
        public string ReturnField { get; set; }
        /// <summary>
        /// 返回值类型
        /// </summary>
        public string ReturnType { get; set; }
        /// <summary>
        /// 参照过滤逻辑
        /// </summary>
        public string RepalceCompareLogic { get; set; }
        /// <summary>
        /// 是否为枚举项目
        /// </summary>
        public bool IsEnum { get; set; } 
        /// <summary>
        /// 枚举的表达式
        /// </summary>
        public string EnumExpression { get; set; }
        /// <summary>
        /// 是否为自定义Sql格式
        /// </summary>
        public string IsCustomSql { get; set; }
        /// <summary>
        /// 是否为参数cell
        /// </summary>
        public bool bPara { get; set; }
        /// <summary>
        /// 运算符
        /// </summary>
        public string Operator { get; set; }
        /// <summary>
        /// 是否排序,字符串desc ,asc
        /// </summary>
        public string bheader { get; set; }
    }
}
