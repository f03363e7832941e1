using System;

namespace ControlCenterDaemon
{
    static class Program
    {
        /// <summary>
        /// The daemon's start: /exit ends at once, otherwise the zones stored for policy 0 are
        /// sent to the LED controller.
        /// </summary>
        static void Main()
        {
            MyArgument argument = new MyArgument();
            argument.parse_args();
            if (argument.is_close_program > 0)
                return;

            MY_DATA_LED_GROUP group = new MY_DATA_LED_GROUP(0);
            foreach (LEDCtrl.REG_LED led in Enum.GetValues(typeof(LEDCtrl.REG_LED)))
                group.wmi_led_control(led);
        }
    }
}
