namespace Jalrano.Kuaidi.Models
{
    /// <summary>
    /// Outcome of a submitted order; Reason is set when Success is false.
    /// </summary>
    public class OrderResponseView
    {
        public bool Success { get; set; }
        public string Reason { get; set; }
        public OrderInfo Order { get; set; }

        /// <summary>
        /// 面单HTML
        /// </summary>
        public string PrintTemplate { get; set; }
    }

    /// <summary>
    /// Codes the courier gave the order.
    /// </summary>
    public class OrderInfo
    {
        /// <summary>
        /// 快递公司订单号
        /// </summary>
        public string OrderCode { get; set; }

        /// <summary>
        /// 运单号
        /// </summary>
        public string LogisticCode { get; set; }
    }
}
