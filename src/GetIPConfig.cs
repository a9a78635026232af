using System;
using System.Net.Sockets;
using System.Management;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Net.NetworkInformation;

namespace GetIP
{
    public class GetIPConfig
    {
        public string IPConfig()
        {
            JObject result = new JObject();
            JObject json = new JObject();
            string outjson = "";
            try
            {
                string userName = GetUserName();
                if (userName == "")
                {
                    GetHostName gh = new GetHostName();
                    userName = gh.HostName();
                }
                json.Add("hostName", userName);
                // Counts reported adapters; once one has been written, every later adapter is
                // skipped, so the result keys are added only once.
                int i = 0;
                NetworkInterface[] adapters = NetworkInterface.GetAllNetworkInterfaces();
                foreach (NetworkInterface adapter in adapters)
                {
                    if (i != 0) { continue; }
                    string strPhysicalAddress = adapter.GetPhysicalAddress().ToString();
                    string strOperationalStatus = adapter.OperationalStatus.ToString();
                    // Status is compared by its enum name, so any state other than Up skips the
                    // adapter.
                    if (strOperationalStatus != "Up") { continue; }
                    string ipv4 = "";
                    string ipv6 = "";
                    IPInterfaceProperties ipProperties = adapter.GetIPProperties();
                    UnicastIPAddressInformationCollection ipAddresses = ipProperties.UnicastAddresses;
                    // Each family keeps its last unicast address, or stays empty if the adapter
                    // has none of that family.
                    foreach (UnicastIPAddressInformation ip in ipAddresses)
                    {
                        if (ip.Address.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork)
                        {
                            ipv4 = ip.Address.ToString();
                        }
                        if (ip.Address.AddressFamily == System.Net.Sockets.AddressFamily.InterNetworkV6)
                        {
                            ipv6 = ip.Address.ToString();
                        }
                    }
                    if (ipv4 == "127.0.0.1" || ipv4 == "localhost") { continue; }
                    // So is an adapter whose hardware address is empty or short, such as a tunnel.
                    if (strPhysicalAddress.Length < 12) { continue; }
 
                    json.Add("ipv4", ipv4);
                    json.Add("ipv6", ipv6);
                    // A 12-hex-digit address, e.g. "001A2B3C4D5E", becomes "00-1A-2B-3C-4D-5E".
                    strPhysicalAddress = strPhysicalAddress.Substring(0, 2) + "-" + strPhysicalAddress.Substring(2, 2)
                        + "-" + strPhysicalAddress.Substring(4, 2)
                        + "-" + strPhysicalAddress.Substring(6, 2)
                        + "-" + strPhysicalAddress.Substring(8, 2)
                        + "-" + strPhysicalAddress.Substring(10, 2);

                    json.Add("mac", strPhysicalAddress);

                    result.Add("errorCode", "0");
                    result.Add("errorMessage", "成功");
                    result.Add("result", json);
                    // Gives a compact object such as
                    // {"errorCode":"0","errorMessage":…,"result":{"hostName":…,"ipv4":…,"ipv6":…,"mac":…}}.
                    outjson = JsonConvert.SerializeObject(result);
                    i++;
                }
                adapters = null;
            }
            catch (Exception ee)
            {
                result.Add("errorCode", "-1");
                result.Add("errorMessage", ee.Message);
                result.Add("errorMessage1", ee.StackTrace);
                outjson = JsonConvert.SerializeObject(result);
            }
            return outjson;
        }
        /// <summary>
        /// Asks WMI for Win32_ComputerSystem instances and returns the last non-null UserName, or
        /// an empty string when none is set.
        /// </summary>
        public string GetUserName()
        {
            using ManagementClass mc = new ManagementClass("Win32_ComputerSystem");
            using ManagementObjectCollection moc1 = mc.GetInstances();
            string UserName = "";
            foreach (ManagementObject mo in moc1)
            {
                if ((mo["UserName"] != null))//如果有域用户名，则输出
                {
                    UserName = mo["UserName"].ToString();
                }
                // Disposes each WMI object as soon as it has been read.
                mo.Dispose();

            }
            return UserName;
        }
    }
}
