// Stand-in for Xamarin.Essentials.FeatureNotEnabledException: what the Essentials calls throw when the device
// cannot do what is asked.
using System;

namespace Xamarin.Essentials
{
    public class FeatureNotEnabledException : InvalidOperationException
    {
        public FeatureNotEnabledException() { }

        public FeatureNotEnabledException(string message) : base(message) { }
    }
}
