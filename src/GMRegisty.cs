using System;
using Microsoft.Win32;

namespace ControlCenterDaemon
{
    /// <summary>
    /// Keeps each policy's LED text under HKEY_CURRENT_USER\Software\ControlCenterDaemon, in the
    /// value LED_Policy followed by the policy number.
    /// </summary>
    class GMRegisty
    {
        const string KeyName = @"Software\ControlCenterDaemon";

        /// <summary>
        /// A policy with nothing stored gives "", which loads as zeros.
        /// </summary>
        public static string GetRegistryStr(Byte policy)
        {
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(KeyName))
            {
                return key?.GetValue("LED_Policy" + policy) as string ?? "";
            }
        }

        public static void SetRegistryStr(Byte policy, string str)
        {
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(KeyName))
            {
                key.SetValue("LED_Policy" + policy, str);
            }
        }
    }
}
