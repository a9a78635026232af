/*
 * Resolves the local host name through DNS and returns its addresses as one string, with IPv4
 * first and IPv6 second, joined by a caret.
 */
using System.Net;
using System.Net.Sockets;

namespace GetIP
{
    public class GetIPAddress
    {
        public string IP()
        {
            string ipv4 = "";
            string ipv6 = "";
            try
            {
                string hostName = Dns.GetHostName();
                IPHostEntry ipEntry = Dns.GetHostEntry(hostName);


                // Later matches overwrite earlier ones, so each part keeps the last address of its
                // family in the list.
                for (int i = 0; i < ipEntry.AddressList.Length; i++)
                {

                    if (ipEntry.AddressList[i].AddressFamily == AddressFamily.InterNetwork)
                    {

                        ipv4 = ipEntry.AddressList[i].ToString();

                    }
                    if (ipEntry.AddressList[i].AddressFamily == AddressFamily.InterNetworkV6)
                    {

                        ipv6 = ipEntry.AddressList[i].ToString();

                    }

                }
                ipEntry = null;
                return ipv4 + "^" + ipv6;
            }
            catch
            {
                // On any failure, returns whatever was found so far, e.g. "^" when nothing was
                // found.
                return ipv4 + "^" + ipv6;
            }
        }
    }
}
