using System.Management;

namespace GetIP
{
    public class GetMac
    {
        /// <summary>
        /// Returns the MAC of the last IP-enabled adapter, or an empty string when none exists or
        /// any lookup fails.
        /// </summary>
        public string MacAddress()
        {
            string ss = "";

            try
            {
                ManagementClass mc;
                mc = new ManagementClass("Win32_NetworkAdapterConfiguration");

                ManagementObjectCollection moc = mc.GetInstances();
                foreach (ManagementObject mo in moc)
                {
                    // Casts straight to bool, so a null IPEnabled throws and ends the loop through
                    // the catch.
                    if ((bool)mo["IPEnabled"])
                    {
                        ss = mo["MacAddress"].ToString();
                    }
                }
                moc = null;
                mc = null;
                return ss;
            }
            catch
            {
                return ss;
            }
        }
    }
}
