/*
 * Locates a graphics adapter listed in VGA.ini in the process's current directory, then enables or
 * disables it together with a paired companion device. SwitchDevice walks the numbered HWID keys
 * and uses FindtheVGADevice to test each one against the Plug and Play devices that WMI reports.
 * For a match it reads the paired Framework entry and passes both IDs through DisableDevice. INI
 * reads go through GetStringFromProfile, which reuses one buffer per instance, so calls on the
 * same instance should not overlap.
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

    public class MyGPUFunc : MyWmiBase
    {
        /// <summary>
        /// Numbered from 1, so Discrete is 2 and UMA is 3.
        /// </summary>
        public enum GPUMMode
        {
            Hybrid = 1,
            Discrete,
            UMA
        }
        /// <summary>
        /// OFF is 1 and ON is 2.
        /// </summary>
        public enum HSR
        {
            OFF = 1,
            ON,
        }

        public readonly string WMI_Win32_PnPEntity = "Win32_PnPEntity";

        /// <summary>Temp String Builder</summary>
        public StringBuilder TmpStrBld = new StringBuilder(1024);

        class Win32API
        {
            [DllImport("kernel32", CharSet = CharSet.Unicode, SetLastError = true)]
            public static extern int GetPrivateProfileString(string sectionName, string keyName, string defaultReturnString, StringBuilder returnString, int returnStringLength, string filePath);
        }


        /// <summary>
        /// Does a case-sensitive substring match against every device's PNPDeviceID, so a shorter
        /// ID matches each device whose ID contains it. The scan continues after a hit and disposes
        /// each object it visits.
        /// </summary>
        public bool FindtheVGADevice(string HWID)
        {
            bool isFound = false;
            using (ManagementClass mc = new ManagementClass(WMI_Win32_PnPEntity))
            using (ManagementObjectCollection instances = mc.GetInstances())
            {
                foreach (ManagementObject mObj in instances)
                {
                    if (mObj["PNPDeviceID"] != null && mObj["PNPDeviceID"].ToString().Contains(HWID))
                    {
                        isFound = true;
                    }
                    mObj.Dispose();
                }
            }
            return isFound;
        }
        /// <summary>
        /// Both branches pass the same predicate, which tests the upper-cased device string for
        /// HWID; they differ only in the flag handed to DisableHardware.
        /// </summary>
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
        /// Reads through the Win32 INI API into a 1024-character buffer, so longer values come back
        /// truncated. A missing key or file yields defaultReturnString.
        /// </summary>
        public string GetStringFromProfile(string sectionName, string keyName, string defaultReturnString, string filePath)
        {
            TmpStrBld.Clear();
            Win32API.GetPrivateProfileString(sectionName, keyName, defaultReturnString, TmpStrBld, 1024, filePath);
            return TmpStrBld.ToString();
        }

        public bool SwitchDevice(bool IsDisable)
        {
            bool isFoundVGA = false;
            int max = 64;
            string VGA_HWID = string.Empty;
            string VGA_Framework = string.Empty;

            string ConfigININame = "VGA.ini";
            string filePath = String.Format(@"{0}\{1}"
                                            , Directory.GetCurrentDirectory()
                                            , ConfigININame);

            // Probes VGA1 to VGA64 under [HWID], skipping missing keys rather than ending the
            // search. If VGA3 names a present device, FK3 under [Framework] is read, and a missing
            // FK3 fails the whole switch without trying later entries.
            for (int i = 0; i < max; i++)
            {
                VGA_HWID = GetStringFromProfile("HWID"
                                          , "VGA" + (i + 1).ToString()
                                          , "FAIL"
                                          , filePath);
                // "FAIL" is the sentinel default, so an entry whose value is literally FAIL is
                // treated as absent.
                if (VGA_HWID != "FAIL")
                {
                    if (FindtheVGADevice(VGA_HWID))
                    {
                        VGA_Framework = GetStringFromProfile("Framework"
                                            , "FK" + (i + 1).ToString()
                                            , "FAIL"
                                            , filePath);
                        if (VGA_Framework != "FAIL")
                        {
                            isFoundVGA = true;
                            break;
                        }
                        else
                        {
                            MyDebug.show("Ini setting wrong");

                            return false;
                        }

                    }
                }
            }

            MyDebug.show(String.Format("VGA_HWID = {0}", VGA_HWID));
            MyDebug.show(String.Format("VGA_Framework = {0}", VGA_Framework));

            if (isFoundVGA == true)
            {
                // The adapter is switched first, then its companion, with a one-second pause after
                // each.
                DisableDevice(IsDisable, VGA_HWID);

                Thread.Sleep(1000);

                DisableDevice(IsDisable, VGA_Framework);

                Thread.Sleep(1000);

                if (IsDisable == true)
                {
                    MyDebug.show("Finish disable device");
                }
                else
                {
                    MyDebug.show("Finish enable device");
                }
            }
            else
            {
                MyDebug.show("VGA not found");
                return false;
            }
            return true;
        }
    }
}
