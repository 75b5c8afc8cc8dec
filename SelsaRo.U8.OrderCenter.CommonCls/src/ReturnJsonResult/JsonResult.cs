/*
 * A generic envelope for a service reply: a numeric code, a message text and a payload of type T.
 */
namespace SelsaRo.U8.OrderCenter.ReturnJsonResult
{
    /// <summary>
    /// 老版本服务返回的json封装：code为1且msg为空表示成功，data为返回数据
    /// </summary>
    public class JsonResult<T>
    {
        public int code { get; set; }
        public string msg { get; set; }
        public T data { get; set; }
    }
}
