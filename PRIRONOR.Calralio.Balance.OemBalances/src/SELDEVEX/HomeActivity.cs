/*
 * Extends the PBK home activity with device-model checks against the DSM arm service. A
 * FaultException during base initialisation is swallowed and recorded in
 * IsDeviceModelNotAddedInDsm instead of failing the activity. AddMoreExclusionAsync looks up the
 * current DSM device and its model's weighing configurations, and excludes the internal
 * repeatability test when none exist.
 */
namespace PRIRONOR.Calralio.Balance.OemBalances.SELDEVEX
{
    using PRIRONOR.Calralio.Balance.OemBalances.PBK;
    using PRIRONOR.Calralio.Balance.Properties;
    using PRIRONOR.Calralio.DSM.Arm.V1;
    using System;
    using System.ServiceModel;
    using System.Threading;
    using System.Threading.Tasks;

    public class HomeActivity : PBK.HomeActivity
    {
        private readonly IArmService _armService;

        public bool IsDeviceModelNotAddedInDsm { get; private set; }

        public HomeActivity(ICore core, IArmService armService, IBalance balance, OemBalanceState balanceState)
            : base(core, balance, balanceState)
        {
            if (armService == null)
                throw new ArgumentNullException(nameof(armService));

            this._armService = armService;
        }

        protected override async Task OnInitializeAsync(CancellationToken cancellationToken)
        {
            try
            {
                await base.OnInitializeAsync(cancellationToken);
            }
            catch (FaultException)
            {
                // Other exceptions, including cancellation, still propagate.
                IsDeviceModelNotAddedInDsm = true;
            }
        }

        protected override async Task AddMoreExclusionAsync()
        {
            Device device = await _armService.GetDeviceByIdAsync(Core.Context.DsmDevice.Id);
            if (device != null && device.ModelName?.Length > 0)
            {
                ConfigurationWeighing[] data = await this._armService.GetModelWeighingConfigurationsAsync(device.ModelName, device.Manufacturer);

                if (data.Length < 1)
                    Core.Context.DeviceInfoExclusionList.AddExclusion(Text.InternalRepeatabilityTestTitle);
            }
            else
            {
                // When the device is missing or has no model name, the context's model name is
                // used with a fixed manufacturer string. An empty result adds the same exclusion.
                ConfigurationWeighing[] data = await this._armService.GetModelWeighingConfigurationsAsync(Core.Context.DsmDevice.ModelName, "Synerex Alnolor");
                if (data.Length < 1)
                    Core.Context.DeviceInfoExclusionList.AddExclusion(Text.InternalRepeatabilityTestTitle);
            }

        }
    }
}
