using System;
using System.Linq;
using System.Threading.Tasks;
using Autofac;
using ePen.Helpers;
using ePen.Models;
using ePen.Services;
using ePenApi;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ePen.Tests
{
    /// <summary>
    /// A fresh API stand-in on a free loopback port, with the program's container built against
    /// it as App.OnStartup builds it.
    /// </summary>
    internal sealed class TestApi : IAsyncDisposable
    {
        private readonly WebApplication _app;

        private TestApi(WebApplication app)
        {
            _app = app;
        }

        public static async Task<TestApi> StartAsync()
        {
            return new TestApi(await StartAsync(EPenApi.CreateApp(new[] { "--urls", "http://127.0.0.1:0" })));
        }

        /// <summary>A server that answers every request with the same body, for broken replies.</summary>
        public static async Task<TestApi> StartAnsweringAsync(string body)
        {
            var builder = WebApplication.CreateBuilder();
            builder.WebHost.UseUrls("http://127.0.0.1:0");
            var app = builder.Build();
            app.Run(context => context.Response.WriteAsync(body));
            return new TestApi(await StartAsync(app));
        }

        private static async Task<WebApplication> StartAsync(WebApplication app)
        {
            await app.StartAsync();
            Globals.APIPath = app.Urls.First();
            Globals.CurrentValuator = null;
            Bootstrapper.Run();
            return app;
        }

        public T Resolve<T>()
        {
            return Bootstrapper.Container.Resolve<T>();
        }

        /// <summary>Signs in as LoginView does (the password upper-cased) and keeps the valuator.</summary>
        public async Task<ValuatorModel> SignInAsync(string valuatorCode, string password)
        {
            await Resolve<IAccountService>().LoginAsync(valuatorCode, password.ToUpper());
            Globals.CurrentValuator = await Resolve<IValuatorService>().GetValuatorAsync(valuatorCode);
            return Globals.CurrentValuator;
        }

        public async ValueTask DisposeAsync()
        {
            await _app.StopAsync();
            await _app.DisposeAsync();
        }
    }
}
