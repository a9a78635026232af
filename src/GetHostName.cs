/*
 * Returns the local machine's host name as reported by DNS.
 */
using System.Net;

namespace GetIP
{
    public class GetHostName
    {
        public string HostName()
        {
            return Dns.GetHostName();
        } 
    }
}
