/*
 * Declares the class DevMetaInfo, which has no members.
 */
namespace SelsaRo.U8.OrderCenter.PopDevRefCtrl.MODEL
{
    public class DevMetaInfo
    {
    }
}
