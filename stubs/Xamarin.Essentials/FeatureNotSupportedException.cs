// Stand-in for Xamarin.Essentials.FeatureNotSupportedException: what the Essentials calls throw when the device
// cannot do what is asked.
using System;

namespace Xamarin.Essentials
{
    public class FeatureNotSupportedException : NotSupportedException
    {
        public FeatureNotSupportedException() { }

        public FeatureNotSupportedException(string message) : base(message) { }
    }
}
