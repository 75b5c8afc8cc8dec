/*
 * Holds a private helper that checks whether a string is made only of digits.
 */
using System.Text.RegularExpressions;

namespace SelsaRo.U8.OrderCenter.PopDevRefCtrl.COMMON
{
    public class Validate
    {
        /// <summary>
        /// 还未使用
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        private static bool IsNumeric(string str)
        {
            // The pattern needs at least one character, so an empty string gives false. The first
            // character must be ASCII 0-9, while later ones may be any Unicode decimal digit,
            // since .NET's \d matches those too.
            Regex rx = new Regex(@"^[0-9]\d*$");
            return rx.IsMatch(str);
        }
    }
}
