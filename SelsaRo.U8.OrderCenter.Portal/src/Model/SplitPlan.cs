/*
 * Defines a split scheme in several shapes: SplitPlan with its id and detail lines,
 * SplitPlanForAPI without the id, and SplitPlanMain without the details, plus two detail-line
 * types. Per-line numbers such as perOrderNum and csplitnum are strings.
 */
using System.Collections.Generic;

namespace SelsaRo.U8.OrderCenter.Portal.Model {

    /// <summary>
    /// 商品组套方案
    /// </summary>
	public class SplitPlan {
        public int id { get; set; }

        public string schemeCode { get; set; }

        public string unpickType { get; set; }

        public List<SplitPlanDatail> UnPickOrderSchemeDetail { get; set; }

        public string schemeName { get; set; }

        public string unpickBasic { get; set; }
    }

	/// <summary>
	/// Matches SplitPlan except that it has no id.
	/// </summary>
	public class SplitPlanForAPI {
        public string schemeCode { get; set; }

        public string unpickType { get; set; }

        public List<SplitPlanDatail> UnPickOrderSchemeDetail { get; set; }

        public string schemeName { get; set; }

        public string unpickBasic { get; set; }
    }

	/// <summary>
	/// One detail line of a scheme, where perOrderNum is text and is not checked to be numeric.
	/// </summary>
	public class SplitPlanDatail {
        public string productSku { get; set; }

        public string perOrderNum { get; set; }

        public string productSkuCode { get; set; }

        public string productSkuName { get; set; }

        public string productCode { get; set; }
    }

    /// <summary>
    /// Uses lower-case c-prefixed names and shares only productSku with SplitPlanDatail, so the two
    /// are not interchangeable.
    /// </summary>
    public class SplitPlanRefDatail {
        public string citemcode { get; set; }

        public string productSku { get; set; }

        public string precode { get; set; }

        public string citemname { get; set; }

        public string citemid { get; set; }

        public string csplitnum { get; set; }
    }

    /// <summary>
    /// The scheme header alone, that is SplitPlan without the UnPickOrderSchemeDetail list.
    /// </summary>
    public class SplitPlanMain {
        public int id { get; set; }

        public string schemeCode { get; set; }

        public string unpickType { get; set; }

        public string schemeName { get; set; }

        public string unpickBasic { get; set; }
    }
}
