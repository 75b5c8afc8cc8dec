/*
 * Names the two directions in which images can be merged.
 */
namespace SelsaRo.U8.OrderCenter.Portal.Common
{
    /// <summary>
    /// 合并图片方向
    /// </summary>
    public enum ImageMergeOrientation
    {
        Horizontal,
        Vertical
    }
}
