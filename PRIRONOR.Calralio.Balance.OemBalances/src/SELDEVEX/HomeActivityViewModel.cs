/*
 * Wraps the PBK home view model so that a device model missing from DSM overrides the five
 * connection and mode flags. The missing-model flag and the model name are captured once at
 * construction. Each wrapped flag is false while the model is missing, and Instruction then
 * formats the add-model text with the name, which falls back to an empty string.
 */
namespace PRIRONOR.Calralio.Balance.OemBalances.SELDEVEX
{
    using PRIRONOR.Calralio.Balance.OemBalances.PBK;

    public class HomeActivityViewModel : Calralio.Balance.OemBalances.PBK.HomeActivityViewModel
    {
        private readonly string _deviceModel;
        public bool IsDeviceModelNotAddedInDsm { get; }
        public bool IsDeviceConnectedAndUpdated => this.IsConnectedAndUpdated && !this.IsDeviceModelNotAddedInDsm;
        public bool IsDeviceNotConnected => this.IsNotConnected && !this.IsDeviceModelNotAddedInDsm;
        public bool IsDeviceNotUpdated => this.IsNotUpdated && !this.IsDeviceModelNotAddedInDsm;
        public bool IsDeviceApprovedMode => this.IsApprovedMode && !this.IsDeviceModelNotAddedInDsm;
        public bool IsDeviceNotApprovedMode => this.IsNotApprovedMode && !this.IsDeviceModelNotAddedInDsm;
        public string Instruction => this.IsDeviceModelNotAddedInDsm ? string.Format(Properties.Text.AddDeviceModelInDsm, this._deviceModel) : string.Empty;

        public HomeActivityViewModel(HomeActivity activity, ICore core)
            : base(activity, core)
        {
            this.IsDeviceModelNotAddedInDsm = activity.IsDeviceModelNotAddedInDsm;
            this._deviceModel = core.Context.DsmDevice.ModelName ?? string.Empty;
        }
    }
}
