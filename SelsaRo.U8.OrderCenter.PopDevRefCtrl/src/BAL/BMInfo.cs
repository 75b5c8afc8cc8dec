/*
 * Declares the class BMInfo, which has no members.
 */
namespace SelsaRo.U8.OrderCenter.PopDevRefCtrl.BAL
{
    public class BMInfo
    {
    }
}
