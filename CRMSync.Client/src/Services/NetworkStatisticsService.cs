/*
 * Measures the network quality toward the host of the configured server URL, and tracks a recent
 * transfer rate so it can be logged. CheckLatency sends ten pings one after another and sums up
 * their round-trip times and losses in a LatencyInfo. StoreTransferRate and CheckTransferRate
 * share the reads window and lastTime. The first pushes rates into the window, and the second
 * averages and logs them. CheckTransferRate does nothing until a rate has been stored.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Net.NetworkInformation;
using System.Text;
using System.Threading.Tasks;
using CRMSync.Client.Models;
using Microsoft.Extensions.Logging;

namespace CRMSync.Client.Services
{
    public class NetworkStatisticsService
    {
        private readonly Uri serverUri;
        private readonly ILogger<NetworkStatisticsService> logger;

        /// <summary>
        /// Null until the first StoreTransferRate call; CheckTransferRate relies on this to know
        /// that reads holds at least one value.
        /// </summary>
        private DateTime? lastTime;
        /// <summary>
        /// Rate computed by the previous CheckTransferRate call, compared against the new rate to
        /// skip repeated log lines.
        /// </summary>
        private double lastKbps;

        // every time we write to this list,
        // preceding all by a new value and removing the last one
        private System.Collections.Generic.IEnumerable<double> reads = Enumerable.Empty<double>();

        /// <summary>
        /// new Uri throws UriFormatException when serverUrl is not an absolute URI; only its Host
        /// is used later.
        /// </summary>
        public NetworkStatisticsService(string serverUrl, ILogger<NetworkStatisticsService> logger)
        {
            this.serverUri = new Uri(serverUrl);
            this.logger = logger;
        }
        public async Task<LatencyInfo> CheckLatency()
        {
            var who = serverUri.Host;
            string data;

            Ping pingSender = new Ping();

            // Create a buffer of 32 bytes of data to be transmitted.
            data = "aaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaa";
            byte[] buffer = Encoding.ASCII.GetBytes(data);

            // Wait 5 seconds for a reply.
            int timeout = 5000;

            // Set options for transmission:
            // The data can go through 64 gateways or routers
            // before it is destroyed, and the data packet
            // cannot be fragmented.
            PingOptions options = new PingOptions(64, true);

            Stopwatch stopwatch = new Stopwatch();
            stopwatch.Start();

            // Pings run in sequence, so the total time grows with each timeout, up to ten times
            // five seconds.
            int messageCount = 10;
            long[] responseTime = new long[messageCount];
            for (int i = 0; i < messageCount; i++)
            {
                var reply = await pingSender.SendPingAsync(who, timeout, buffer, options);
                if (reply.Status == IPStatus.Success)
                {
                    responseTime[i] = reply.RoundtripTime;
                    logger.LogInformation("RoundTrip time: {0} ms", reply.RoundtripTime);
                }
                else
                {
                    // A failed reply is marked -1, so the filter below drops it from every
                    // statistic.
                    responseTime[i] = -1;
                    logger.LogWarning("Ping status: {0}", reply.Status);
                }
            }
            stopwatch.Stop();

            Func<long, bool> func = time => time >= 0;
            var totalResponses = responseTime.Where(func).Count();
            // Example: 7 successes give (10 - 7) * 100.0 / 10 = 30% loss.
            var percentualLossPackage = (messageCount - totalResponses) * 100.0 / messageCount;
            // Min, Max and Average throw on an empty sequence, so 0 is reported when no ping
            // succeeded.
            var min = totalResponses > 0 ? responseTime.Where(func).Min() : 0;
            var max = totalResponses > 0 ? responseTime.Where(func).Max() : 0;
            var avg = totalResponses > 0 ? responseTime.Where(func).Average() : 0;

            var resultInfo = new LatencyInfo()
            {
                TotalTime = stopwatch.ElapsedMilliseconds,
                PercentualPackageLoss = percentualLossPackage,
                MinTime = min,
                MaxTime = max,
                AvgTime = avg
            };
            logger.LogInformation("Total time {0} ms with {1}% package loss", resultInfo.TotalTime, resultInfo.PercentualPackageLoss);
            logger.LogInformation("Time Min {0} ms, Max {1} ms, AVG {2} ms", resultInfo.MinTime, resultInfo.MaxTime, resultInfo.AvgTime);

            return resultInfo;
        }
        public void StoreTransferRate(double bytePerSecond)
        {
            lastTime = DateTime.Now;
            // The newest rate goes first, and Take(20) keeps only the 20 latest values.
            reads = (
                    from b in new double[] { bytePerSecond }.Concat(reads)
                    select b
                    ).Take(20);
        }

        public void CheckTransferRate()
        {
            if (lastTime != null)
            {
                var period = (DateTime.Now - lastTime.Value).TotalSeconds;
                // Averages the stored bytes per second and converts them to kilobits; e.g. reads
                // 1024 and 3072 average 2048, and 2048 * 8 / 1024 gives 16 Kb/s.
                var currentKbps = reads.Sum() / reads.Count() * 8 / 1024;
                // Logs when the rate changed or when at least 10 seconds have passed since the
                // last stored rate, measured from the last store rather than the last log.
                if (currentKbps != lastKbps || period >= 10)
                {
                    var texto = $"{currentKbps:0.00}";
                    logger.LogWarning("    == Taxa de transferência: " + texto + " Kb/s==");
                }
                lastKbps = currentKbps;
            }
        }
    }
}
