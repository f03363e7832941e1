/*
 * Holds seven power-plan values as plain unsigned fields, with an equality check and a reset to
 * zero.
 */
namespace ControlCenterDaemon
{
    public struct MyPowerPlanData
    {
        public uint hdd_powerdown_timeout_minute;
        public uint desktop_slide_show;
        public uint wlan_save_mode;
        public uint sleep_sleep_after_minute;
        public uint process_min_processor_state;
        public uint display_turn_off_display_after_minute;
        public uint display_brightness;

        /// <summary>
        /// Returns 0 when all seven fields match and 1 otherwise; it gives no ordering, so 1 does
        /// not mean this value is larger.
        /// </summary>
        public int compare(MyPowerPlanData data2)
        {
            if(this.hdd_powerdown_timeout_minute == data2.hdd_powerdown_timeout_minute && 
                this.desktop_slide_show == data2.desktop_slide_show && 
                this.wlan_save_mode == data2.wlan_save_mode && 
                this.sleep_sleep_after_minute == data2.sleep_sleep_after_minute && 
                this.process_min_processor_state == data2.process_min_processor_state && 
                this.display_turn_off_display_after_minute == data2.display_turn_off_display_after_minute && 
                this.display_brightness == data2.display_brightness
            )
                return 0;
            return 1;
        }

        public void clear()
        {
            // Sets every field to 0, the same state as a default-constructed struct.
            this.hdd_powerdown_timeout_minute = 0;
            this.desktop_slide_show = 0;
            this.wlan_save_mode = 0;
            this.sleep_sleep_after_minute = 0;
            this.process_min_processor_state = 0;
            this.display_turn_off_display_after_minute = 0;
            this.display_brightness = 0;
        }
    }
}
