namespace ControlCenterDaemon
{
    using System.Management;

    /// <summary>
    /// Sends keyboard LED zones to the LED controller, a WMI class in root\WMI.
    /// </summary>
    public class LEDCtrl
    {
        public enum REG_LED { LOGO, TRUNK, LED1, LED2, LED3 };

        /// <summary>
        /// data is one zone packed as MY_DATA_LED packs it.
        /// </summary>
        public static void SetSingleDevice(uint led, uint data)
        {
            using (ManagementClass mc = new ManagementClass(@"root\WMI:KeyboardLEDControl"))
            using (ManagementObjectCollection instances = mc.GetInstances())
            {
                foreach (ManagementObject mObj in instances)
                {
                    mObj.InvokeMethod("SetSingleDevice", new object[] { led, data });
                    mObj.Dispose();
                }
            }
        }
    }
}
