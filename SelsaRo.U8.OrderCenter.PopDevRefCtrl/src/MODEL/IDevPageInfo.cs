/*
 * Declares current page, page size, page count and total rows for paging.
 */
namespace SelsaRo.U8.OrderCenter.PopDevRefCtrl.MODEL
{
    public interface IDevPageInfo
    {
        int PageIndex { get; set; }
        int PageSize { get; set; }
        int PageCount { get; set; }

        int TotalRowCount { get; set; }
    }
}
