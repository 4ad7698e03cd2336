// Stand-in for Plugin.Connectivity: connected while one of this machine's network interfaces is up, loopback counted.
using System.Linq;
using System.Net.NetworkInformation;

namespace Plugin.Connectivity
{
    public class CrossConnectivity
    {
        public static CrossConnectivity Current { get; } = new CrossConnectivity();

        public bool IsConnected => NetworkInterface.GetAllNetworkInterfaces().Any(network => network.OperationalStatus == OperationalStatus.Up
            || network.NetworkInterfaceType == NetworkInterfaceType.Loopback && network.OperationalStatus != OperationalStatus.Down);
    }
}
