/*
 * Describes one standard print template by its id, display name and URL.
 */
namespace SelsaRo.U8.OrderCenter.Portal.CloudPrint.Model
{   /// <summary>
    ///打印模板查询扩展字段
    /// </summary>
    public class StandardTemplatesItem
    {
        public string standardTemplateId { get; set; }
        public string standardTemplateName { get; set; }
        public string standardTemplateUrl { get; set; }
    }
}
