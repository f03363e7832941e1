/*
 * Packs one LED's settings into a single 32-bit word and groups six such words, five of which can
 * be read from and written to one semicolon-separated hex string. MY_DATA_LED exposes bit fields
 * of its input word through properties that clear the old bits before OR-ing in the new ones, so a
 * setter leaves the other fields as they were. MY_DATA_LED_GROUP keeps the words in LED_arr and
 * hands out ref access to them. Its str_format carries elements 1 to 5 through load_reg, save_reg
 * and the string constructor, and wmi_led_control sends one element to LEDCtrl.
 */
using System;

namespace ControlCenterDaemon
{
    /// <summary>
    /// Layout of input, high bits first: 4 bits mode, 4 bits brightness, then 8 bits each of red,
    /// green and blue; for example 0x3A102030 reads as led_mode 3, brightness 10, red 0x10, green
    /// 0x20, blue 0x30.
    /// </summary>
    public struct MY_DATA_LED
    {
        public UInt32 input;

        public MY_DATA_LED(UInt32 data)
        {
            input = data;

        }

        public string str_format
        {
            // Gives lowercase hex without leading zeros, so 0x00000010 becomes "10".
            get { return Convert.ToString(input, 16); }
            set
            {
                try
                {
                    // Text that fails to parse as hex in the UInt32 range resets the whole word to
                    // 0, not only one field.
                    input = Convert.ToUInt32(value, 16);
                }
                catch (Exception)
                {
                    input = 0;
                }
            }
        }
        public Byte led_mode
        {
            get { return (Byte)((input >> 28) & 0xF); }
            set
            {
                input &= 0x0FFFFFFF;
                // Bits of value above the low four are shifted past bit 31 and dropped, so only 0
                // to 15 can be stored.
                input |= (UInt32)value << 28;
            }
        }

        public int brightness
        {
            get { return (Int32)(input >> 24) & 0xF; }
            set
            {
                input &= 0xF0FFFFFF;
                // The value is masked to 4 bits first, so 17 is stored as 1.
                input |= (UInt32)((value & 0xF) << 24);
            }
        }

        public System.Drawing.Color color
        {
            set {
                this.red = value.R;
                this.green = value.G;
                this.blue = value.B;
            }
        }

        public UInt32 rgb
        {
            get { return input & 0x00FFFFFF; }
            set
            {
                input &= 0xFF000000;
                input |= value;
            }
        }

        public Byte red
        {
            get { return (Byte)((input >> 16) & 0xFF); }
            set
            {
                input &= 0xFF00FFFF;
                input |= (UInt32)(value << 16);
            }
        }

        public Byte green
        {
            get { return (Byte)((input >> 8) & 0xFF); }
            set
            {
                input &= 0xFFFF00FF;
                input |= (UInt32)(value << 8);
            }
        }

        public Byte blue
        {
            get { return (Byte)((input >> 0) & 0xFF); }
            set
            {
                input &= 0xFFFFFF00;
                input |= value;
            }
        }
    }

    public class MY_DATA_LED_GROUP
    {
        public enum REG_LED_NO { REV = 0, LOGO = 1, TRUNK = 2, LED1 = 3, LED2 = 4, LED3 = 5 };
        /// <summary>
        /// Starts at REV (0), the element that str_format neither reads nor writes, until a caller
        /// sets it.
        /// </summary>
        public REG_LED_NO LED_cur_index;
        
        /// <summary>
        /// Each of these properties returns a reference into LED_arr, so a setter called through
        /// them, such as LED1.str_format = ..., changes the stored struct itself rather than a
        /// copy.
        /// </summary>
        public ref MY_DATA_LED LED_cur
        {
            get { return ref LED_arr[(int)LED_cur_index]; }
        }
        public ref MY_DATA_LED LED_LOGO
        {
            get { return ref LED_arr[(int)REG_LED_NO.LOGO]; }
        }
        public ref MY_DATA_LED LED_TRUNK
        {
            get { return ref LED_arr[(int)REG_LED_NO.TRUNK]; }
        }
        public ref MY_DATA_LED LED1
        {
            get { return ref LED_arr[(int)REG_LED_NO.LED1]; }
        }
        public ref MY_DATA_LED LED2
        {
            get { return ref LED_arr[(int)REG_LED_NO.LED2]; }
        }
        public ref MY_DATA_LED LED3
        {
            get { return ref LED_arr[(int)REG_LED_NO.LED3]; }
        }
        public MY_DATA_LED[] LED_arr = new MY_DATA_LED[6];

        public MY_DATA_LED_GROUP()
        {
            for (int i = 0; i < this.LED_arr.Length; i++)
                this.LED_arr[i].input = 0;
        }
        public MY_DATA_LED_GROUP(string input)
        {
            this.str_format = input;
        }
        public MY_DATA_LED_GROUP(Byte policy)
        {
            load_reg(policy);
        }
        /// <summary>
        /// The parameter order differs from the stored order in str_format, which is logo, trunk,
        /// LED1, LED2, LED3.
        /// </summary>
        public MY_DATA_LED_GROUP(string led1, string led2, string led3, string logo, string trunk)
        {
            this.LED1.str_format = led1;
            this.LED2.str_format = led2;
            this.LED3.str_format = led3;
            this.LED_LOGO.str_format = logo;
            this.LED_TRUNK.str_format = trunk;
        }
        /// <summary>
        /// Picks field SltZone - 1 of the split string, so SltZone counts from 1; a missing field
        /// or one that is not valid hex yields 0, but the Split itself sits outside the try.
        /// </summary>
        private UInt32 ParsingRegStrToLEDData(string LEDDataStr, Byte SltZone)
        {
            char[] delimiterChars = { ';'};
            string[] list = LEDDataStr.Split(delimiterChars);
            UInt32 retLED = 0;
            try
            {
                retLED = Convert.ToUInt32(list[(SltZone - 1)], 16);
            }
            catch (Exception)
            {
                retLED = 0x0;
            }
            return retLED;
        }

        private int all_brightness
        {
            get { return LED3.brightness; }
            set
            {
                LED1.brightness = value;
                LED2.brightness = value;
                LED3.brightness = value;
                LED_LOGO.brightness = value;
                LED_TRUNK.brightness = value;
            }
        }
        /// <summary>
        /// Sets only LED1 to LED3, leaving logo and trunk as they were; reading returns LED3's
        /// value alone.
        /// </summary>
        public int keyboard_brightness
        {
            get { return LED3.brightness; }
            set
            {
                LED1.brightness = value;
                LED2.brightness = value;
                LED3.brightness = value;
            }
        }

        public void wmi_led_control(LEDCtrl.REG_LED led)
        {
            MY_DATA_LED _led = new MY_DATA_LED();
            // Assigning from a ref property copies the struct into _led, so the colour change
            // below alters only what is sent, not the stored LED.
            switch (led)
            {
                case LEDCtrl.REG_LED.LED1:
                    _led = this.LED1;
                    break;
                case LEDCtrl.REG_LED.LED2:
                    _led = this.LED2;
                    break;
                case LEDCtrl.REG_LED.LED3:
                    _led = this.LED3;
                    break;
                case LEDCtrl.REG_LED.LOGO:
                    _led = this.LED_LOGO;
                    break;
                case LEDCtrl.REG_LED.TRUNK:
                    _led = this.LED_TRUNK;
                    break;
                default:
                    return;
            }
            // With brightness 0 the colour sent is forced to 0x10 in each channel; the mode and
            // brightness bits go out unchanged.
            if (_led.brightness == 0)
            {
                _led.red = 0x10;
                _led.green = 0x10;
                _led.blue = 0x10;
            }
            LEDCtrl.SetSingleDevice((uint)led, _led.input);
        }

        public void load_reg(Byte current_policy)
        {
            // Replaces elements 1 to 5 with the fields of the string returned for this policy;
            // save_reg writes the same format back.
            this.str_format = GMRegisty.GetRegistryStr(current_policy);
        }
        public void save_reg(Byte current_policy)
        {
            GMRegisty.SetRegistryStr(current_policy, this.str_format);
        }

        public string str_format
        {
            get
            {
                // Joins elements 1 to 5 in index order with ';', for example "1a000000;ff;0;0;0";
                // element 0 is left out.
                string tmp = "";
                for (int i = 1; i < LED_arr.Length; i++)
                {
                    if(tmp != "")
                        tmp += ";";
                    tmp += LED_arr[i].str_format;
                }
                return tmp;
            }
            
            set
            {
                // Element i takes field i - 1, so "1a000000;ff" sets LOGO to 0x1a000000, TRUNK to
                // 0xff and LED1 to LED3 to 0.
                for (int i = 1; i < LED_arr.Length; i++)
                    LED_arr[i].input = ParsingRegStrToLEDData(value, (byte)i);
            }
        }
    }
}
