using System.Collections.Generic;

namespace Jalrano.Kuaidi.Models
{
    /// <summary>
    /// An order to submit to a courier.
    /// </summary>
    public class OrderInfoView
    {
        public ContactView Sender { get; set; }
        public ContactView Receiver { get; set; }
        public List<CommodityView> Commodity { get; set; }

        /// <summary>
        /// 货品数量，快递公司要求为数字
        /// </summary>
        public int Quantity { get; set; }
        public string Remark { get; set; }

        /// <summary>
        /// 客户在快递公司的账号与密码
        /// </summary>
        public string CustomerName { get; set; }
        public string CustomerPwd { get; set; }
    }

    /// <summary>
    /// Sender or receiver of an order.
    /// </summary>
    public class ContactView
    {
        public string Company { get; set; }
        public string Name { get; set; }
        public string Tel { get; set; }
        public string Mobile { get; set; }
        public string ProvinceName { get; set; }
        public string CityName { get; set; }
        public string ExpAreaName { get; set; }
        public string Address { get; set; }
    }

    /// <summary>
    /// One commodity line of an order.
    /// </summary>
    public class CommodityView
    {
        public string GoodsName { get; set; }
        public string GoodsDesc { get; set; }
    }
}
