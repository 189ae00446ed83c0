/*
 * Collects diagnostics about the device, managed memory and network, probes the configured service
 * host over ICMP and HTTP, and writes each result as a formatted text block to the injected
 * logger. Ping is the entry point and runs five private steps in a fixed sequence. Each step
 * builds its own StringBuilder and logs one message, so the steps share no text. The HttpClient
 * given at construction is the one the HTTP probe uses, and its timeout is changed in place.
 * IPStats builds a separate machine-wide IP statistics report through GetIPGlobalStatistics. Every
 * call blocks the calling thread, for several seconds during the ICMP and HTTP probes.
 */
using CRMSync.Client.Configurations;
using CRMSync.Client.Models;
using CRMSync.Common.Models;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using System;
using System.Diagnostics;
using System.Linq;
using System.Net.Http;
using System.Net.NetworkInformation;
using System.Text;
using System.Threading;


namespace CRMSync.Client.Services
{
    /// <summary>
    /// Holds the services and the HTTP client that the diagnostic steps need; keeps no per-call
    /// state between Ping calls apart from the client's timeout.
    /// </summary>
    public class SincronizadorEstatisticas
    {
        private readonly IServiceProvider provider;
        private readonly ILogger<SincronizadorEstatisticas> logger;
        private readonly StatusSincronizacaoService statusSincronizacaoService;
        private readonly HttpClient httpClient;

        /// <summary>
        /// The logger and StatusSincronizacaoService are resolved once here with
        /// GetRequiredService, which throws InvalidOperationException when either is not
        /// registered, so a missing registration fails construction rather than the first Ping.
        /// </summary>
        public SincronizadorEstatisticas(IServiceProvider serviceProvider, HttpClient httpClient)
        {
            provider = serviceProvider;
            logger = provider.GetRequiredService<ILogger<SincronizadorEstatisticas>>();
            statusSincronizacaoService = provider.GetRequiredService<StatusSincronizacaoService>();
            this.httpClient = httpClient;
        }

        /// <summary>
        /// Returns the same instance passed to the constructor, so Ping's HTTP step and any outside
        /// caller share one client and see the timeout that HttpPing sets.
        /// </summary>
        public HttpClient GetHttpClient()
        {
            return httpClient;
        }

        /// <summary>
        /// The steps run in a fixed order: device, memory, network, ICMP, then HTTP. HostInfo must
        /// have Device and NetworkInfo set.
        /// </summary>
        public void Ping(ServiceConfig serviceConfig, HostInfo hostInfo)
        {
            // Ping catches nothing itself, so an exception in an earlier step, such as a null
            // Device or NetworkInfo, stops the later probes; only IcmpPing and HttpPing handle
            // their own network errors.
            DeviceInfo(hostInfo);
            StorageInfo();
            NetworkInfo(hostInfo);
            IcmpPing(serviceConfig);
            HttpPing(serviceConfig, GetHttpClient());
        }

        /// <summary>
        /// Copies ten fields of hostInfo.Device into one labelled block. AppendFormat prints a null
        /// property as empty text, so missing values appear blank instead of throwing.
        /// </summary>
        private void DeviceInfo(HostInfo hostInfo)
        {
            StringBuilder sb = new StringBuilder();

            sb.Append("Device Info").AppendLine();

            DeviceInfo device = hostInfo.Device;
            string version = device.VersionRelease;
            string deviceSdk = device.VersionSdk;
            string brand = device.Brand;
            string model = device.Model;
            string manufacturer = device.Manufacturer;
            string deviceName = device.DeviceName;
            string deviceVersion = device.Version;
            string platform = device.Platform;
            string idiom = device.Idiom;
            string deviceType = device.DeviceType;

            sb.AppendFormat(" - Version Release............. : {0}", version).AppendLine();
            sb.AppendFormat(" - Version SDK................. : {0}", deviceSdk).AppendLine();
            sb.AppendFormat(" - Brand....................... : {0}", brand).AppendLine();
            sb.AppendFormat(" - Device Model................ : {0}", model).AppendLine();
            sb.AppendFormat(" - Manufacturer................ : {0}", manufacturer).AppendLine();
            sb.AppendFormat(" - Device Name................. : {0}", deviceName).AppendLine();
            sb.AppendFormat(" - Operating System............ : {0}", deviceVersion).AppendLine();
            sb.AppendFormat(" - Platform.................... : {0}", platform).AppendLine();
            sb.AppendFormat(" - Idiom....................... : {0}", idiom).AppendLine();
            sb.AppendFormat(" - Device Type................. : {0}", deviceType).AppendLine();

            logger.LogInformation(sb.ToString());
        }

        /// <summary>
        /// GC.GetTotalMemory(false) reports the bytes the managed heap believes are allocated
        /// without forcing a collection, so the figure includes garbage not yet collected and
        /// covers managed memory only, not the whole process.
        /// </summary>
        private void StorageInfo()
        {
            StringBuilder sb = new StringBuilder();

            sb.AppendFormat("Memory").AppendLine();
            sb.AppendFormat(" - Used Memory................. : {0}", GC.GetTotalMemory(false));

            logger.LogInformation(sb.ToString());
        }

        private void NetworkInfo(HostInfo hostInfo)
        {
            StringBuilder sb = new StringBuilder();

            sb.Append("Network Info").AppendLine();

            NetworkInfo networkInfo = hostInfo.NetworkInfo;

            sb.AppendFormat(" - Type Name................... : {0}", networkInfo.TypeName).AppendLine();
            sb.AppendFormat(" - Extra Info.................. : {0}", networkInfo.ExtraInfo).AppendLine();
            sb.AppendFormat(" - Wifi Level.................. : {0}", networkInfo.WiFiLevel).AppendLine();

            // Adapters must be non-null; when it is empty the Adapters heading is left out instead
            // of being printed with no entries.
            if (networkInfo.Adapters.Count > 0)
            {
                sb.AppendFormat(" - Adapters").AppendLine();
                foreach (string adapter in networkInfo.Adapters)
                {
                    sb.AppendFormat("   - Adapter..................... : {0}", adapter).AppendLine();
                }
            }

            logger.LogInformation(sb.ToString());
        }

        /// <summary>
        /// Sends one ICMP echo to the host of ServiceUrl and returns a PingResponse filled only on
        /// success or on PingException; any other outcome leaves it at its defaults.
        /// </summary>
        private PingResponse IcmpPing(ServiceConfig serviceConfig)
        {
            StringBuilder sb = new StringBuilder();

            sb.AppendFormat("ICMP Ping").AppendLine();

            // Send waits up to 10000 ms (10 s) for an echo reply before giving up, blocking the
            // thread for that time.
            int timeout = 10000;
            // An absolute URL with a scheme, port and path reduces to its host name alone, which
            // is what ICMP needs; a value that does not parse as an absolute URI, such as a bare
            // host name, is passed through unchanged.
            string hosturl = Uri.TryCreate(serviceConfig.ServiceUrl, UriKind.Absolute, out Uri hostUri) ? hostUri.Host : serviceConfig.ServiceUrl;

            Ping pingSender = new Ping();
            PingResponse pingResponse = new PingResponse();

            try
            {
                // A reply with a status other than Success, such as TimedOut, returns normally
                // instead of throwing, so pingResponse keeps its defaults and only the heading is
                // logged.
                PingReply reply = pingSender.Send(hosturl, timeout);

                if (reply.Status == IPStatus.Success)
                {
                    pingResponse.Success = true;
                    pingResponse.Address = reply.Address.ToString();
                    pingResponse.Status = reply.Status.ToString();
                    pingResponse.RoundtripTime = reply.RoundtripTime.ToString();

                    sb.AppendFormat(" - Success.............. : {0}", pingResponse.Success).AppendLine();
                    sb.AppendFormat(" - Address.............. : {0}", pingResponse.Address).AppendLine();
                    sb.AppendFormat(" - Status............... : {0}", pingResponse.Status).AppendLine();
                    sb.AppendFormat(" - RoundtripTime........ : {0}", pingResponse.RoundtripTime).AppendLine();
                }
            }
            catch (PingException ex)
            {
                // PingException wraps the underlying failure, for example a host name that cannot
                // be resolved; GetBaseException reaches the innermost exception so the logged
                // message names the real cause.
                pingResponse.Success = false;
                pingResponse.ExceptionMessage = ex.GetBaseException().Message;

                sb.AppendFormat(" - Success.............. : {0}", pingResponse.Success).AppendLine();
                sb.AppendFormat(" - Message.............. : {0}", pingResponse.ExceptionMessage).AppendLine();
            }

            logger.LogInformation(sb.ToString());

            return pingResponse;
        }

        /// <summary>
        /// Sends five timed GET requests to ServiceUrl and logs the status code and round-trip time
        /// of each; failures are logged per attempt and never stop the loop or reach the caller.
        /// </summary>
        private void HttpPing(ServiceConfig serviceConfig, HttpClient httpClient)
        {
            logger.LogInformation("HTTP Ping");

            string url = serviceConfig.ServiceUrl;
            int requests = 5;

            // Assigning only when the value differs means later calls on the same client do not
            // reassign it; HttpClient rejects property changes once it has sent its first request.
            if (httpClient.Timeout != TimeSpan.FromMilliseconds(1000))
                httpClient.Timeout = TimeSpan.FromMilliseconds(1000);

            logger.LogInformation($" Testing {url} {requests} times");

            // Each pass spends up to 1 s on the request and then sleeps 1 s, so five passes take
            // at least about 5 s and at most about 10 s.
            for (int i = 1; i <= requests; i++)
            {
                try
                {
                    // The URL is parsed inside the loop, so an invalid ServiceUrl is reported once
                    // per pass, giving five identical log lines.
                    Uri serviceUrl = new Uri(url);

                    Stopwatch sw = Stopwatch.StartNew();
                    // Result blocks until the response arrives. A non-success status such as 404
                    // is returned rather than thrown, so it is logged with its RTT. The first
                    // request's time also includes connection setup.
                    HttpResponseMessage response = httpClient.GetAsync(serviceUrl).Result;
                    sw.Stop();

                    // Measure response time (round trip time, RTT)
                    long timeForRequest = sw.ElapsedMilliseconds;

                    logger.LogInformation($" Request #{i} - Status Code={response.StatusCode} - RTT={timeForRequest}ms");
                }
                catch (ArgumentException)
                {
                    logger.LogInformation(" The provided parameter is empty or not a valid URI. Only http and https are allowed: " + url);
                }
                catch (HttpRequestException ex)
                {
                    logger.LogInformation(" HTTPRequestException: " + ex.GetBaseException().Message);
                }
                catch (UriFormatException)
                {
                    logger.LogInformation(" The provided parameter is empty or not a valid URI. Only http and https are allowed: " + url);
                }
                catch (Exception ex)
                {
                    // Result wraps failures in AggregateException; GetBaseException unwraps it so
                    // the log shows the underlying cause, such as the cancellation raised when the
                    // 1 s timeout expires.
                    logger.LogInformation(" Error requesting site " + url);
                    logger.LogInformation(" " + ex.GetBaseException().Message);
                }

                // The pause runs after every attempt, including failed ones and the last, to space
                // the requests 1 s apart.
                Thread.Sleep(1000);
            }

            // The client is injected and shared, so it is not disposed here.
        }

        /// <summary>
        /// Appends one block per network interface found on the machine and logs them all as a
        /// single message.
        /// </summary>
        private void IPStats()
        {
            StringBuilder sb = new StringBuilder();

            sb.Append("IP Stats").AppendLine();

            NetworkInterface[] nics = NetworkInterface.GetAllNetworkInterfaces();
            IPGlobalProperties ipProps = IPGlobalProperties.GetIPGlobalProperties();

            foreach (NetworkInterface adapter in nics)
            {
                // The branch depends on which protocol the adapter lacks. An adapter without IPv4
                // takes the first block, one with IPv4 but without IPv6 takes the second, and one
                // supporting both gets only the no-rule line.
                if (!adapter.Supports(NetworkInterfaceComponent.IPv4))
                {
                    // IPGlobalProperties statistics are machine-wide, not per adapter, so every
                    // adapter that takes a branch appends the same figures.
                    IPGlobalStatistics ipstat = ipProps.GetIPv4GlobalStatistics();

                    sb.AppendLine(" Estatísticas IPv4").AppendLine();

                    string statistics = GetIPGlobalStatistics(ipstat);
                    sb.AppendLine(statistics);
                }
                else if (!adapter.Supports(NetworkInterfaceComponent.IPv6))
                {
                    IPGlobalStatistics ipstat = ipProps.GetIPv4GlobalStatistics();

                    sb.AppendLine(" Estatísticas IPv6").AppendLine();

                    string statistics = GetIPGlobalStatistics(ipstat);
                    sb.AppendLine(statistics);
                }
                else
                {
                    sb.AppendLine(" Sem regra para adaptador");
                }
            }

            logger.LogInformation(sb.ToString());
        }

        /// <summary>
        /// Formats the counters of one IPGlobalStatistics into general, inbound, outbound and
        /// reassembly sections. The returned text already ends with a blank line, and the caller's
        /// AppendLine adds one more.
        /// </summary>
        private string GetIPGlobalStatistics(IPGlobalStatistics ipstat)
        {
            StringBuilder sb = new StringBuilder();

            sb.AppendFormat("  Forwarding enabled ...................... : {0}", ipstat.ForwardingEnabled).AppendLine();
            sb.AppendFormat("  Interfaces .............................. : {0}", ipstat.NumberOfInterfaces).AppendLine();
            sb.AppendFormat("  IP addresses ............................ : {0}", ipstat.NumberOfIPAddresses).AppendLine();
            sb.AppendFormat("  Routes .................................. : {0}", ipstat.NumberOfRoutes).AppendLine();
            sb.AppendFormat("  Default TTL ............................. : {0}", ipstat.DefaultTtl).AppendLine();
            sb.AppendLine();

            sb.AppendFormat("  Inbound Packet Data:");
            sb.AppendFormat("      Received ............................ : {0}", ipstat.ReceivedPackets).AppendLine();
            sb.AppendFormat("      Forwarded ........................... : {0}", ipstat.ReceivedPacketsForwarded).AppendLine();
            sb.AppendFormat("      Delivered ........................... : {0}", ipstat.ReceivedPacketsDelivered).AppendLine();
            sb.AppendFormat("      Discarded ........................... : {0}", ipstat.ReceivedPacketsDiscarded).AppendLine();
            sb.AppendFormat("      Header Errors ....................... : {0}", ipstat.ReceivedPacketsWithHeadersErrors).AppendLine();
            sb.AppendFormat("      Address Errors ...................... : {0}", ipstat.ReceivedPacketsWithAddressErrors).AppendLine();
            sb.AppendFormat("      Unknown Protocol Errors ............. : {0}", ipstat.ReceivedPacketsWithUnknownProtocol).AppendLine();
            sb.AppendLine();

            sb.AppendFormat("  Outbound Packet Data:").AppendLine();
            sb.AppendFormat("      Requested ........................... : {0}", ipstat.OutputPacketRequests).AppendLine();
            sb.AppendFormat("      Discarded ........................... : {0}", ipstat.OutputPacketsDiscarded).AppendLine();
            sb.AppendFormat("      No Routing Discards ................. : {0}", ipstat.OutputPacketsWithNoRoute).AppendLine();
            sb.AppendFormat("      Routing Entry Discards .............. : {0}", ipstat.OutputPacketRoutingDiscards).AppendLine();
            sb.AppendLine().AppendLine();

            sb.AppendFormat("  Reassembly Data:").AppendLine();
            sb.AppendFormat("      Reassembly Timeout .................. : {0}", ipstat.PacketReassemblyTimeout).AppendLine();
            sb.AppendFormat("      Reassemblies Required ............... : {0}", ipstat.PacketReassembliesRequired).AppendLine();
            sb.AppendFormat("      Packets Reassembled ................. : {0}", ipstat.PacketsReassembled).AppendLine();
            sb.AppendFormat("      Packets Fragmented .................. : {0}", ipstat.PacketsFragmented).AppendLine();
            sb.AppendFormat("      Fragment Failures ................... : {0}", ipstat.PacketFragmentFailures).AppendLine();
            sb.AppendLine();

            return sb.ToString();
        }
    }
}
