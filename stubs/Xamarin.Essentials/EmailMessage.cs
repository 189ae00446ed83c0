// Stand-in for Xamarin.Essentials.EmailMessage: the message handed to the mail app.
using System.Collections.Generic;

namespace Xamarin.Essentials
{
    public class EmailMessage
    {
        public string Subject { get; set; }

        public string Body { get; set; }

        public List<string> To { get; set; } = new List<string>();
    }
}
