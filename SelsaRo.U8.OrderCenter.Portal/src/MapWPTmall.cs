/*
 * Request shape for a paged list query: page size and index, a billnum, and a Condition pairing
 * filter and solution ids with a list of item-name, value1 and value2 entries.
 */
using System.Collections.Generic;

namespace SelsaRo.U8.OrderCenter.Portal
{
    public class Page
    {
        public int pageSize { get; set; }
        public int pageIndex { get; set; }
    }

    public class CommonVOs
    {
        public string itemName { get; set; }
        public string value1 { get; set; }
        public string value2 { get; set; }
    }

    public class Condition
    {
        public List<CommonVOs> commonVOs { get; set; }
        public string filtersId { get; set; }
        public int solutionId { get; set; }
    }

    public class QueryListSchame
    {
        public Page page { get; set; }
        public string billnum { get; set; }
        public Condition condition { get; set; }
    }
}
