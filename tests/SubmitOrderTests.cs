/*
 * Runs the Zto express service end to end against a local OpenPlatformServer. The class fixture
 * starts it once on a free loopback port and sets the static ZtoExpressApi address, company id and
 * key to match. Each test then submits the sample order and checks the response for an accepted
 * order, a wrong key and a missing receiver name.
 */
using Jalrano.Kuaidi.Zto.Common;
using Microsoft.Extensions.DependencyInjection;
using System;
using System.Net;
using System.Net.Sockets;
using Xunit;
using ZtoOpenPlatform;

namespace Jalrano.Kuaidi.Zto.Tests
{
    /// <summary>
    /// Starts the courier stand-in on a free loopback port and points the settings at it.
    /// </summary>
    public sealed class StandInFixture : IDisposable
    {
        private readonly OpenPlatformServer server = new OpenPlatformServer("company-1", "key-1");

        public StandInFixture()
        {
            // Port 0 lets the OS choose a free loopback port; the probe reads it and stops so the
            // server can take it.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            server.Start($"http://127.0.0.1:{port}/");
            // These settings are static, so every test in the class sends its requests to this
            // local server with matching credentials.
            ZtoExpressApi.Url = $"http://127.0.0.1:{port}";
            ZtoExpressApi.CompanyId = "company-1";
            ZtoExpressApi.Key = "key-1";
        }

        public void Dispose()
        {
            server.Dispose();
        }
    }

    public class SubmitOrderTests : IClassFixture<StandInFixture>
    {
        private readonly IExpressService express =
            new ServiceCollection().AddJalranoKuaidiZto().BuildServiceProvider().GetRequiredService<IExpressService>();

        public SubmitOrderTests(StandInFixture standIn)
        {
            // xUnit builds a new instance for each test, and one test changes the shared static
            // key, so each test restores it here first.
            ZtoExpressApi.Key = "key-1";
        }

        [Fact]
        public void AcceptedOrderReturnsCodesAndLabel()
        {
            var response = express.SubmitOrder(Orders.Sample());

            Assert.True(response.Success, response.Reason);
            // The local server issues bill codes as 730000000000 plus a counter that keeps rising
            // across the tests sharing the fixture, hence the two free digits.
            Assert.Matches("^7300000000[0-9]{2}$", response.Order.LogisticCode);
            Assert.False(string.IsNullOrEmpty(response.Order.OrderCode));
            Assert.Contains(response.Order.LogisticCode + "</td>", response.PrintTemplate);
            Assert.Contains("广州转", response.PrintTemplate);
            // The mark cell, class x4, holds the computed mark as three digits, a dash, a letter
            // and two digits.
            Assert.Matches(@"class='x4'>\s*[0-9]{3}-[A-Z][0-9]{2}\s*</td>", response.PrintTemplate);
        }

        [Fact]
        public void WrongKeyGivesTheCourierMessage()
        {
            ZtoExpressApi.Key = "not-the-key";

            var response = express.SubmitOrder(Orders.Sample());

            Assert.False(response.Success);
            Assert.Contains("签名校验失败", response.Reason);
            // A rejected order yields no print template.
            Assert.Null(response.PrintTemplate);
        }

        [Fact]
        public void MissingReceiverNameGivesTheDataMessage()
        {
            var order = Orders.Sample();
            order.Receiver.Name = null;

            var response = express.SubmitOrder(order);

            Assert.False(response.Success);
            // The reason carries the server's data.message text unchanged.
            Assert.Equal("缺少必填项: receiverName", response.Reason);
        }
    }
}
