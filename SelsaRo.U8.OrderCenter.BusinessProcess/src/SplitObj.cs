using System;
using System.Runtime.InteropServices;

namespace SelsaRo.U8.OrderCenter.BusinessProcess
{
    [Guid("93796445-9FB8-4826-BB06-B9530FC65642")]
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [ProgId("SelsaRo_U8_OrderCenter_BusinessProcess.SplitObj")]
    [ComVisible(true)]
    public class SplitObj
    {
        /// <summary>
        /// 录入顺序号
        /// </summary>
        public int SnNo { get { return _snNo; } set { _snNo = value; } }
        /// <summary>
        /// 源ID
        /// </summary>
        public string ID { get { return _ID; } set { _ID = value; } }
        /// <summary>
        /// 拆单数
        /// </summary>
        public decimal SplitNum { get { return _splitNum; } set { _splitNum = value; } }
        /// <summary>
        /// 拆分数量
        /// </summary>
        public decimal OriNum { get { return _oriNum; } set { _oriNum = value; } }
        private int _snNo = 0;
        /// <summary>
        /// ID defaults to the string "0" rather than an empty string, while the numeric fields
        /// default to zero.
        /// </summary>
        private string _ID = "0";
        private decimal _splitNum = 0;
        private decimal _oriNum = 0;
    }
}
