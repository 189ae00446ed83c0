// Stand-in for Xamarin.Essentials.Email: there is no mail app here, so the message the app would
// hand over is written to the log (stderr) instead.
using System;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public static class Email
    {
        public static Task ComposeAsync(EmailMessage message)
        {
            if (message == null) throw new ArgumentNullException(nameof(message));
            Console.Error.WriteLine("I/Email: compose to " + string.Join(", ", message.To ?? new System.Collections.Generic.List<string>()) + (string.IsNullOrEmpty(message.Subject) ? "" : " subject " + message.Subject));
            return Task.CompletedTask;
        }
    }
}
