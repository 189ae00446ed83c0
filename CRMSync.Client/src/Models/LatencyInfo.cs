/*
 * Latency figures: total, minimum, maximum and average time, plus a loss percentage. Only this
 * assembly can set them.
 */
namespace CRMSync.Client.Models
{
    public class LatencyInfo
    {
        public long TotalTime { get; internal set; }

        public double PercentualPackageLoss { get; internal set; }

        public long MinTime { get; internal set; }

        public long MaxTime { get; internal set; }

        public double AvgTime { get; internal set; }
    }
}
