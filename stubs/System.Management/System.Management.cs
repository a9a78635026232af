// Stand-in for System.Management (WMI), which exists only on Windows. It holds only the members
// that GetIP calls, and answers the two WMI classes that GetIP asks for from this machine's own
// state; any other class name fails, as WMI does. It holds no native handles, so Dispose frees
// nothing.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Net.NetworkInformation;

namespace System.Management
{
    public class ManagementClass : IDisposable
    {
        private readonly string path;

        public ManagementClass(string path)
        {
            this.path = path;
        }

        public ManagementObjectCollection GetInstances()
        {
            if (path == "Win32_ComputerSystem")
            {
                // Like WMI, DOMAIN\user of the user running the process.
                return new ManagementObjectCollection(new[]
                {
                    new ManagementObject(new Dictionary<string, object>
                    {
                        ["UserName"] = Environment.UserDomainName + "\\" + Environment.UserName
                    })
                });
            }
            if (path == "Win32_NetworkAdapterConfiguration")
            {
                // One instance per adapter, loopback left out as WMI leaves it out.
                return new ManagementObjectCollection(NetworkInterface.GetAllNetworkInterfaces()
                    .Where(adapter => adapter.NetworkInterfaceType != NetworkInterfaceType.Loopback)
                    .Select(adapter =>
                    {
                        byte[] mac = adapter.GetPhysicalAddress().GetAddressBytes();
                        return new ManagementObject(new Dictionary<string, object>
                        {
                            ["IPEnabled"] = adapter.GetIPProperties().UnicastAddresses.Count > 0,
                            ["MacAddress"] = mac.Length == 0 ? null : BitConverter.ToString(mac).Replace('-', ':')
                        });
                    }));
            }
            throw new ArgumentException("Not found: WMI class " + path);
        }

        public void Dispose()
        {
        }
    }

    public class ManagementObjectCollection : IEnumerable, IDisposable
    {
        private readonly List<ManagementObject> objects;

        internal ManagementObjectCollection(IEnumerable<ManagementObject> objects)
        {
            this.objects = objects.ToList();
        }

        public IEnumerator GetEnumerator()
        {
            return objects.GetEnumerator();
        }

        public void Dispose()
        {
        }
    }

    public class ManagementObject : IDisposable
    {
        private readonly Dictionary<string, object> properties;

        internal ManagementObject(Dictionary<string, object> properties)
        {
            this.properties = properties;
        }

        public object this[string propertyName]
        {
            get { return properties[propertyName]; }
        }

        public void Dispose()
        {
        }
    }
}
