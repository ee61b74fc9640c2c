/*
 * Checks that the app's main page follows the network state. The first test runs the host as its
 * own process inside a Linux network namespace, toggles a veth pair and counts marker strings in
 * the printed screens. The second fires the connectivity event directly on the UI thread and
 * compares MainPage instances.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Text;
using FormsHost;
using MyVTUCSE.Views;
using Plugin.Connectivity;
using Plugin.Connectivity.Abstractions;
using Xunit;

namespace MyVTUCSE.Tests
{
    public class ConnectivityTests
    {
        /// <summary>
        /// Runs the host in a network namespace of its own, as root, that has only loopback; a
        /// veth pair inside it, without addresses, brings the network up and down.
        /// </summary>
        [Fact]
        public void StartPageFollowsTheNetworkAndSwitchesWhenItChanges()
        {
            // Keyed to the process ID so that concurrent runs use separate namespaces.
            var name = $"myvtucse-test-{Environment.ProcessId}";
            Steps.Run("ip", $"netns add {name}");
            try
            {
                // Keeps IPv6 off in the namespace, so the veth links get no link-local addresses.
                Steps.Run("ip", $"netns exec {name} sysctl -qw net.ipv6.conf.default.disable_ipv6=1 net.ipv6.conf.all.disable_ipv6=1");
                var output = new StringBuilder();
                var start = new ProcessStartInfo("ip") { RedirectStandardInput = true, RedirectStandardOutput = true };
                foreach (var argument in new[] { "netns", "exec", name, "dotnet", Path.Combine(AppContext.BaseDirectory, "FormsHost.dll") })
                    start.ArgumentList.Add(argument);
                using var host = Process.Start(start);
                host.OutputDataReceived += (sender, e) => { lock (output) output.AppendLine(e.Data); };
                host.BeginOutputReadLine();
                // Counts occurrences by splitting: the output "x A y A" split on "A" gives three
                // parts, so the count is 2.
                int Count(string text)
                {
                    lock (output)
                        return output.ToString().Split(text).Length - 1;
                }
                const string offline = "Sorry, No Internet Please Connect and Try Again !";

                // With only loopback, the host starts offline. It has to switch to the main page
                // once the pair is up and back when veth1 goes down, printing one more marker each
                // time.
                Steps.WaitUntil(() => Count(offline) == 1);
                Steps.Run("ip", $"-n {name} link add veth0 type veth peer name veth1");
                Steps.Run("ip", $"-n {name} link set veth0 up");
                Steps.Run("ip", $"-n {name} link set veth1 up");
                Steps.WaitUntil(() => Count("== First Sem Notes ==") == 1);
                Steps.Run("ip", $"-n {name} link set veth1 down");
                Steps.WaitUntil(() => Count(offline) == 2);

                // Closing stdin ends the host's read loop, so it waits until idle and exits with
                // 0.
                host.StandardInput.Close();
                host.WaitForExit();
                Assert.Equal(0, host.ExitCode);
            }
            finally
            {
                Steps.Run("ip", $"netns del {name}");
            }
        }

        [Fact]
        public void RepeatedStateKeepsThePage()
        {
            Steps.Start();
            // A field-like event is backed by a private field of the same name; its delegate holds
            // the handlers subscribed so far.
            var changed = (EventHandler<ConnectivityChangedEventArgs>)typeof(ConnectivityImplementation)
                .GetField(nameof(ConnectivityImplementation.ConnectivityChanged), BindingFlags.Instance | BindingFlags.NonPublic)
                .GetValue(CrossConnectivity.Current);
            Xamarin.Forms.Page Raise(bool connected)
            {
                Host.Invoke(() => changed(CrossConnectivity.Current, new ConnectivityChangedEventArgs { IsConnected = connected }));
                return Host.App.MainPage;
            }

            var main = Host.App.MainPage;
            // Repeating a state keeps the page: online twice leaves MainPage untouched, and
            // offline twice keeps one NoInternet instance. Going online again then builds a
            // MainPage.
            Assert.Same(main, Raise(true));
            var offline = Assert.IsType<NoInternet>(Raise(false));
            Assert.Same(offline, Raise(false));
            Assert.IsType<MainPage>(Raise(true));
        }
    }
}
