using System;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using Newtonsoft.Json.Linq;
using Xunit;

namespace GetIP.Tests
{
    /// <summary>
    /// One test a job, each checked against what this machine itself reports.
    /// </summary>
    public class GetIPTests
    {
        [Fact]
        public void HostNameIsTheMachineName()
        {
            Assert.Equal(Environment.MachineName, new GetHostName().HostName());
        }

        [Fact]
        public void IPGivesTheLastDnsAddressOfEachFamily()
        {
            IPAddress[] addresses = Dns.GetHostAddresses(Dns.GetHostName());
            string ipv4 = addresses.LastOrDefault(a => a.AddressFamily == AddressFamily.InterNetwork)?.ToString() ?? "";
            string ipv6 = addresses.LastOrDefault(a => a.AddressFamily == AddressFamily.InterNetworkV6)?.ToString() ?? "";
            Assert.Equal(ipv4 + "^" + ipv6, new GetIPAddress().IP());
        }

        [Fact]
        public void MacAddressBelongsToAnAdapterWithAddresses()
        {
            string[] macs = NetworkInterface.GetAllNetworkInterfaces()
                .Where(a => a.NetworkInterfaceType != NetworkInterfaceType.Loopback && a.GetIPProperties().UnicastAddresses.Count > 0)
                .Select(a => BitConverter.ToString(a.GetPhysicalAddress().GetAddressBytes()).Replace('-', ':'))
                .ToArray();
            Assert.Contains(new GetMac().MacAddress(), macs);
        }

        [Fact]
        public void UserNameIsTheProcessUser()
        {
            Assert.EndsWith("\\" + Environment.UserName, new GetIPConfig().GetUserName());
        }

        [Fact]
        public void IPConfigReportsTheFirstUpAdapter()
        {
            NetworkInterface adapter = NetworkInterface.GetAllNetworkInterfaces()
                .First(a => a.OperationalStatus == OperationalStatus.Up && a.NetworkInterfaceType != NetworkInterfaceType.Loopback);
            JObject report = JObject.Parse(new GetIPConfig().IPConfig());
            Assert.Equal("0", (string)report["errorCode"]);
            Assert.Equal(new GetIPConfig().GetUserName(), (string)report["result"]["hostName"]);
            Assert.Contains((string)report["result"]["ipv4"], adapter.GetIPProperties().UnicastAddresses.Select(ip => ip.Address.ToString()));
            Assert.Equal(BitConverter.ToString(adapter.GetPhysicalAddress().GetAddressBytes()), (string)report["result"]["mac"]);
        }
    }
}
