namespace Privilge.IntegrateEvritraID
{
    using Microsoft.Win32;
    using System;
    using System.Management;
    using System.Net.NetworkInformation;

    public static class SystemInfo
    {
        public static string GetSerialNo()
        {
            return QueryWmi("SELECT SerialNumber FROM Win32_BIOS", "SerialNumber");
        }

        public static string GetMachineType()
        {
            return QueryWmi("SELECT Model FROM Win32_ComputerSystem", "Model");
        }

        public static string GetOsVersion()
        {
            return Environment.OSVersion.VersionString;
        }

        /// <summary>
        /// The installed Internet Explorer version, empty when there is none.
        /// </summary>
        public static string IEVersion()
        {
            const string key = @"HKEY_LOCAL_MACHINE\SOFTWARE\Microsoft\Internet Explorer";
            object version = Registry.GetValue(key, "svcVersion", null) ?? Registry.GetValue(key, "Version", null);
            return version == null ? string.Empty : version.ToString();
        }

        /// <summary>
        /// The hardware address of the first working network adapter, empty when there is none.
        /// </summary>
        public static string GetMac()
        {
            foreach (NetworkInterface adapter in NetworkInterface.GetAllNetworkInterfaces())
            {
                if (adapter.OperationalStatus == OperationalStatus.Up && adapter.NetworkInterfaceType != NetworkInterfaceType.Loopback)
                {
                    string mac = adapter.GetPhysicalAddress().ToString();
                    if (mac.Length > 0)
                    {
                        return mac;
                    }
                }
            }
            return string.Empty;
        }

        public static bool IsConnected()
        {
            return NetworkInterface.GetIsNetworkAvailable();
        }

        /// <summary>
        /// The first value of a WMI property, empty where WMI is missing or has no value.
        /// </summary>
        private static string QueryWmi(string query, string property)
        {
            try
            {
                using (ManagementObjectSearcher searcher = new ManagementObjectSearcher(query))
                {
                    foreach (ManagementBaseObject item in searcher.Get())
                    {
                        object value = item[property];
                        if (value != null)
                        {
                            return value.ToString().Trim();
                        }
                    }
                }
            }
            catch (Exception e)
            {
                LogHelper.Info("WMI " + query + ": " + e.Message);
            }
            return string.Empty;
        }
    }
}
