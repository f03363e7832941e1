/*
 * Reads the friendly name of a power scheme and then each setting in that scheme's video subgroup,
 * with its AC value, through the Windows power-management functions available from
 * MyPowerPlanBase. The first overload asks Windows for the active scheme, while the second takes a
 * scheme GUID and copies it into unmanaged memory. Both follow the same sequence: a size query and
 * a read for the scheme name, then enumeration of setting GUIDs by index, reading each one's AC
 * value and name. Results go only to the console and MyDebug.show, and nothing is returned or
 * stored.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace ControlCenterDaemon
{
    public class MyPowerPlanDebug : MyPowerPlanBase
    {

        /// <summary>
        /// guid receives a block allocated by PowerGetActiveScheme, which is why the finally
        /// releases it with LocalFree; if that call fails, guid stays zero and nothing is freed.
        /// </summary>
        protected void GetCurrentPowerEnumerateVistaAPI()
        {
            IntPtr guid = IntPtr.Zero;


            try
            {
                uint rval;
                // Retrieve the active scheme guid.
                rval = PowerGetActiveScheme(IntPtr.Zero, ref guid);
                if (rval != ERROR_SUCCESS)
                {
                    // Returning here still runs the finally block.
                    return;
                }
                string friendlyName;
                uint bufferSize = 0;

                // Read the friendly name.
                System.Text.StringBuilder stringBuilder = new StringBuilder();
                // The first call passes an empty builder and a size of 0 so that bufferSize comes
                // back holding the size needed.
                rval = PowerReadFriendlyName(IntPtr.Zero,
                                                guid,
                                                IntPtr.Zero,
                                                IntPtr.Zero,
                                                stringBuilder,
                                                ref bufferSize);
                // If buffer was too small, increase its size and try again.
                if (rval == 234)
                {
                    stringBuilder.Capacity = (int)bufferSize;
                    
                    rval = PowerReadFriendlyName(IntPtr.Zero,
                                                guid,
                                                IntPtr.Zero,
                                                IntPtr.Zero,
                                                stringBuilder,
                                                ref bufferSize);
                }

                if (rval != ERROR_SUCCESS)
                {
                    return;
                }
                friendlyName = stringBuilder.ToString();
                Console.WriteLine("ReadFriendlyName = " + friendlyName);

                // Now lets loop through the power settings of the video sub group.
                uint settingIndex = 0;
                Guid settingGuid = Guid.Empty;
                // A Guid marshals to 16 bytes, so guidSize starts at 16, the size of the
                // settingGuid buffer.
                uint guidSize = System.Convert.ToUInt32(Marshal.SizeOf(GUID_VIDEO_SUBGROUP));
                // Each pass puts the next setting GUID under GUID_VIDEO_SUBGROUP into settingGuid.
                // The first non-success return ends the list.
                while (PowerEnumerate(IntPtr.Zero,
                                      guid,
                                      ref GUID_VIDEO_SUBGROUP,
                                      POWER_DATA_ACCESSOR.ACCESS_INDIVIDUAL_SETTING,
                                      settingIndex,
                                      ref settingGuid,
                                      ref guidSize) == ERROR_SUCCESS)
                {
                    // Offers 4 bytes for the value of this setting in the current scheme.
                    uint acValueSize = 4;
                    IntPtr acValue = IntPtr.Zero;
                    int valueType = 0;
                    rval = PowerReadACValue
                    (
                        IntPtr.Zero, guid, IntPtr.Zero,
                        ref settingGuid, ref valueType, ref acValue, ref acValueSize
                    );

                    // This PowerReadFriendlyName call takes the subgroup and setting GUIDs as
                    // pointers, so both are copied into unmanaged blocks and freed again once per
                    // loop pass.
                    var powerGuidPtr = Marshal.AllocHGlobal(Marshal.SizeOf(GUID_VIDEO_SUBGROUP));
                    Marshal.StructureToPtr(GUID_VIDEO_SUBGROUP, powerGuidPtr, false);
                    var SettingGuidPtr = Marshal.AllocHGlobal(Marshal.SizeOf(settingGuid));
                    Marshal.StructureToPtr(settingGuid, SettingGuidPtr, false);

                    // The setting name gets a fixed size of 200 with no second attempt, unlike the
                    // scheme name above.
                    uint friendlyNamePowerSettingBufferSize = 200;
                    StringBuilder buffer = new StringBuilder((int)friendlyNamePowerSettingBufferSize);
                    rval = PowerReadFriendlyName(IntPtr.Zero, guid, powerGuidPtr, SettingGuidPtr, buffer, ref friendlyNamePowerSettingBufferSize);
                    MyDebug.show(buffer.ToString() + " = " + acValue.ToString());
                    Marshal.FreeHGlobal(powerGuidPtr);
                    Marshal.FreeHGlobal(SettingGuidPtr);
                    settingIndex++;
                }
            }
            finally
            {
                // Cleanup memory.
                if (guid != IntPtr.Zero)
                {
                    // LocalFree returns zero on success, so a non-zero result marks a failed
                    // release, which is only noted here.
                    if (LocalFree(guid) != IntPtr.Zero)
                    {
                        // DEBUG: Failure: could not free memory.
                    }
                }
            }
        }
        /// <summary>
        /// Runs the same sequence as the overload above but for the given scheme GUID; both the
        /// scheme GUID and the subgroup GUID are placed in AllocHGlobal memory before the try, and
        /// the subgroup block is reused for every PowerEnumerate call.
        /// </summary>
        protected void GetCurrentPowerEnumerateVistaAPI(Guid active_guid)
        {
            var guid = Marshal.AllocHGlobal(Marshal.SizeOf(active_guid));
            Marshal.StructureToPtr(active_guid, guid, false);

            // Sized from active_guid, which works because both values are 16-byte Guids.
            var powerGuidPtr = Marshal.AllocHGlobal(Marshal.SizeOf(active_guid));
            Marshal.StructureToPtr(MyPowerPlanBase.GUID_VIDEO_SUBGROUP, powerGuidPtr, false);

            try
            {
                uint rval;
                string friendlyName;
                uint bufferSize = 0;

                // Read the friendly name.
                System.Text.StringBuilder stringBuilder = new StringBuilder();
                rval = PowerReadFriendlyName(IntPtr.Zero,
                                                guid,
                                                IntPtr.Zero,
                                                IntPtr.Zero,
                                                stringBuilder,
                                                ref bufferSize);
                // If buffer was too small, increase its size and try again.
                if (rval == 234)
                {
                    stringBuilder.Capacity = (int)bufferSize;

                    rval = PowerReadFriendlyName(IntPtr.Zero,
                                                guid,
                                                IntPtr.Zero,
                                                IntPtr.Zero,
                                                stringBuilder,
                                                ref bufferSize);
                }

                if (rval != ERROR_SUCCESS)
                {
                    return;
                }
                friendlyName = stringBuilder.ToString();
                Console.WriteLine("ReadFriendlyName = " + friendlyName);

                // Now lets loop through the power settings of the video sub group.
                uint settingIndex = 0;
                Guid settingGuid = Guid.Empty;
                // typeof(Guid) gives the same 16 bytes as the subgroup size used in the first
                // overload.
                uint guidSize = System.Convert.ToUInt32(Marshal.SizeOf(typeof(Guid)));
                while (PowerEnumerate(IntPtr.Zero,
                                      guid,
                                      powerGuidPtr,
                                      POWER_DATA_ACCESSOR.ACCESS_INDIVIDUAL_SETTING,
                                      settingIndex,
                                      ref settingGuid,
                                      ref guidSize) == ERROR_SUCCESS)
                {
                    uint acValueSize = 4;
                    IntPtr acValue = IntPtr.Zero;
                    int valueType = 0;
                    rval = PowerReadACValue
                    (
                        IntPtr.Zero, guid, IntPtr.Zero,
                        ref settingGuid, ref valueType, ref acValue, ref acValueSize
                    );

                    // The subgroup GUID is copied again into a fresh block on each pass for the
                    // name lookup, separate from powerGuidPtr, which stays live for the
                    // enumeration.
                    var powerGuidPtr2 = Marshal.AllocHGlobal(Marshal.SizeOf(GUID_VIDEO_SUBGROUP));
                    Marshal.StructureToPtr(GUID_VIDEO_SUBGROUP, powerGuidPtr2, false);
                    var SettingGuidPtr = Marshal.AllocHGlobal(Marshal.SizeOf(settingGuid));
                    Marshal.StructureToPtr(settingGuid, SettingGuidPtr, false);

                    uint friendlyNamePowerSettingBufferSize = 200;
                    StringBuilder buffer = new StringBuilder((int)friendlyNamePowerSettingBufferSize);
                    rval = PowerReadFriendlyName(IntPtr.Zero, guid, powerGuidPtr2, SettingGuidPtr, buffer, ref friendlyNamePowerSettingBufferSize);
                    MyDebug.show(buffer.ToString() + " = " + acValue.ToString());
                    Marshal.FreeHGlobal(powerGuidPtr2);
                    Marshal.FreeHGlobal(SettingGuidPtr);
                    settingIndex++;
                }
            }
            finally
            {
                // Cleanup memory.
                if (guid != IntPtr.Zero)
                {
                    if (LocalFree(guid) != IntPtr.Zero)
                    {
                        // DEBUG: Failure: could not free memory.
                    }
                }
                // powerGuidPtr is freed only here, after the loop, since every PowerEnumerate call
                // uses it.
                Marshal.FreeHGlobal(powerGuidPtr);
            }
        }

    }
}
