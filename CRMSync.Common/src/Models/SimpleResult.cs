namespace CRMSync.Common.Models
{
    public class SimpleResult
    {
        public bool Success { get; set; }

        public string Message { get; set; }
    }
}
