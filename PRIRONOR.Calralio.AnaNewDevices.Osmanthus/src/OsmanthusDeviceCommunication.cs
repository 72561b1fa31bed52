using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.DeviceCommunication.UsbCommunication;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Properties;
using PRIRONOR.Calralio.AnaNewDevices.Osmanthus.Properties;
using PRIRONOR.Calralio.Localization;

namespace PRIRONOR.Calralio.AnaNewDevices.Osmanthus
{
    /// <summary>
    /// The Osmanthus is reached through the Seven service USB connector, so its screens talk to it
    /// through the USB device communication. Created with the home screen, the first screen of the
    /// device, it also registers the texts that the device's menu entries, screens and records name
    /// by prefix.
    /// </summary>
    public class OsmanthusDeviceCommunication : UsbDeviceCommunication
    {
        public OsmanthusDeviceCommunication(ICore core) : base(core)
        {
            LocalizationManager.RegisterResourceManager(OsmanthusText.ResourceManager, "Osmanthus");
            LocalizationManager.RegisterResourceManager(OsmanthusText.ResourceManager, "Activities");
            LocalizationManager.RegisterResourceManager(CommonBaseClassesText.ResourceManager, "CommonBaseClasses");
            LocalizationManager.RegisterResourceManager(Balance.Properties.Text.ResourceManager, "Balance");
        }
    }
}
