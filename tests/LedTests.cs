using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using Xunit;

namespace ControlCenterDaemon.Tests
{
    public class LedTests : StandInTest
    {
        const string Controller = "KeyboardLEDControl\tInstanceName=LED";

        [Fact]
        public void ZonePacksModeBrightnessAndColour()
        {
            MY_DATA_LED led = new MY_DATA_LED();
            led.led_mode = 3;
            led.brightness = 10;
            led.color = Color.FromArgb(0x10, 0x20, 0x30);
            Assert.Equal(0x3A102030u, led.input);
            Assert.Equal("3a102030", led.str_format);
            led.brightness = 0x45;
            Assert.Equal(0x35102030u, led.input);

            led.str_format = "a0000ff";
            Assert.Equal(0x0A0000FFu, led.input);
            led.str_format = "not hex";
            Assert.Equal(0u, led.input);
        }

        [Fact]
        public void GroupTextKeepsSlotOrderWhicheverConstructorFilledIt()
        {
            const string text = "1a000001;2a000002;3a000003;4a000004;5a000005";
            Assert.Equal(text, new MY_DATA_LED_GROUP(text).str_format);
            Assert.Equal(text, new MY_DATA_LED_GROUP("3a000003", "4a000004", "5a000005", "1a000001", "2a000002").str_format);
        }

        [Fact]
        public void SendsZoneValueAndDarkZoneWithSubstituteColour()
        {
            File.WriteAllLines(WmiFile, new[] { Controller });
            MY_DATA_LED_GROUP group = new MY_DATA_LED_GROUP("3a102030;0;0;0;0");
            group.wmi_led_control(LEDCtrl.REG_LED.LOGO);
            group.wmi_led_control(LEDCtrl.REG_LED.LED3);
            Assert.Equal(Controller + "\tZone0=3a102030\tZone4=00101010", File.ReadAllText(WmiFile).Trim());
            Assert.Equal(0u, group.LED3.input);
        }

        [Fact]
        public void PolicyTextSurvivesRegistryAndUnstoredPolicyLoadsZeros()
        {
            new MY_DATA_LED_GROUP("3a102030;1;2;3;4").save_reg(250);
            Assert.Equal("3a102030;1;2;3;4", new MY_DATA_LED_GROUP((byte)250).str_format);
            Assert.Equal("0;0;0;0;0", new MY_DATA_LED_GROUP((byte)251).str_format);
        }

        [Fact]
        public void StartRestoresPolicyZeroAndExitSendsNothing()
        {
            new MY_DATA_LED_GROUP("3a102030;1f0000ff;2a00ff00;0;4aff0000").save_reg(0);
            File.WriteAllLines(WmiFile, new[] { Controller });

            Start("/EXIT");
            Assert.Equal(Controller, File.ReadAllText(WmiFile).Trim());

            Start();
            Assert.Equal(Controller + "\tZone0=3a102030\tZone1=1f0000ff\tZone2=2a00ff00\tZone3=00101010\tZone4=4aff0000",
                File.ReadAllText(WmiFile).Trim());
        }

        static void Start(params string[] args)
        {
            string exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ControlCenterDaemon.exe");
            using (Process process = Process.Start(new ProcessStartInfo("mono", exe + " " + string.Join(" ", args)) { UseShellExecute = false }))
            {
                process.WaitForExit();
                Assert.Equal(0, process.ExitCode);
            }
        }
    }
}
