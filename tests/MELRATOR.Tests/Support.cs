using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net.Sockets;
using System.Threading;
using MELRATOR.Host;
using Xamarin.Essentials;
using Xunit;

// The app's platform (Xamarin.Forms' services, the device) is one per process.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace MELRATOR.Tests
{
    /// <summary>The server stand-in, started once per run on a free loopback port.</summary>
    public static class Server
    {
        static readonly Lazy<string> _served = new Lazy<string>(() => Start());
        static readonly Lazy<string> _refusing = new Lazy<string>(() => Start("--MobileHash=another-secret"));

        /// <summary>The mobile services address of a server that knows the app's secret.</summary>
        public static string Url => _served.Value;

        /// <summary>One whose secret differs from the app's, so it refuses every request.</summary>
        public static string RefusingUrl => _refusing.Value;

        public static void Use(string url) => Environment.SetEnvironmentVariable("MELRATOR_MOBILE_SERVICES_URL", url);

        static string Start(params string[] options)
        {
            var listener = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
            listener.Start();
            var port = ((System.Net.IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();

            var output = Path.GetDirectoryName(typeof(Server).Assembly.Location);
            var configuration = new DirectoryInfo(output).Parent.Name;
            var dll = Path.GetFullPath(Path.Combine(output, "..", "..", "..", "..", "..", "stubs", "MobileServices", "bin", configuration, "net10.0", "MobileServices.dll"));
            var start = new ProcessStartInfo("dotnet") { RedirectStandardOutput = true, RedirectStandardError = true };
            start.ArgumentList.Add(dll);
            start.ArgumentList.Add(port.ToString());
            foreach (var option in options) start.ArgumentList.Add(option);
            var process = Process.Start(start);
            AppDomain.CurrentDomain.ProcessExit += (s, e) => process.Kill();

            for (var i = 0; i < 200; i++)
            {
                try
                {
                    using (new TcpClient("127.0.0.1", port)) break;
                }
                catch (SocketException)
                {
                    Thread.Sleep(50);
                }
            }
            return $"http://127.0.0.1:{port}/mobile/account_lookup/get_mobile_info.php";
        }
    }

    /// <summary>Each test gets a device of its own: new storage, network on, location off.</summary>
    public abstract class DeviceTest
    {
        protected DeviceTest()
        {
            DeviceState.StorageFile = Path.Combine(Path.GetTempPath(), "melrator-test-" + Guid.NewGuid() + ".json");
            DeviceState.NetworkAccess = NetworkAccess.Internet;
            DeviceState.Location = null;
            DeviceState.PostalCode = null;
            Server.Use(Server.Url);
        }

        /// <summary>What the phone reported: opened links, scripts run in the web view, loading.</summary>
        protected List<string> Log { get; } = new List<string>();

        /// <summary>Starts the app as the phone stand-in does and waits until it is idle.</summary>
        protected Phone StartApp()
        {
            var phone = Phone.Start(Log.Add);
            phone.WaitIdle();
            return phone;
        }

        /// <summary>Does what the user typed, as the phone stand-in's console does.</summary>
        protected static string Type(Phone phone, params string[] commands)
        {
            foreach (var command in commands)
            {
                Program.Run(phone, command);
                phone.WaitIdle();
            }
            return phone.Renderers.Render();
        }
    }
}
