// Stand-in for Xamarin.Essentials.PhoneDialer: there is no dialer here, so the number the app
// would dial is written to the log (stderr) instead.
using System;

namespace Xamarin.Essentials
{
    public static class PhoneDialer
    {
        public static void Open(string number)
        {
            if (string.IsNullOrWhiteSpace(number)) throw new ArgumentNullException(nameof(number));
            Console.Error.WriteLine("I/PhoneDialer: dial " + number);
        }
    }
}
