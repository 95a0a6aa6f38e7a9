/*
 * Checks that AddJalranoKuaidiZto registers IExpressService as a ZTOExpressService. The test also
 * checks that one provider returns the same instance on repeated resolves.
 */
using Microsoft.Extensions.DependencyInjection;
using Xunit;

namespace Jalrano.Kuaidi.Zto.Tests
{
    public class RegistrationTests
    {
        [Fact]
        public void ResolvesOneSharedZtoService()
        {
            using var provider = new ServiceCollection().AddJalranoKuaidiZto().BuildServiceProvider();

            var first = provider.GetRequiredService<IExpressService>();

            Assert.IsType<ZTOExpressService>(first);
            Assert.Same(first, provider.GetRequiredService<IExpressService>());
        }
    }
}
