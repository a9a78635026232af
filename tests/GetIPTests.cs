/*
 * Checks each GetIP result against what the running machine reports through Environment, Dns and
 * NetworkInformation, so expected values are worked out at test time rather than fixed. The last
 * test builds its own adapters: on a dedicated thread it enters a fresh network namespace, creates
 * a tun device and a veth pair, and runs IPConfig there. Results travel back through captured
 * locals that are read only after Join.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using Newtonsoft.Json.Linq;
using Xunit;

namespace GetIP.Tests
{
    /// <summary>
    /// Each result is checked against what this machine itself reports.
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
            // Any non-loopback adapter that has a unicast address is accepted, in colon-separated
            // form, so adapter order does not affect the result.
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
            // First throws when no non-loopback adapter is Up, which fails this test on such a
            // machine.
            NetworkInterface adapter = NetworkInterface.GetAllNetworkInterfaces()
                .First(a => a.OperationalStatus == OperationalStatus.Up && a.NetworkInterfaceType != NetworkInterfaceType.Loopback);
            JObject report = JObject.Parse(new GetIPConfig().IPConfig());
            Assert.Equal("0", (string)report["errorCode"]);
            Assert.Equal(new GetIPConfig().GetUserName(), (string)report["result"]["hostName"]);
            Assert.Contains((string)report["result"]["ipv4"], adapter.GetIPProperties().UnicastAddresses.Select(ip => ip.Address.ToString()));
            // Here the expected MAC keeps BitConverter's dashes, unlike the colon form in the
            // MacAddress test.
            Assert.Equal(BitConverter.ToString(adapter.GetPhysicalAddress().GetAddressBytes()), (string)report["result"]["mac"]);
        }

        [DllImport("libc")]
        private static extern int unshare(int flags);

        [DllImport("libc")]
        private static extern int ioctl(IntPtr fd, ulong request, byte[] ifreq);

        [Fact]
        public void IPConfigSkipsAnUpAdapterWithoutHardwareAddress()
        {
            // A thread of its own in a new network namespace (CLONE_NEWNET) holds an Up tun
            // adapter, which has no hardware address, listed before an Up veth pair.
            string report = null, mac = null;
            int tunSet = -1;
            // unshare acts on the calling thread alone, so the namespace change stays off the test
            // runner's thread; Join makes report, mac and tunSet safe to read afterwards.
            Thread thread = new Thread(() =>
            {
                // Without the privilege to unshare, the thread returns early and tunSet stays -1,
                // so the assertion after Join fails.
                if (unshare(0x40000000) != 0) { return; }
                using FileStream tun = new FileStream("/dev/net/tun", FileMode.Open, FileAccess.ReadWrite);
                // The request follows Linux struct ifreq: a 16-byte interface name field, then the
                // flags at offset 16.
                byte[] ifreq = new byte[40];
                Encoding.ASCII.GetBytes("tun0").CopyTo(ifreq, 0);
                BitConverter.GetBytes((short)0x1001).CopyTo(ifreq, 16); // IFF_TUN | IFF_NO_PI
                tunSet = ioctl(tun.SafeFileHandle.DangerousGetHandle(), 0x400454ca, ifreq); // TUNSETIFF
                foreach (string args in new[] { "link set tun0 up",
                    "link add veth0 type veth peer name veth1", "link set veth0 up", "link set veth1 up" })
                {
                    // These processes start from this thread and so act inside its new namespace.
                    Process.Start("ip", args).WaitForExit();
                }
                // The kernel marks the links Up a moment after "ip link set" returns.
                for (int tries = 0; mac == null && tries < 50; tries++)
                {
                    Thread.Sleep(100);
                    NetworkInterface[] up = NetworkInterface.GetAllNetworkInterfaces()
                        .Where(a => a.OperationalStatus == OperationalStatus.Up).ToArray();
                    // mac stays null until tun0 shows Up; after that the expected value is the
                    // first Up adapter with a 6-byte address, a veth end. About 50 tries of 100 ms
                    // give up to five seconds.
                    mac = up.Any(a => a.Name == "tun0") ? up.Where(a => a.GetPhysicalAddress().GetAddressBytes().Length == 6)
                        .Select(a => BitConverter.ToString(a.GetPhysicalAddress().GetAddressBytes())).FirstOrDefault() : null;
                }
                report = new GetIPConfig().IPConfig();
            });
            thread.Start();
            thread.Join();
            Assert.Equal(0, tunSet);
            Assert.NotNull(mac);
            Assert.Equal("0", (string)JObject.Parse(report)["errorCode"]);
            // IPConfig must pass over tun0, whose address is empty, and report the veth adapter.
            Assert.Equal(mac, (string)JObject.Parse(report)["result"]["mac"]);
        }
    }
}
