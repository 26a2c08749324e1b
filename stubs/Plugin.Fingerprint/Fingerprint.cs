// Stand-in for Plugin.Fingerprint: the biometric calls MELRATOR makes. The prompt is the device's
// part, so the phone stand-in sets CrossFingerprint.Current to its own implementation.
using System;
using System.Threading;
using System.Threading.Tasks;
using Plugin.Fingerprint.Abstractions;

namespace Plugin.Fingerprint
{
    public static class CrossFingerprint
    {
        static IFingerprint _current;

        public static IFingerprint Current
        {
            get => _current ?? throw new InvalidOperationException("Fingerprint has not been set up by the platform.");
            set => _current = value;
        }
    }
}

namespace Plugin.Fingerprint.Abstractions
{
    public class AuthenticationRequestConfiguration
    {
        public AuthenticationRequestConfiguration(string title, string reason)
        {
            Title = title;
            Reason = reason;
        }

        public string Title { get; }
        public string Reason { get; }
    }

    public class FingerprintAuthenticationResult
    {
        /// <summary>
        /// Here this is a settable flag. In Plugin.Fingerprint it is read-only and derived from a
        /// Status property that reports success or the kind of failure.
        /// </summary>
        public bool Authenticated { get; set; }
    }

    public interface IFingerprint
    {
        Task<bool> IsAvailableAsync(bool allowAlternativeAuthentication = false);
        Task<FingerprintAuthenticationResult> AuthenticateAsync(AuthenticationRequestConfiguration authRequestConfig, CancellationToken cancellationToken = default);
    }
}
