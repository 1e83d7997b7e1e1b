// Stand-in for Plugin.Connectivity, which no registry serves here: the machine's network state,
// with the airplane mode that the device stand-in's "airplane on|off" sets.
using System.Linq;
using System.Net.NetworkInformation;

namespace Plugin.Connectivity
{
    public class CrossConnectivity
    {
        public static CrossConnectivity Current { get; } = new CrossConnectivity();

        public bool AirplaneMode { get; set; }

        // Loopback counts as a network: the servers this app reaches here live on this machine.
        public bool IsConnected => !AirplaneMode && NetworkInterface.GetAllNetworkInterfaces()
            .Any(i => i.OperationalStatus != OperationalStatus.Down);
    }
}
