namespace ControlCenterDaemon
{
    /// <summary>
    /// Base of the classes that reach devices through WMI. They call nothing of it.
    /// </summary>
    public class MyWmiBase
    {
    }
}
