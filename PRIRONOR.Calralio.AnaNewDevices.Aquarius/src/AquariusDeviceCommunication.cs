using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Properties;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.DeviceCommunication.UsbCommunication;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Properties;
using PRIRONOR.Calralio.Localization;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius
{
    /// <summary>
    /// The Aquarius's device communication: the common base assembly holds two (USB and network), and this
    /// class in the later assembly makes the device container serve the USB one, whose connector the device
    /// class names first, rather than whichever of the two the container registers last. Created with the home
    /// screen, the first screen of the device, it also registers the texts that the device's menu entries,
    /// screens and records name by prefix.
    /// </summary>
    public class AquariusDeviceCommunication : UsbDeviceCommunication
    {
        public AquariusDeviceCommunication(ICore core) : base(core)
        {
            LocalizationManager.RegisterResourceManager(AquariusText.ResourceManager, "Aquarius");
            LocalizationManager.RegisterResourceManager(CommonBaseClassesText.ResourceManager, "CommonBaseClasses");
            LocalizationManager.RegisterResourceManager(Balance.Properties.Text.ResourceManager, "Balance");
        }
    }
}
