// Plain stand-in for the LPC USB DFU loader library (LPCDfuNS.LPCDfu), with the members this project calls. The real
// loader talks to the balance's bootloader through a USB DFU driver, which a stand-in can't be; this one has no
// driver and so lists no DFU device, and the firmware updater reports the missing driver as it does on a PC without it.
using System;
using System.Collections.ObjectModel;

namespace LPCDfuNS
{
    /// <summary>
    /// Finds devices in DFU mode and downloads firmware to them.
    /// </summary>
    public class LPCDfu
    {
        public LPCDfu(bool verbose)
        {
            Verbose = verbose;
        }

        public event EventHandler<LogMessageArgs> LogMessages;

        public bool Verbose { get; }

        /// <summary>
        /// The devices in DFU mode that the driver sees: none, as there is no driver.
        /// </summary>
        public Collection<DfuID> ListDevices()
        {
            Log("No USB DFU driver is available; no DFU device is listed.");
            return new Collection<DfuID>();
        }

        public bool FindDevice(bool wait, string devicePath)
        {
            Log("No USB DFU driver is available; device not found: " + devicePath);
            return false;
        }

        public bool IsProgModeStartEnabled(string firmwareFolder)
        {
            return false;
        }

        public bool StartDFUDownload(string devicePath)
        {
            Log("No USB DFU driver is available; nothing downloaded to " + devicePath);
            return false;
        }

        private void Log(string message)
        {
            if (Verbose)
            {
                LogMessages?.Invoke(this, new LogMessageArgs(message));
            }
        }
    }

    /// <summary>
    /// A device in DFU mode.
    /// </summary>
    public class DfuID
    {
        public string devicePath { get; set; }
    }

    /// <summary>
    /// A message of the loader.
    /// </summary>
    public class LogMessageArgs : EventArgs
    {
        public LogMessageArgs(string message)
        {
            Message = message;
        }

        public string Message { get; }
    }
}
