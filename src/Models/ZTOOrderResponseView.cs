namespace Jalrano.Kuaidi.Zto.Models
{
    /// <summary>
    /// Data part of a submit reply. OrderId becomes OrderCode and BillCode becomes LogisticCode in
    /// the returned order.
    /// </summary>
    public class ZTOOrderResponseView
    {
        /// <summary>
        /// 订单Id，中通订单号
        /// </summary>
        public string OrderId { get; set; }

        /// <summary>
        /// 运单号
        /// </summary>
        public string BillCode { get; set; }

        /// <summary>
        /// 是否修改订单，1为未修改，2为修改订单，3无订单
        /// </summary>
        public string Update { get; set; }

        /// <summary>
        /// 到达站编码，与BillCode一一对应
        /// </summary>
        public string SiteCode { get; set; }

        /// <summary>
        /// 到达站目的地名称汉字，与BillCode一一对应
        /// </summary>
        public string SiteName { get; set; }
    }
}
