// Stand-in for DevExpress's ASP.NET Core reporting controls: the start-up calls. With no report viewer
// or designer to serve, there is nothing to register and no middleware, so both only hand back their argument.
using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.DependencyInjection;

namespace DevExpress.AspNetCore
{
    public static class DevExpressControlsExtensions
    {
        public static IServiceCollection AddDevExpressControls(this IServiceCollection services) => services;

        public static IApplicationBuilder UseDevExpressControls(this IApplicationBuilder app) => app;
    }
}
