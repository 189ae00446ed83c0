// Stand-in for Xamarin.Essentials.PermissionException: what the Essentials calls throw when the device
// cannot do what is asked.
using System;

namespace Xamarin.Essentials
{
    public class PermissionException : UnauthorizedAccessException
    {
        public PermissionException() { }

        public PermissionException(string message) : base(message) { }
    }
}
