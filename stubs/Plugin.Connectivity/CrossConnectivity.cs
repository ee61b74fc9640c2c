// Stand-in for the Xam.Plugin.Connectivity package, which is not served here. It reports this
// machine's network state: connected while a non-loopback interface is up.
using System;
using System.Net.NetworkInformation;
using System.Threading;
using Plugin.Connectivity.Abstractions;

namespace Plugin.Connectivity
{
    public static class CrossConnectivity
    {
        static readonly Lazy<ConnectivityImplementation> implementation =
            new Lazy<ConnectivityImplementation>(() => new ConnectivityImplementation());

        public static ConnectivityImplementation Current => implementation.Value;
    }

    public class ConnectivityImplementation
    {
        // The app's UI thread asks for Current first; changes are raised there, as on a phone.
        readonly SynchronizationContext context = SynchronizationContext.Current;

        internal ConnectivityImplementation()
        {
            NetworkChange.NetworkAvailabilityChanged += (sender, e) =>
            {
                var args = new ConnectivityChangedEventArgs { IsConnected = e.IsAvailable };
                if (context == null)
                    ConnectivityChanged?.Invoke(this, args);
                else
                    context.Post(_ => ConnectivityChanged?.Invoke(this, args), null);
            };
        }

        public bool IsConnected => NetworkInterface.GetIsNetworkAvailable();

        public event EventHandler<ConnectivityChangedEventArgs> ConnectivityChanged;
    }
}

namespace Plugin.Connectivity.Abstractions
{
    public class ConnectivityChangedEventArgs : EventArgs
    {
        public bool IsConnected { get; set; }
    }
}
