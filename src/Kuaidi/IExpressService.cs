using Jalrano.Kuaidi.Models;

namespace Jalrano.Kuaidi
{
    /// <summary>
    /// A courier module of the express-delivery program: submits an order and returns its codes
    /// and printable label.
    /// </summary>
    public interface IExpressService
    {
        OrderResponseView SubmitOrder(OrderInfoView orderInfoView);
    }
}
