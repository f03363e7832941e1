/*
 * Runs the daemon's classes in order and prints what they return. LED zones are stored as policy
 * 1, printed back and sent for each zone. The graphics adapter and the camera are switched off and
 * then on. Last, the power plans are enumerated.
 */
using System;
using ControlCenterDaemon;

/// <summary>
/// Makes the Control Center window's calls to the daemon's classes and prints what each returns.
/// Run it in its output folder, which holds VGA.ini and Camera.ini.
/// </summary>
static class ControlCenterCalls
{
    class PowerPlanListing : MyPowerPlanDebug
    {
        public void List() => GetCurrentPowerEnumerateVistaAPI();
    }

    static void Main()
    {
        MY_DATA_LED_GROUP leds = new MY_DATA_LED_GROUP("3a102030", "3a203040", "3a304050", "1f0000ff", "0");
        leds.save_reg(1);
        Console.WriteLine("Policy 1 stored: " + new MY_DATA_LED_GROUP((byte)1).str_format);
        // Enum.GetValues yields all five REG_LED members, LOGO through LED3, so wmi_led_control
        // runs once for each of them.
        foreach (LEDCtrl.REG_LED led in Enum.GetValues(typeof(LEDCtrl.REG_LED)))
            leds.wmi_led_control(led);

        MyGPUFunc gpu = new MyGPUFunc();
        Console.WriteLine("Graphics adapter switched off: " + gpu.SwitchDevice(true));
        Console.WriteLine("Graphics adapter switched on: " + gpu.SwitchDevice(false));

        MySwitchHWFunc camera = new MySwitchHWFunc();
        // C# evaluates the concatenation left to right, so FindDeviceWithIni runs before
        // Device_HWID is read; the calls below reuse that same property.
        Console.WriteLine("Camera found: " + camera.FindDeviceWithIni("Camera.ini", "Camera") + ", " + camera.Device_HWID);
        camera.SwitchDevice("Camera", camera.Device_HWID, true);
        Console.WriteLine("Camera on after switching off: " + camera.CheckCameraDeviceStatus(camera.Device_HWID));
        camera.SwitchDevice("Camera", camera.Device_HWID, false);
        Console.WriteLine("Camera on after switching on: " + camera.CheckCameraDeviceStatus(camera.Device_HWID));

        new PowerPlanListing().List();
    }
}
