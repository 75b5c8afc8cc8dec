/*
 * Turns a JSON reply text into a JsonResult<T> with the fastJSON library; the object created first
 * is replaced by whatever ToObject returns.
 */
using SelsaRo.U8.OrderCenter.ReturnJsonResult;

namespace SelsaRo.U8.OrderCenter.HttpHelper
{
    public static class ParseTools
    {
        /// <summary>
        /// 不是使用新建封装的json。只是为了兼容老版本
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="resultmsg"></param>
        /// <returns></returns>
        public static JsonResult<T> Parsemsg<T>(string resultmsg)
        {
            JsonResult<T> res = new JsonResult<T>();
            res = fastJSON.JSON.ToObject<JsonResult<T>>(resultmsg);
            return res;
        }
    }

    
}
