namespace Jalrano.Kuaidi.Zto.Models
{
    /// <summary>
    /// Submit reply; result alone decides success, and message is not read.
    /// </summary>
    public class ZTOResponseView
    {
        /// <summary>
        /// 是否成功
        /// </summary>
        public bool result { get; set; }

        /// <summary>
        /// 成功时返回的数据
        /// </summary>
        public ZTOOrderResponseView data { get; set; }

        /// <summary>
        /// 失败返回的消息提示
        /// </summary>
        public string message { get; set; }
    }
}
