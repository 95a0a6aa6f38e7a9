/*
 * Registers ZTOExpressService as one shared IExpressService instance, so every resolution from the
 * container gets the same object.
 */
using Jalrano.Kuaidi;
using Microsoft.Extensions.DependencyInjection;

namespace Jalrano.Kuaidi.Zto
{
    public static class ServiceCollectionExtensions
    {
        public static IServiceCollection AddJalranoKuaidiZto(this IServiceCollection services)
        {
            services.AddSingleton<IExpressService, ZTOExpressService>();
            return services;
        }
    }
}
