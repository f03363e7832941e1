using System.IO;
using Xunit;

namespace ControlCenterDaemon.Tests
{
    public class DeviceTests : StandInTest
    {
        const string Adapter = @"PCI\VEN_10DE&DEV_1C8D\4&1";
        const string Framework = @"PCI\VEN_10DE&DEV_0FB9\4&2";
        const string Camera = @"USB\VID_0C45&PID_6A10&MI_00\6&3";
        const string CameraHWID = @"USB\VID_0C45&PID_6A10";

        public DeviceTests()
        {
            File.WriteAllLines(WmiFile, new[]
            {
                Device(Adapter, @"PCI\VEN_10DE&DEV_1C8D"),
                Device(Framework, @"PCI\VEN_10DE&DEV_0FB9"),
                Device(Camera, CameraHWID + "&REV_0000;" + CameraHWID),
            });
        }

        [Fact]
        public void GraphicsSwitchTurnsPresentAdapterAndItsFrameworkOffAndOn()
        {
            File.WriteAllText("VGA.ini", "[HWID]\nVGA1=PCI\\VEN_8086&DEV_3E9B\nVGA2=PCI\\VEN_10DE&DEV_1C8D\n[Framework]\nFK2=PCI\\VEN_10DE&DEV_0FB9\n");
            MyGPUFunc gpu = new MyGPUFunc();

            Assert.True(gpu.SwitchDevice(true));
            Assert.False(IsEnabled(Adapter));
            Assert.False(IsEnabled(Framework));
            Assert.True(IsEnabled(Camera));

            Assert.True(gpu.SwitchDevice(false));
            Assert.True(IsEnabled(Adapter));
            Assert.True(IsEnabled(Framework));
        }

        [Fact]
        public void GraphicsSwitchWithoutFrameworkKeySwitchesNothing()
        {
            File.WriteAllText("VGA.ini", "[hwid]\nvga1 = PCI\\VEN_10DE&DEV_1C8D\n[Framework]\nFK2=PCI\\VEN_10DE&DEV_0FB9\n");
            Assert.False(new MyGPUFunc().SwitchDevice(true));
            Assert.True(IsEnabled(Adapter));
            Assert.True(IsEnabled(Framework));
        }

        [Fact]
        public void CameraFoundPastGapSwitchedAndReported()
        {
            File.WriteAllText("Camera.ini", "[HWID]\nCamera1=USB\\VID_046D&PID_0825\nCamera3=" + CameraHWID + "\n");
            MySwitchHWFunc hw = new MySwitchHWFunc();

            Assert.True(hw.FindDeviceWithIni("Camera.ini", "Camera"));
            Assert.Equal(CameraHWID, hw.Device_HWID);

            hw.SwitchDevice("Camera", hw.Device_HWID, true);
            Assert.False(hw.CheckCameraDeviceStatus(hw.Device_HWID));
            Assert.True(IsEnabled(Adapter));
            hw.SwitchDevice("Camera", hw.Device_HWID, false);
            Assert.True(hw.CheckCameraDeviceStatus(hw.Device_HWID));
        }

        [Fact]
        public void SecondSearchFailsOnceDeviceIsGone()
        {
            File.WriteAllText("Camera.ini", "[HWID]\nCamera1=" + CameraHWID + "\n");
            MySwitchHWFunc hw = new MySwitchHWFunc();
            Assert.True(hw.FindDeviceWithIni("Camera.ini", "Camera"));

            File.WriteAllLines(WmiFile, new[] { Device(Adapter, @"PCI\VEN_10DE&DEV_1C8D") });
            Assert.False(hw.FindDeviceWithIni("Camera.ini", "Camera"));
        }

        [Fact]
        public void IniWithoutPresentDeviceFindsNothing()
        {
            File.WriteAllText("Camera.ini", "[HWID]\nCamera1=USB\\VID_046D&PID_0825\n");
            Assert.False(new MySwitchHWFunc().FindDeviceWithIni("Camera.ini", "Camera"));
            Assert.False(new MySwitchHWFunc().FindDeviceWithIni("Missing.ini", "Camera"));
        }
    }
}
