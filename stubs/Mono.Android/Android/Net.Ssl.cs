// Stand-in for Mono.Android's Javax.Net.Ssl and Xamarin.Android.Net.AndroidClientHandler: HTTPS
// through .NET's handler, the app's hostname verifier deciding name mismatches.
using System;
using System.Net.Http;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;

namespace Javax.Net.Ssl
{
    public interface ISSLSession : Android.Runtime.IJavaObject
    {
        string PeerHost { get; }
    }

    public interface IHostnameVerifier : Android.Runtime.IJavaObject
    {
        bool Verify(string hostname, ISSLSession session);
    }

    public class SSLSocketFactory : Java.Lang.Object { }

    public class HttpsURLConnection : Java.Net.HttpURLConnection
    {
        public HttpsURLConnection(Uri uri) : base(uri) { }
        public IHostnameVerifier HostnameVerifier { get; set; } = DefaultHostnameVerifier;
        public SSLSocketFactory SSLSocketFactory { get; set; }

        /// <summary>Accepts the host when the server certificate names it.</summary>
        public static IHostnameVerifier DefaultHostnameVerifier { get; } = new CertificateHostnameVerifier();

        sealed class CertificateHostnameVerifier : Java.Lang.Object, IHostnameVerifier
        {
            public bool Verify(string hostname, ISSLSession session) =>
                session is CertificateSession s && s.Certificate != null && s.Certificate.MatchesHostname(hostname);
        }
    }

    sealed class CertificateSession : Java.Lang.Object, ISSLSession
    {
        public CertificateSession(string host, X509Certificate2 certificate) { PeerHost = host; Certificate = certificate; }
        public string PeerHost { get; }
        public X509Certificate2 Certificate { get; }
    }
}

namespace Xamarin.Android.Net
{
    public class AndroidClientHandler : HttpClientHandler
    {
        public AndroidClientHandler()
        {
            ServerCertificateCustomValidationCallback = (request, certificate, chain, errors) =>
            {
                if (errors == SslPolicyErrors.None) return true;
                if (errors != SslPolicyErrors.RemoteCertificateNameMismatch) return false;
                var connection = new Javax.Net.Ssl.HttpsURLConnection(request.RequestUri);
                var verifier = GetSSLHostnameVerifier(connection) ?? Javax.Net.Ssl.HttpsURLConnection.DefaultHostnameVerifier;
                return verifier.Verify(request.RequestUri.Host, new Javax.Net.Ssl.CertificateSession(request.RequestUri.Host, certificate));
            };
        }

        protected virtual Javax.Net.Ssl.SSLSocketFactory ConfigureCustomSSLSocketFactory(Javax.Net.Ssl.HttpsURLConnection connection) => null;
        protected virtual Javax.Net.Ssl.IHostnameVerifier GetSSLHostnameVerifier(Javax.Net.Ssl.HttpsURLConnection connection) => null;
    }
}
