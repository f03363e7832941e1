// Stand-in for WMI on a machine without Windows. It serves the instances listed in the text file
// that WMI_STAND_IN_FILE names, read anew on each query: one instance a line, its class first, then
// Name=Value properties, all separated by tabs; Name[]=a;b is a string array. It stands for the
// Plug and Play devices (Win32_PnPEntity, whose Disable and Enable set Status) and the keyboard's
// LED controller (whose SetSingleDevice keeps each zone's value as ZoneN). A method call writes
// the file back. Nothing here holds a handle, so Dispose releases nothing.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace System.Management
{
    public class ManagementObject : IDisposable
    {
        internal string ClassName;
        internal Dictionary<string, object> Properties = new Dictionary<string, object>();
        internal List<ManagementObject> Store;

        public object this[string propertyName]
        {
            get { return GetPropertyValue(propertyName); }
        }

        public object GetPropertyValue(string propertyName)
        {
            object value;
            return Properties.TryGetValue(propertyName, out value) ? value : null;
        }

        public object InvokeMethod(string methodName, object[] args)
        {
            if (methodName == "Disable" || methodName == "Enable")
                Properties["Status"] = methodName == "Disable" ? "Error" : "OK";
            else if (methodName == "SetSingleDevice")
                Properties["Zone" + args[0]] = Convert.ToUInt32(args[1]).ToString("x8");
            else
                throw new InvalidOperationException("Method not found: " + ClassName + "." + methodName);
            WmiFile.Write(Store);
            return 0u;
        }

        public void Dispose() { }
    }

    public class ManagementObjectCollection : IEnumerable, IDisposable
    {
        readonly List<ManagementObject> objects;

        internal ManagementObjectCollection(string className)
        {
            objects = WmiFile.Read().FindAll(o => string.Equals(o.ClassName, className, StringComparison.OrdinalIgnoreCase));
        }

        public IEnumerator GetEnumerator()
        {
            return objects.GetEnumerator();
        }

        public void Dispose() { }
    }

    public class ManagementClass : IDisposable
    {
        readonly string className;

        /// <summary>The path may name a namespace before a colon, as root\WMI:ClassName.</summary>
        public ManagementClass(string path)
        {
            className = path.Substring(path.LastIndexOf(':') + 1);
        }

        public ManagementObjectCollection GetInstances()
        {
            return new ManagementObjectCollection(className);
        }

        public void Dispose() { }
    }

    public class ManagementObjectSearcher : IDisposable
    {
        readonly string className;

        /// <summary>Takes "SELECT * FROM ClassName"; a WHERE clause is not read.</summary>
        public ManagementObjectSearcher(string queryString)
        {
            string[] words = queryString.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            int from = Array.FindIndex(words, w => w.Equals("FROM", StringComparison.OrdinalIgnoreCase));
            className = words[from + 1];
        }

        public ManagementObjectCollection Get()
        {
            return new ManagementObjectCollection(className);
        }

        public void Dispose() { }
    }

    static class WmiFile
    {
        static string FilePath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("WMI_STAND_IN_FILE");
                if (string.IsNullOrEmpty(path))
                    throw new InvalidOperationException("WMI_STAND_IN_FILE is not set");
                return path;
            }
        }

        internal static List<ManagementObject> Read()
        {
            List<ManagementObject> store = new List<ManagementObject>();
            foreach (string line in File.ReadAllLines(FilePath))
            {
                string[] fields = line.Split('\t');
                if (line.Trim() == "")
                    continue;
                ManagementObject obj = new ManagementObject { ClassName = fields[0], Store = store };
                foreach (string field in fields.Skip(1))
                {
                    int eq = field.IndexOf('=');
                    string name = field.Substring(0, eq);
                    string value = field.Substring(eq + 1);
                    if (name.EndsWith("[]"))
                        obj.Properties[name.Substring(0, name.Length - 2)] = value.Split(';');
                    else
                        obj.Properties[name] = value;
                }
                store.Add(obj);
            }
            return store;
        }

        internal static void Write(List<ManagementObject> store)
        {
            File.WriteAllLines(FilePath, store.Select(o => o.ClassName + string.Concat(o.Properties.Select(p =>
                p.Value is string[] ? "\t" + p.Key + "[]=" + string.Join(";", (string[])p.Value) : "\t" + p.Key + "=" + p.Value))));
        }
    }
}
