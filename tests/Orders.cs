/*
 * Supplies the one sample order that the label and submission tests share. Its receiver has a
 * company name that needs HTML escaping and a landline but no mobile.
 */
using Jalrano.Kuaidi.Models;
using System.Collections.Generic;

namespace Jalrano.Kuaidi.Zto.Tests
{
    internal static class Orders
    {
        /// <summary>
        /// Builds a new object on every call, so a test that clears a name or the descriptions does
        /// not change another test's copy.
        /// </summary>
        public static OrderInfoView Sample()
        {
            return new OrderInfoView
            {
                CustomerName = "partner",
                CustomerPwd = "secret",
                Quantity = 3,
                Sender = new ContactView { Company = "寄件公司", Name = "李四", Mobile = "13900000000", ProvinceName = "上海", CityName = "上海市", ExpAreaName = "浦东新区", Address = "样例路2号" },
                Receiver = new ContactView { Company = "A<B & Co", Name = "张三", Tel = "020-80000000", ProvinceName = "广东省", CityName = "广州市", ExpAreaName = "天河区", Address = "示例路1号" },
                Commodity = new List<CommodityView>
                {
                    new CommodityView { GoodsName = "衬衫", GoodsDesc = "蓝色衬衫" },
                    new CommodityView { GoodsName = "水杯", GoodsDesc = "玻璃杯" }
                }
            };
        }
    }
}
