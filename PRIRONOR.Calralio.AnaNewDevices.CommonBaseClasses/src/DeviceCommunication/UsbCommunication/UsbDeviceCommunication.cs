/*
 * USB variant that reads the vendor and product ids from the device's SevenServiceUsbConnector
 * entry. It reports a device when a USB lookup with those ids finds at least one match.
 */
using PRIRONOR.Calralio.AnaNewDevices.Connectors.SevenServiceUsbConnector;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.DeviceCommunication.UsbCommunication
{
    public class UsbDeviceCommunication : BaseDeviceCommunication
    {
        #region Fields

        private readonly string _vid;

        private readonly string _pid;

        #endregion

        #region Constructors

        public UsbDeviceCommunication(ICore core) : base(core)
        {
            if (core == null)
            {
                throw new ArgumentNullException("core");
            }
            try
            {
                // First throws when no connector info has that type. The empty catch then leaves
                // both ids null, as it does for any failure here.
                var connectorInfo = core.Context.DeviceInfo.ConnectorInfos.First(x => x.Type == typeof(SevenServiceUsbConnector).FullName);
                _vid = connectorInfo.GetParameter("VID");
                _pid = connectorInfo.GetParameter("PID");
            }
            catch
            {
            }
        }

        #endregion

        public override bool IsDeviceDetected()
        {
            List<Usb.DeviceProperties> _currentLookupDevices = new List<Usb.DeviceProperties>();
            // Both ids are parsed as bare hex digits without a 0x prefix, so "1A2B" becomes 6699.
            // A null or malformed id makes the parse throw.
            Usb.GetUsbDevice(uint.Parse(_vid, NumberStyles.AllowHexSpecifier), uint.Parse(_pid, NumberStyles.AllowHexSpecifier),
                ref _currentLookupDevices);
            if (_currentLookupDevices.Count > 0)
            {
                return true;
            }
            return false;
        }
    }
}
