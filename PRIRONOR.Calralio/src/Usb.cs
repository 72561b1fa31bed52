using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Management;
using System.Text.RegularExpressions;

namespace PRIRONOR.Calralio
{
    /// <summary>
    /// Finds the USB devices attached to this machine by vendor and product id. On Windows the
    /// plug-and-play entities are queried; elsewhere the devices listed under /sys/bus/usb are
    /// read, and a machine with neither finds none.
    /// </summary>
    public static class Usb
    {
        private const string SysUsbDevices = "/sys/bus/usb/devices";

        public class DeviceProperties
        {
            /// <summary>
            /// The serial port of the device, e.g. COM3 or /dev/ttyACM0; null when no port was
            /// asked for or the device has no serial driver.
            /// </summary>
            public string ComPort { get; set; }
        }

        /// <summary>
        /// Adds one entry per serial port of the matching devices, or a single entry without a
        /// port when they have none, and tells whether any device was found. A multi-interface id
        /// narrows the match to that interface.
        /// </summary>
        public static bool GetUsbDevice(uint vendorId, uint productId, ref List<DeviceProperties> devices, bool getComPort = false, uint? multiInterface = null)
        {
            var found = Environment.OSVersion.Platform == PlatformID.Win32NT
                ? QueryPlugAndPlay(vendorId, productId, multiInterface)
                : ReadSysBus(vendorId, productId, multiInterface);
            // A device found only without a serial port still counts, so that a missing driver
            // can be told from a missing device.
            var comPorts = found.Where(comPort => comPort != null).DefaultIfEmpty().Take(found.Count).ToList();
            devices.AddRange(comPorts.Select(comPort => new DeviceProperties { ComPort = getComPort ? comPort : null }));
            return comPorts.Count > 0;
        }

        private static List<string> QueryPlugAndPlay(uint vendorId, uint productId, uint? multiInterface)
        {
            string id = string.Format(@"USB\\VID_{0:X4}&PID_{1:X4}", vendorId, productId);
            if (multiInterface.HasValue)
            {
                id += string.Format("&MI_{0:X2}", multiInterface.Value);
            }

            using (var searcher = new ManagementObjectSearcher("SELECT Name FROM Win32_PnPEntity WHERE DeviceID LIKE '" + id + "%'"))
            {
                return searcher.Get().Cast<ManagementBaseObject>()
                    .Select(entity => Regex.Match(entity["Name"] as string ?? string.Empty, @"\((COM\d+)\)"))
                    .Select(match => match.Success ? match.Groups[1].Value : null)
                    .ToList();
            }
        }

        private static List<string> ReadSysBus(uint vendorId, uint productId, uint? multiInterface)
        {
            var found = new List<string>();
            if (!Directory.Exists(SysUsbDevices))
            {
                return found;
            }

            foreach (var device in Directory.GetDirectories(SysUsbDevices))
            {
                if (ReadHex(device, "idVendor") != vendorId || ReadHex(device, "idProduct") != productId)
                {
                    continue;
                }

                // The interfaces of device 1-2 are 1-2:1.0, 1-2:1.1, ...; their serial ports are
                // tty/ttyACM0 (CDC) or ttyUSB0 (converter drivers).
                var interfaces = Directory.GetDirectories(SysUsbDevices, Path.GetFileName(device) + ":*")
                    .Where(usbInterface => !multiInterface.HasValue || ReadHex(usbInterface, "bInterfaceNumber") == multiInterface)
                    .ToList();
                if (interfaces.Count == 0)
                {
                    continue;
                }

                found.Add(null);
                found.AddRange(interfaces
                    .SelectMany(usbInterface => Directory.GetDirectories(usbInterface, "tty*"))
                    .SelectMany(tty => Path.GetFileName(tty) == "tty" ? Directory.GetDirectories(tty) : new[] { tty })
                    .Select(tty => "/dev/" + Path.GetFileName(tty)));
            }

            return found;
        }

        private static uint? ReadHex(string directory, string file)
        {
            string path = Path.Combine(directory, file);
            return File.Exists(path) ? Convert.ToUInt32(File.ReadAllText(path).Trim(), 16) : (uint?)null;
        }
    }
}
