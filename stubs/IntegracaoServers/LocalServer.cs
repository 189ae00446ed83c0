// Stand-in: common part of the local replacements for the outside services CRM.Integracao calls.
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.Extensions.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Hosting.Server;
using Microsoft.AspNetCore.Hosting.Server.Features;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;

namespace IntegracaoServers
{
    /// <summary>
    /// A Kestrel server on 127.0.0.1 (port 0 picks a free one) whose routes the subclass maps.
    /// </summary>
    public abstract class LocalServer : IAsyncDisposable
    {
        private WebApplication app;

        /// <summary>
        /// Root address the server listens on, e.g. "http://127.0.0.1:40123/".
        /// </summary>
        public string Url { get; private set; }

        protected abstract void Map(WebApplication app);

        protected static IResult Json(JsonNode body, int status = 200)
        {
            return Results.Text(body.ToJsonString(), "application/json", null, status);
        }

        public async Task StartAsync(int port = 0)
        {
            var builder = WebApplication.CreateSlimBuilder();
            builder.Logging.ClearProviders();
            builder.WebHost.UseUrls($"http://127.0.0.1:{port}");
            app = builder.Build();
            Map(app);
            await app.StartAsync();
            var address = app.Services.GetRequiredService<IServer>().Features.Get<IServerAddressesFeature>().Addresses.First();
            Url = address.TrimEnd('/') + "/";
        }

        public async Task WaitForShutdownAsync()
        {
            await app.WaitForShutdownAsync();
        }

        public async ValueTask DisposeAsync()
        {
            if (app != null)
                await app.DisposeAsync();
        }
    }
}
