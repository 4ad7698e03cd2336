// Stand-in for Xamarin.Essentials, the phone's device APIs, on this machine:
// the network is this machine's interfaces, the gallery and the camera read a photo file's path from the console.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public enum NetworkAccess { None, Internet }

    public enum ConnectionProfile { Unknown, Ethernet, WiFi }

    public static class Connectivity
    {
        /// <summary>Internet while an interface is up, loopback counted.</summary>
        public static NetworkAccess NetworkAccess =>
            NetworkInterface.GetAllNetworkInterfaces().Any(Up) ? NetworkAccess.Internet : NetworkAccess.None;

        public static IEnumerable<ConnectionProfile> ConnectionProfiles =>
            NetworkInterface.GetAllNetworkInterfaces().Where(Up).Select(network =>
                network.NetworkInterfaceType == NetworkInterfaceType.Ethernet ? ConnectionProfile.Ethernet
                : network.NetworkInterfaceType == NetworkInterfaceType.Wireless80211 ? ConnectionProfile.WiFi
                : ConnectionProfile.Unknown).ToList();

        // Linux reports loopback's state as Unknown.
        static bool Up(NetworkInterface network) => network.OperationalStatus == OperationalStatus.Up
            || network.NetworkInterfaceType == NetworkInterfaceType.Loopback && network.OperationalStatus != OperationalStatus.Down;
    }

    public class FileResult
    {
        readonly string path;
        public FileResult(string path) => this.path = path;
        public string FileName => Path.GetFileName(path);
        public Task<Stream> OpenReadAsync() => Task.FromResult<Stream>(File.OpenRead(path));
    }

    public static class MediaPicker
    {
        public static Task<FileResult> PickPhotoAsync() => Read("Gallery");

        public static Task<FileResult> CapturePhotoAsync() => Read("Camera");

        // The photo's path, one line from the console; a blank line is a cancel.
        static Task<FileResult> Read(string source)
        {
            Console.WriteLine($"** {source}: the photo file's path, or a blank line to cancel");
            var path = Console.ReadLine()?.Trim();
            return Task.FromResult(string.IsNullOrEmpty(path) ? null : new FileResult(path));
        }
    }

    public static class FileSystem
    {
        public static string CacheDirectory => Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "altevik-cache")).FullName;
    }
}
