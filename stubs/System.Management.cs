// Stand-in for WMI's USB device list (System.Management), for Mono on Linux, where no WMI exists.
// It holds only the members that EverestHW uses, and answers the Win32_USBControllerDevice query
// from the folder named by USB_DEVICES, by default /sys/bus/usb/devices: each subfolder holding
// idVendor and idProduct files is one row. The folder is read again at each Get().
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

[assembly: AssemblyVersion("4.0.0.0")]

namespace System.Management
{
    public class ManagementException : SystemException
    {
        public ManagementException(string message) : base(message)
        {
        }
    }

    public class ManagementBaseObject
    {
        private readonly Dictionary<string, object> properties = new Dictionary<string, object>();

        public object this[string propertyName]
        {
            get { return properties[propertyName]; }
            set { properties[propertyName] = value; }
        }
    }

    public class ManagementObject : ManagementBaseObject
    {
    }

    public class ManagementObjectCollection
    {
        private readonly List<ManagementBaseObject> rows;

        internal ManagementObjectCollection(List<ManagementBaseObject> rows)
        {
            this.rows = rows;
        }

        public ManagementObjectEnumerator GetEnumerator()
        {
            return new ManagementObjectEnumerator(rows);
        }

        public class ManagementObjectEnumerator : IDisposable
        {
            private readonly List<ManagementBaseObject> rows;
            private int index = -1;

            internal ManagementObjectEnumerator(List<ManagementBaseObject> rows)
            {
                this.rows = rows;
            }

            public ManagementBaseObject Current
            {
                get { return rows[index]; }
            }

            public bool MoveNext()
            {
                return ++index < rows.Count;
            }

            public void Dispose()
            {
            }
        }
    }

    public class ManagementObjectSearcher
    {
        /// <summary>
        /// Both arguments are ignored in this stub, unlike System.Management, which runs the given
        /// query in the given scope.
        /// </summary>
        public ManagementObjectSearcher(string scope, string queryString)
        {
        }

        public ManagementObjectCollection Get()
        {
            string folder = Environment.GetEnvironmentVariable("USB_DEVICES");
            if (string.IsNullOrEmpty(folder))
                folder = "/sys/bus/usb/devices";
            if (!Directory.Exists(folder))
                throw new ManagementException("Not found: " + folder);

            string[] devices = Directory.GetDirectories(folder);
            Array.Sort(devices, StringComparer.Ordinal);
            List<ManagementBaseObject> rows = new List<ManagementBaseObject>();
            foreach (string device in devices)
            {
                string vendor = Path.Combine(device, "idVendor");
                string product = Path.Combine(device, "idProduct");
                if (!File.Exists(vendor) || !File.Exists(product))
                    continue;
                ManagementObject row = new ManagementObject();
                // Only Dependent is set on each row, from the trimmed and upper-cased sysfs
                // values, such as USB\VID_15A2&PID_0800\1-1 for folder 1-1; asking a row for any
                // other property throws KeyNotFoundException from the dictionary.
                row["Dependent"] = string.Format("USB\\VID_{0}&PID_{1}\\{2}",
                    File.ReadAllText(vendor).Trim().ToUpperInvariant(),
                    File.ReadAllText(product).Trim().ToUpperInvariant(), Path.GetFileName(device));
                rows.Add(row);
            }
            return new ManagementObjectCollection(rows);
        }
    }
}
