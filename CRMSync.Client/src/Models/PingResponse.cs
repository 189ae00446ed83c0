/*
 * Outcome of one ping: a success flag, the address, and the status, round-trip time, TTL,
 * don't-fragment flag and error message as text.
 */
namespace CRMSync.Client.Models
{
    public class PingResponse
    {
        public bool Success { get; set; }

        public string Address { get; set; }

        public string Status { get; set; }

        public string RoundtripTime { get; set; }

        public string TimeToLive { get; set; }

        public string DontFragment { get; set; }

        public string ExceptionMessage { get; set; }
    }
}
