/*
 * Mirrors a user template query reply: UserTemplate holds the raw body text and a parsed Result,
 * whose datas list groups user templates by carrier code cpCode. Unlike standardTemplateId,
 * userStdTemplateId is an int, while success stays a string.
 */
using System.Collections.Generic;

namespace SelsaRo.U8.OrderCenter.Portal.CloudPrint.Model
{   /// <summary>
    ///getUsertemplate用户模板查询扩展字段
    /// </summary>
    public class UserStdTemplatesItem
    {
        public int userStdTemplateId { get; set; }
        public string userStdTemplateName { get; set; }
        public string userStdTemplateUrl { get; set; }
    }

    public class DatasItem
    {
        public string cpCode { get; set; }
        public List<UserStdTemplatesItem> userStdTemplates { get; set; }
    }

    public class Result
    {
        public List<DatasItem> datas { get; set; }
        public string errorCode { get; set; }
        public string success { get; set; }
    }

    public class UserTemplate
    {
        public Result result { get; set; }
        public string body { get; set; }
    }
}
