// Stand-in for WMI (System.Management), which is part of Windows and which Mono does not implement: only the
// types and members hardwareID calls, answering its four queries from this machine's own facts: the volume
// mounted at the drive the query names (its device number, as the volume serial), the processor (its signature
// from /proc/cpuinfo), the board (/sys/class/dmi/id/board_serial, where it can be read) and the network adapters.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;
using System.Text.RegularExpressions;

namespace System.Management
{
    public class PropertyData
    {
        public object Value;
    }

    public class PropertyDataCollection
    {
        internal Dictionary<string, object> values = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);

        public PropertyData this[string name] { get { return new PropertyData { Value = values[name] }; } }
    }

    public class ManagementObject : IDisposable
    {
        readonly string path;
        public PropertyDataCollection Properties = new PropertyDataCollection();

        internal ManagementObject() { }

        /// <summary>Only win32_logicaldisk.deviceid="DRIVE:", DRIVE being a mount point such as "/".</summary>
        public ManagementObject(string path) { this.path = path; }

        public void Get()
        {
            Match drive = Regex.Match(path, "^win32_logicaldisk\\.deviceid=\"(.*):\"$", RegexOptions.IgnoreCase);
            string[] mount = File.ReadAllLines("/proc/self/mountinfo").Select(l => l.Split(' ')).LastOrDefault(f => drive.Success && f[4] == drive.Groups[1].Value);
            if (mount == null)
                throw new ManagementException("Not found: " + path);
            string[] device = mount[2].Split(':');
            // Windows reports the file system's own serial here, but this stub builds the value
            // from the device number: the major is shifted 20 bits and ORed with the minor, so
            // device 8:1 gives 00800001.
            Properties.values["VolumeSerialNumber"] = (int.Parse(device[0]) << 20 | int.Parse(device[1])).ToString("X8");
        }

        public object this[string name] { get { return Properties[name].Value; } }

        public void Dispose() { }
    }

    public class ManagementObjectCollection : IEnumerable
    {
        internal List<ManagementObject> objects = new List<ManagementObject>();

        public IEnumerator GetEnumerator() { return objects.GetEnumerator(); }
    }

    public class ManagementClass
    {
        readonly string name;

        public ManagementClass(string name) { this.name = name; }

        /// <summary>win32_processor or Win32_NetworkAdapterConfiguration.</summary>
        public ManagementObjectCollection GetInstances()
        {
            ManagementObjectCollection instances = new ManagementObjectCollection();
            if (name.Equals("win32_processor", StringComparison.OrdinalIgnoreCase))
            {
                string cpu = File.ReadAllText("/proc/cpuinfo");
                Func<string, int> field = key => int.Parse(Regex.Match(cpu, "^" + key + @"\s*: (\d+)", RegexOptions.Multiline).Groups[1].Value);
                int family = field("cpu family"), model = field("model"), stepping = field("stepping");
                // For family 6, model 158 and stepping 10, the signature is 0x000906EA. The result
                // is "00000000000906EA", with the upper eight digits zero where the Windows
                // ProcessorId puts the CPUID feature flags.
                int signature = (family > 15 ? family - 15 : 0) << 20 | (model >> 4) << 16 | Math.Min(family, 15) << 8 | (model & 15) << 4 | stepping;
                ManagementObject processor = new ManagementObject();
                processor.Properties.values["processorID"] = signature.ToString("X16");
                instances.objects.Add(processor);
            }
            else if (name.Equals("Win32_NetworkAdapterConfiguration", StringComparison.OrdinalIgnoreCase))
            {
                foreach (NetworkInterface adapter in NetworkInterface.GetAllNetworkInterfaces().Where(a => a.NetworkInterfaceType != NetworkInterfaceType.Loopback))
                {
                    ManagementObject configuration = new ManagementObject();
                    configuration.Properties.values["IPEnabled"] = adapter.GetIPProperties().UnicastAddresses.Count > 0;
                    configuration.Properties.values["MacAddress"] = string.Join(":", adapter.GetPhysicalAddress().GetAddressBytes().Select(b => b.ToString("X2")));
                    instances.objects.Add(configuration);
                }
            }
            else
                throw new ManagementException("Invalid class: " + name);
            return instances;
        }
    }

    public class ManagementObjectSearcher
    {
        readonly string query;

        public ManagementObjectSearcher(string query) { this.query = query; }

        /// <summary>Only select SerialNumber from Win32_BaseBoard.</summary>
        public ManagementObjectCollection Get()
        {
            if (!query.EndsWith("Win32_BaseBoard", StringComparison.OrdinalIgnoreCase))
                throw new ManagementException("Invalid query: " + query);
            ManagementObjectCollection boards = new ManagementObjectCollection();
            ManagementObject board = new ManagementObject();
            string serial = "/sys/class/dmi/id/board_serial";
            board.Properties.values["SerialNumber"] = File.Exists(serial) ? File.ReadAllText(serial).Trim() : null;
            boards.objects.Add(board);
            return boards;
        }
    }

    public class ManagementException : Exception
    {
        public ManagementException(string message) : base(message) { }
    }
}
