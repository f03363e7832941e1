namespace ControlCenterDaemon
{
    using System;
    using System.Management;

    /// <summary>
    /// Disables or enables Plug and Play devices through the methods of Win32_PnPEntity.
    /// </summary>
    public static class DisableHardware
    {
        /// <summary>
        /// Calls Disable or Enable on each device whose device ID the filter accepts.
        /// </summary>
        public static void DisableDevice(Func<string, bool> filter, bool disable)
        {
            using (ManagementObjectSearcher searcher = new ManagementObjectSearcher("SELECT * FROM Win32_PnPEntity"))
            using (ManagementObjectCollection devices = searcher.Get())
            {
                foreach (ManagementObject device in devices)
                {
                    if (device["PNPDeviceID"] != null && filter(device["PNPDeviceID"].ToString()))
                    {
                        device.InvokeMethod(disable ? "Disable" : "Enable", null);
                    }
                    device.Dispose();
                }
            }
        }
    }
}
