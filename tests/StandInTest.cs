using System;
using System.IO;
using System.Linq;
using Xunit;

// The stand-ins' files, the environment and the current directory belong to the whole process.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ControlCenterDaemon.Tests
{
    /// <summary>
    /// Runs each test in a directory of its own, the current one, with the WMI stand-in's file in it.
    /// </summary>
    public abstract class StandInTest : IDisposable
    {
        protected readonly string Dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        readonly string startDir = Directory.GetCurrentDirectory();

        protected StandInTest()
        {
            Directory.CreateDirectory(Dir);
            Directory.SetCurrentDirectory(Dir);
            Environment.SetEnvironmentVariable("WMI_STAND_IN_FILE", WmiFile);
        }

        protected string WmiFile => Path.Combine(Dir, "wmi.txt");

        protected static string Device(string deviceId, string hardwareId) =>
            $"Win32_PnPEntity\tPNPDeviceID={deviceId}\tHardwareID[]={hardwareId}\tStatus=OK";

        protected bool IsEnabled(string deviceId) =>
            File.ReadAllLines(WmiFile).Single(line => line.Contains(deviceId)).Contains("Status=OK");

        public void Dispose()
        {
            Directory.SetCurrentDirectory(startDir);
            Directory.Delete(Dir, true);
        }
    }
}
