// Stand-in for the maker's backend servers: the WCF services the web site calls (one SOAP
// endpoint per contract, served with SoapCore) and the Azure Functions its settings name.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.ServiceModel;
using Galsavel.Milefen.Core.Infrastructure;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using Newtonsoft.Json;
using SoapCore;

namespace Galsavel.Milefen.Backend
{
    public class Program
    {
        public static void Main(string[] args)
        {
            Build(args).Run();
        }

        /// <summary>
        /// Every class of this assembly that implements a service contract is served at
        /// "/&lt;contract name without the I&gt;.svc", e.g. /CategoryService.svc.
        /// </summary>
        public static WebApplication Build(string[] args)
        {
            var builder = WebApplication.CreateBuilder(args);
            builder.Services.AddSingleton(Store.Load(Path.Combine(AppContext.BaseDirectory, "seed.json")));
            builder.Services.AddSoapCore();
            var contracts = new List<Type>();
            foreach (var service in typeof(Program).Assembly.GetTypes().Where(t => t.IsClass && !t.IsAbstract))
            {
                foreach (var contract in service.GetInterfaces().Where(i => i.GetCustomAttributes(typeof(ServiceContractAttribute), false).Any()))
                {
                    builder.Services.AddSingleton(contract, service);
                    contracts.Add(contract);
                }
            }
            var events = new List<Event>();
            builder.Services.AddSingleton(events);

            var app = builder.Build();
            foreach (var contract in contracts)
            {
                ((IApplicationBuilder)app).UseSoapEndpoint(contract, options =>
                {
                    options.Path = "/" + contract.Name.Substring(1) + ".svc";
                    options.EncoderOptions = new[] { new SoapEncoderOptions() };
                    options.SoapSerializer = SoapSerializer.DataContractSerializer;
                });
            }

            // Activity registry function: keeps the events the web site sends and lists them.
            app.MapPost("/api/RegActivation", async (HttpRequest request) =>
            {
                var received = JsonConvert.DeserializeObject<Event>(await new StreamReader(request.Body).ReadToEndAsync());
                lock (events) events.Add(received);
                return Results.Ok();
            });
            app.MapGet("/api/Events", () =>
            {
                lock (events) return Results.Text(JsonConvert.SerializeObject(events.Select(e => new { e.DateEvent, e.Message, e.System, e.Type }).ToList()), "application/json");
            });
            FileManagerFunction.Map(app);
            return app;
        }
    }
}
