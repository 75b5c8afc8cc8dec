/*
 * Parses a JSON text, keeps the array under its "data" key, and turns that array into menumItems
 * with one MenumItem per element. The constructor runs Init, so a later GetMenueTreeObject() call
 * reads the array parsed there. Each call appends again, so calling it twice duplicates the items.
 * Only top-level elements become list entries, and nested children stay inside each item.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using SelsaRo.U8.OrderCenter.Portal.Model;

namespace SelsaRo.U8.OrderCenter.Portal.MenumTree {
    public class ResolveToJsonHelper {
        private JObject jo;
        private JArray jarry;

        public List<MenumItem> menumItems { get; set; }

        public ResolveToJsonHelper(string jsonStr) {
            this.menumItems = new List<MenumItem>();
            this.Init(jsonStr);
        }

        public void Init(string _jsonTemplate) {
            this.jo = JObject.Parse(_jsonTemplate);
            // Without a "data" key jarry stays null, so the parameterless GetMenueTreeObject then
            // has no array to loop over.
            if (this.jo["data"] != null) {
                string abc = jo["data"].ToString();
                // The value is turned back into text and parsed again, so a "data" value that is
                // not an array throws here.
                this.jarry = JArray.Parse(this.jo["data"].ToString());
            }
        }

        /// <summary>
        /// to get  the JsonResult 's tree object
        /// </summary>
        public void GetMenueTreeObject() {
            GetMenueTreeObject(jarry);
        }

        public void GetMenueTreeObject(JArray objectJson) {
            foreach (var item in objectJson) {
                // Each element must be a JSON object, or this cast throws.
                var jobject = (JObject)item;
                string jsonText = jobject.ToString();

                MenumItem menumItem = JsonConvert.DeserializeObject<MenumItem>(jsonText);
                menumItems.Add(menumItem);
            }
        }
    }
}
