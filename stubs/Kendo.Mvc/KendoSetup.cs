// Stand-in for Telerik's Kendo.Mvc server library: the start-up calls. The stand-in needs no services
// (the [DataSourceRequest] binder is created by MVC) and no middleware, so both only hand back their argument.
using Microsoft.AspNetCore.Hosting;

namespace Microsoft.Extensions.DependencyInjection
{
    public static class KendoServiceCollectionExtensions
    {
        public static IServiceCollection AddKendo(this IServiceCollection services) => services;
    }
}

namespace Microsoft.AspNetCore.Builder
{
    public static class KendoApplicationBuilderExtensions
    {
        public static IApplicationBuilder UseKendo(this IApplicationBuilder app, IHostingEnvironment env) => app;
    }
}
