// Stand-in sync server: entry point. Settings (command line "--port 5000 --seed seed.json
// --database syncserver.db [--socket-port 9051]", or environment SYNCSERVER_PORT / SYNCSERVER_SEED /
// SYNCSERVER_DATABASE / SYNCSERVER_SOCKET_PORT); the socket port starts the first protocol's listener.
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
                return Environment.GetEnvironmentVariable("SYNCSERVER_" + name.Replace('-', '_').ToUpperInvariant()) ?? fallback;
            }

            int port = int.Parse(Setting("port", "5000"));
            string seed = Setting("seed", null);
            string database = Setting("database", "syncserver.db");
            string socketPort = Setting("socket-port", null);

            var app = await SyncServerHost.StartAsync(port, seed, database, socketPort == null ? null : int.Parse(socketPort));
            Console.WriteLine($"Servidor de sincronização em http://127.0.0.1:{port}/graphql (Ctrl+C encerra).");
            if (socketPort != null)
                Console.WriteLine($"Sincronização 1.0 (socket) em 127.0.0.1:{socketPort}.");
            await app.WaitForShutdownAsync();
        }
    }
}
