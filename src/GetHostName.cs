using System.Net;

namespace GetIP
{
    public class GetHostName
    {
        /// <summary>
        /// Returns the local host name as reported by DNS.
        /// </summary>
        public string HostName()
        {
           
           string hn =  Dns.GetHostName();
           return hn;
        } 
    }
}
