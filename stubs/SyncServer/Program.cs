// Stand-in sync server: entry point. Settings (command line "--port 5000 --seed seed.json
// --database syncserver.db", or environment SYNCSERVER_PORT / SYNCSERVER_SEED / SYNCSERVER_DATABASE).
using System;
using System.Threading.Tasks;
using Microsoft.Extensions.Hosting;

namespace SyncServer
{
    public static class Program
    {
        public static async Task Main(string[] args)
        {
            string Setting(string name, string fallback)
            {
                int i = Array.IndexOf(args, "--" + name);
                if (i >= 0 && i + 1 < args.Length)
                    return args[i + 1];
                return Environment.GetEnvironmentVariable("SYNCSERVER_" + name.ToUpperInvariant()) ?? fallback;
            }

            int port = int.Parse(Setting("port", "5000"));
            string seed = Setting("seed", null);
            string database = Setting("database", "syncserver.db");

            var app = await SyncServerHost.StartAsync(port, seed, database);
            Console.WriteLine($"Servidor de sincronização em http://127.0.0.1:{port}/graphql (Ctrl+C encerra).");
            await app.WaitForShutdownAsync();
        }
    }
}
