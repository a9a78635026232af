using System;

namespace GetIP.Example
{
    /// <summary>
    /// The caller's part: calls each job of GetIP once and prints what comes back.
    /// </summary>
    public class Program
    {
        public static void Main()
        {
            Console.WriteLine(new GetHostName().HostName());
            Console.WriteLine(new GetIPAddress().IP());
            Console.WriteLine(new GetMac().MacAddress());
            Console.WriteLine(new GetIPConfig().GetUserName());
            Console.WriteLine(new GetIPConfig().IPConfig());
        }
    }
}
