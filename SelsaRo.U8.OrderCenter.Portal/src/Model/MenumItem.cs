/*
 * Describes one menu node as read from JSON, and children makes it recursive, so a whole tree can
 * hang under each top-level item.
 */
using System.Collections.Generic;

namespace SelsaRo.U8.OrderCenter.Portal.Model {
    public class MenumItem {
        /// <summary>
        /// A public field rather than a property, and it stays null when the JSON gives no
        /// children.
        /// </summary>
        public List<MenumItem> children;

        public string code { get; set; }

        public string level { get; set; }

        public string isShopRelated { get; set; }

        public string orderNum { get; set; }

        public string isEnd { get; set; }

        public string terminalType { get; set; }

        /// <summary>
        /// The only bool; level, orderNum and isEnd are strings, so any ordering on them is
        /// textual.
        /// </summary>
        public bool isSystem { get; set; }

        public string isDeleted { get; set; }

        public string menuUrl { get; set; }

        public string propertyType { get; set; }

        public string viewType { get; set; }

        public string metaType { get; set; }

        public string pubts { get; set; }

        public string authLevel { get; set; }

        public string tenant { get; set; }

        public string name { get; set; }
    }
}
