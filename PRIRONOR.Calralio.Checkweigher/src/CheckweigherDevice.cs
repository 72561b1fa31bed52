using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Localization;

namespace PRIRONOR.Calralio.Checkweigher
{
    /// <summary>
    /// The checkweigher as the loaded device: model and serial number as its device data (read at connecting) gives
    /// them. It asks the user nothing on connecting or disconnecting. Loading it registers the checkweigher's texts
    /// for the keys of its menu and records ("Checkweigher:...", "CheckweigherConnector:...").
    /// </summary>
    public class CheckweigherDevice : IDevice
    {
        private readonly ICore _core;

        public CheckweigherDevice(ICore core)
        {
            _core = core;
            LocalizationManager.RegisterResourceManager(Properties.CheckweigherText.ResourceManager, "Checkweigher");
            LocalizationManager.RegisterResourceManager(Properties.CheckweigherConnectorText.ResourceManager, "CheckweigherConnector");
        }

        private DeviceData.DeviceData DeviceData => ((CheckweigherConnection)_core.Connection).DeviceData;

        /// <summary>
        /// The device data names no manufacturer.
        /// </summary>
        public Task<string> GetManufacturerAsync(CancellationToken cancellationToken) => Task.FromResult<string>(null);

        public Task<string> GetModelNameAsync(CancellationToken cancellationToken) => Task.FromResult(DeviceData.Model);

        public Task<string> GetSerialNumberAsync(CancellationToken cancellationToken) => Task.FromResult(DeviceData.SerialNumber);

        public Task<UserInteraction> GetInteractionAsync(InteractionTrigger trigger, CancellationToken cancellationToken) => Task.FromResult<UserInteraction>(null);

        public Task<UserInteraction> GetExitServiceModeInteractionAsync(InteractionTrigger trigger, CancellationToken cancellationToken) => Task.FromResult<UserInteraction>(null);

        public Task ExecuteInteractionAsync(InteractionTrigger trigger, UserInteraction interaction, CancellationToken cancellationToken) => Task.FromResult(0);
    }
}
