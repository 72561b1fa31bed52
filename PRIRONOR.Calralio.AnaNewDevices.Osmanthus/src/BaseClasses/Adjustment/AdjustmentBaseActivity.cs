using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.DeviceCommunication;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb;
using PRIRONOR.Calralio.AnaNewDevices.Osmanthus.BaseClasses.Executor;
using PRIRONOR.Calralio.Record;
using System.Threading.Tasks;

namespace PRIRONOR.Calralio.AnaNewDevices.Osmanthus.BaseClasses.Adjustment
{
    /// <summary>
    /// Base class for all custom activities in the project
    /// </summary>
    public abstract class AdjustmentBaseActivity : ExecutorBaseActivity
    {
        #region Fields
        private readonly IDeviceCommunication _deviceCommunication;
        #endregion

        #region Constructors
        /// <summary>
        /// Base constructor for all custom activities in the project
        /// </summary>
        /// <param name="core">Core Features</param>
        /// <param name="deviceCommunication">Device Communication</param>
        /// <param name="recordService">Record Service</param>
        public AdjustmentBaseActivity(ICore core, IDeviceCommunication deviceCommunication, IRecordService recordService) : base(core, deviceCommunication, recordService)
        {
            _deviceCommunication = deviceCommunication;
        }
        #endregion Constructors

        #region Methods
        /// <inheritdoc />
        protected override async Task OnCancelAsync()
        {
            // The base cancel logic runs first; the device is disconnected afterwards only if an
            // adjustment was actually running.
            await base.OnCancelAsync();

            // Outside the running state no adjustment session is open, so there is nothing to
            // disconnect.
            if (OsmanthusExecutorState == OsmanthusExecutorState.RunningState)
            {
                // Uses the activity's own token, so cancelling that source also aborts the
                // disconnect.
                await _deviceCommunication.DisconnectAsync(CancellationTokenSource.Token);
            }
        }
        #endregion Methods
    }
}
