/*
 * Keeps paging state for a reference list and substitutes defaults for unset values. A zero page
 * index reads as 1, a zero page size as 100, and a zero page count is computed from the row total.
 */
namespace SelsaRo.U8.OrderCenter.PopDevRefCtrl.MODEL
{
    public class DevPageInfo :IDevPageInfo
    {
        private int pageIndex = 0, pageSize = 0, pageCount = 0, totalRowCount = 0;

        public int PageIndex
        {
            // Page numbering starts at 1, so the unset value 0 maps to the first page.
            get {
                if (this.pageIndex == 0)
                {
                    return 1;
                }
                return this.pageIndex; 
            }
            set { this.pageIndex = value; }
        }
        public int PageSize
        {
            get
            {
                // Because 0 maps to 100, getPageCount never divides by zero unless a negative or
                // other nonzero size is set.
                if (this.pageSize == 0)
                {
                    return 100;
                }
                return this.pageSize;
            }
            set { this.pageSize = value; }
        }
        public int PageCount
        {
            get
            {
                // An explicitly set nonzero page count wins over the computed one, even if it no
                // longer fits TotalRowCount.
                if (this.pageCount != 0) {
                    return this.pageCount;
                }
                return this.getPageCount();
            }
            set { this.pageCount = value; }
        }
        public int TotalRowCount
        {
            get
            {
                // Both branches return the stored value, so 0 stays 0.
                if(this.totalRowCount!=0)
                {
                    return this.totalRowCount;
                }
                return this.totalRowCount;
            }
            set { this.totalRowCount = value; }
        }
        private int getPageCount()
        {
            // Rounds up: 250 rows at size 100 leave a remainder of 50, so 250/100+1 = 3 pages.
            // With 200 rows the remainder is 0, giving 2 pages. With 0 rows the result is 0 pages.
            int pageCount = this.TotalRowCount%int.Parse(this.PageSize.ToString()) == 0 ? this.TotalRowCount/int.Parse(this.PageSize.ToString()) : this.TotalRowCount/int.Parse(this.PageSize.ToString())+1;
            return pageCount;
        }
    }
}
