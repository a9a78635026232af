using System;

namespace GetIP.Example
{
    /// <summary>
    /// Calls each method of GetIP once and prints what comes back.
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
