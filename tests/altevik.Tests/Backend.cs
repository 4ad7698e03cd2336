/*
 * Starts the backend as a child process on a free loopback port, points the app's base URL at it,
 * and collects the "mail to" lines it prints so tests can read the codes it sends. Post sends JSON
 * straight to a Home action. Script feeds a reader its lines lazily, one per request.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace altevik.Tests
{
    /// <summary>The backend stand-in on a free 127.0.0.1 port, the app pointed at it, and the mail it sends.</summary>
    public sealed class Backend : IDisposable
    {
        readonly Process server;
        readonly BlockingCollection<string> mails = new BlockingCollection<string>();
        readonly string url;

        /// <summary>The base URL of the app's backend calls.</summary>
        public string Home => url + "/Home/";

        public Backend()
        {
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", Path.Combine(Path.GetTempPath(), "altevik-tests"));
            // Port 0 makes the OS pick a free port; the listener is stopped so the backend can
            // bind that port.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            url = $"http://127.0.0.1:{((IPEndPoint)listener.LocalEndpoint).Port}";
            listener.Stop();
            // Single throws unless exactly one "Backend" metadata entry exists.
            var dll = typeof(Backend).Assembly.GetCustomAttributes<AssemblyMetadataAttribute>().Single(a => a.Key == "Backend").Value;
            server = Process.Start(new ProcessStartInfo("dotnet", $"\"{dll}\" --urls {url}") { RedirectStandardOutput = true });
            var listening = new System.Threading.ManualResetEventSlim();
            // The handler is attached before BeginOutputReadLine, so no output line is missed.
            server.OutputDataReceived += (_, line) =>
            {
                if (line.Data?.StartsWith("mail to ") == true) mails.Add(line.Data);
                if (line.Data?.Contains("Now listening on") == true) listening.Set();
            };
            server.BeginOutputReadLine();
            if (!listening.Wait(TimeSpan.FromSeconds(60))) throw new TimeoutException("The backend stand-in did not start.");
            // Runs only after the server reports it is listening.
            appconstants.baseurl = Home;
        }

        /// <summary>The code or password that the next mail to this address carries.</summary>
        public string Mail(string email)
        {
            while (mails.TryTake(out var line, TimeSpan.FromSeconds(10)))
                if (line.StartsWith($"mail to {email}: ")) return line.Split(' ').Last();
            throw new TimeoutException("No mail to " + email);
        }

        public JsonObject Post(string action, object body)
        {
            var content = new StringContent(JsonSerializer.Serialize(body), Encoding.UTF8, "application/json");
            // Blocks on the call. A non-2xx reply throws, and a body that is not a JSON object
            // throws in AsObject.
            var response = new HttpClient().PostAsync($"{url}/Home/{action}", content).Result;
            return JsonNode.Parse(response.EnsureSuccessStatusCode().Content.ReadAsStringAsync().Result).AsObject();
        }

        public void Dispose()
        {
            // Passing true also kills the process's descendants.
            server.Kill(true);
            server.Dispose();
        }
    }

    /// <summary>A session typed into the phone stand-in: each line is read when the phone asks for it.</summary>
    sealed class Script : TextReader
    {
        readonly Queue<Func<string>> lines;
        public Script(IEnumerable<Func<string>> lines) => this.lines = new Queue<Func<string>>(lines);
        /// <summary>
        /// Each function runs only when dequeued, so a line can use state from that moment, such as
        /// a mailed code. A null return signals the end of input.
        /// </summary>
        public override string ReadLine() => lines.Count == 0 ? null : lines.Dequeue()();
    }
}
