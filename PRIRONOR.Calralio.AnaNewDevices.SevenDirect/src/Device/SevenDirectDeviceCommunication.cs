using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.DeviceCommunication.UsbCommunication;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Properties;
using PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.Properties;
using PRIRONOR.Calralio.Localization;

namespace PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.Device
{
    /// <summary>
    /// The SevenDirect is connected over USB: this registration makes the device container serve
    /// the USB device communication (which finds the instrument on the USB while it restarts) in
    /// place of the network one that the common base assembly also holds. It is created with the
    /// first screen of the device, the home screen.
    /// </summary>
    public class SevenDirectDeviceCommunication : UsbDeviceCommunication
    {
        public SevenDirectDeviceCommunication(ICore core) : base(core)
        {
            // The device's screens, menu entries, checklist options and records name their texts
            // under these prefixes.
            LocalizationManager.RegisterResourceManager(AnaSevenText.ResourceManager, "Activities");
            LocalizationManager.RegisterResourceManager(CommonBaseClassesText.ResourceManager, "CommonBaseClasses");
            LocalizationManager.RegisterResourceManager(Balance.Properties.Text.ResourceManager, "Balance");
        }
    }
}
