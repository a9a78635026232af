/*
 * Queries WMI network adapter configurations and returns the MAC address of the last IP-enabled
 * one, or an empty string if none is found or the query fails.
 */
using System.Management;

namespace GetIP
{
    public class GetMac
    {
        public string MacAddress()
        {
            string macAddress = "";

            try
            {
                using ManagementClass mc = new ManagementClass("Win32_NetworkAdapterConfiguration");

                using ManagementObjectCollection moc = mc.GetInstances();
                foreach (ManagementObject mo in moc)
                {
                    // Adapters without IP enabled are skipped, so their addresses are never
                    // returned.
                    if ((bool)mo["IPEnabled"])
                    {
                        macAddress = mo["MacAddress"].ToString();
                    }
                    mo.Dispose();
                }
                return macAddress;
            }
            catch
            {
                return macAddress;
            }
        }
    }
}
