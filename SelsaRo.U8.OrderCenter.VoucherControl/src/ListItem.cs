/*
 * Pairs a display text with a string value for list-style editors; ToString returns only the text,
 * so the text is what a control shows when it renders the item by calling ToString.
 */
using DevExpress.XtraEditors;

namespace SelsaRo.U8.OrderCenter.VoucherControl
{
    public class ListItem
    {
        public string Text { get; set; }
        public string Value { get; set; }

        public ListItem(string text, string value)
        {
            Text = text;
            Value = value;
        }
        public override string ToString()
        {
            return Text;
        }
    }
}
