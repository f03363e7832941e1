/*
 * Finds hardware named in an INI file among the Plug and Play devices that WMI reports, switches a
 * matched device on or off, and checks a device's reported status. FindDeviceWithIni walks
 * numbered keys and calls FindtheVGADevice for each one. On success it leaves the match in
 * Device_HWID and IsFoundHWDevice, which callers can then pass to SwitchDevice.
 * CheckCameraDeviceStatus runs its own separate WMI scan, and INI reads share one buffer per
 * instance.
 */
namespace ControlCenterDaemon
{
    using System;
    using System.IO;
    using System.Linq;
    using System.Management;
    using System.Runtime.InteropServices;
    using System.Security.Principal;
    using System.ServiceProcess;
    using System.Text;
    using System.Threading;
    using System.Windows.Forms.VisualStyles;

    public class MySwitchHWFunc : MyWmiBase
    {
        /// <summary>Temp String Builder</summary>
        StringBuilder TmpStrBld = new StringBuilder(1024);

        class Win32API
        {
            [DllImport("kernel32", CharSet = CharSet.Unicode, SetLastError = true)]
            public static extern int GetPrivateProfileString(string sectionName, string keyName, string defaultReturnString, StringBuilder returnString, int returnStringLength, string filePath);
        }

        /// <summary>
        /// Set only by a successful FindDeviceWithIni and never cleared, so after a failed search
        /// it still holds the previous match.
        /// </summary>
        public string Device_HWID = String.Empty;

        /// <summary>
        /// Reset to false at the start of each FindDeviceWithIni call.
        /// </summary>
        public bool IsFoundHWDevice = false;

        /// <summary>
        /// Matches against each entry of the multi-valued HardwareID property and stops at the
        /// first device with a hit. A device whose property is missing is skipped, and an exception
        /// on one device is logged before the scan moves on.
        /// </summary>
        public bool FindtheVGADevice(string HWID)
        {
            bool isFound = false;
            using (ManagementObjectSearcher searcher = new ManagementObjectSearcher("Select * From Win32_PnPEntity"))
            using (ManagementObjectCollection devices = searcher.Get())
            {
                foreach (ManagementObject device in devices)
                {
                    try
                    {
                        string[] array = (string[])device.GetPropertyValue("HardwareID");
                        if (array == null)
                        {
                            continue;
                        }

                        foreach (string hardwareID in array)
                        {
                            if (hardwareID.Contains(HWID))
                            {
                                Console.WriteLine(hardwareID);
                                isFound = true;
                                break;
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        MyDebug.show(ex.ToString());
                    }
                    finally
                    {
                        // Runs on continue and on error too, so each visited object is disposed.
                        device.Dispose();
                    }
                    if (isFound)
                        break;
                }
            }

            return isFound;
        }
        public void DisableDevice(bool IsDisable, string HWID)
        {
            if (IsDisable == true)
            {
                DisableHardware.DisableDevice((n => (n.ToUpperInvariant().Contains(HWID))), true);
            }
            else
            {
                DisableHardware.DisableDevice((n => (n.ToUpperInvariant().Contains(HWID))), false);
            }
        }
        /// <summary>
        /// Works the same way as the INI read in MyGPUFunc: values are limited to 1024 characters,
        /// and the default comes back for a missing key or file.
        /// </summary>
        public string GetStringFromProfile(string sectionName, string keyName, string defaultReturnString, string filePath)
        {
            TmpStrBld.Clear();
            Win32API.GetPrivateProfileString(sectionName, keyName, defaultReturnString, TmpStrBld, 1024, filePath);
            return TmpStrBld.ToString();
        }

        /// <summary>
        /// Keys are the device name plus a number, so a name of "CAM" probes CAM1 to CAM64 under
        /// [HWID] in the named file in the current directory. The first present key that names a
        /// found device wins, and later keys are not read.
        /// </summary>
        public bool FindDeviceWithIni(string IniFileName, string IniDeviceName)
        {
            int max = 64;
            string HWID = string.Empty;

            string filePath = String.Format(@"{0}\{1}"
                                            , Directory.GetCurrentDirectory()
                                            , IniFileName);

            IsFoundHWDevice = false;
            for (int i = 0; i < max; i++)
            {
                HWID = GetStringFromProfile("HWID"
                                            , String.Format("{0}{1}", IniDeviceName, i + 1)
                                            , "FAIL"
                                            , filePath);
                // A value literally equal to FAIL cannot be told apart from a missing key.
                if (HWID != "FAIL")
                {
                    if (FindtheVGADevice(HWID) == true)
                    {
                        IsFoundHWDevice = true;
                        Device_HWID = HWID;
                    }
                }

                if (IsFoundHWDevice == true)
                    break;
            }
            if (IsFoundHWDevice == true)
            {
                MyDebug.show(String.Format("{0} found", IniDeviceName));
                MyDebug.show(String.Format("Device_HWID = {0}", Device_HWID));
                return true;
            }
            else
            {
                MyDebug.show(String.Format("{0} not found", IniDeviceName));
                return false;
            }
        }

        /// <summary>
        /// Does no lookup of its own: HWID is used as given, typically Device_HWID after
        /// FindDeviceWithIni. The call waits half a second before returning.
        /// </summary>
        public void SwitchDevice(string IniDeviceName, string HWID, bool IsDisable)
        {
            MyDebug.show(String.Format("{0}_HWID = {1}", IniDeviceName, HWID));

            DisableDevice(IsDisable, HWID);

            Thread.Sleep(500);

            if (IsDisable == true)
            {
                MyDebug.show(String.Format("Finish to disable target {0} device", IniDeviceName));
            }
            else
            {
                MyDebug.show(String.Format("Finish to enable target {0} device", IniDeviceName));
            }
        }

        /// <summary>
        /// Returns true if any device with a hardware ID containing TargetHWID reports Status "OK".
        /// </summary>
        public bool CheckCameraDeviceStatus(string TargetHWID)
        {
            bool isStatusOK = false;
            // Any exception, such as a null Status value, ends the whole scan, and the method
            // returns whatever was found before it.
            try
            {
                using (ManagementObjectSearcher searcher = new ManagementObjectSearcher("SELECT * FROM Win32_PnPEntity"))
                using (ManagementObjectCollection devices = searcher.Get())
                {
                    foreach (ManagementObject device in devices)
                    {
                        string[] array = (string[])device.GetPropertyValue("HardwareID");

                        if (array != null)
                        {
                            foreach (string hardwareID in array)
                            {
                                if (hardwareID.Contains(TargetHWID))
                                {
                                    Console.WriteLine(String.Format("hardwareID = {0}", hardwareID));

                                    Console.WriteLine("Status: " + device["Status"]);
                                    // This break leaves only the inner loop, so later devices are
                                    // still checked, and a non-OK device cannot undo an earlier
                                    // true.
                                    if (device["Status"].ToString() != "OK")
                                        break;

                                    isStatusOK = true;
                                    break;
                                }
                            }
                        }
                        device.Dispose();
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("An error occurred: " + ex.Message);
            }

            return isStatusOK;
        }
    }
}
