/*
 * View model for the photometric noise test. It offers the run-without-reference-file option, and
 * when that option is chosen it tightens the rule for proceeding by blocking while the activity's
 * executor is busy.
 */
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb.Data;
using PRIRONOR.Calralio.AnaNewDevices.Osmanthus.BaseClasses.Executor;
using PRIRONOR.Calralio.Localization;
using PRIRONOR.Calralio.Record;

namespace PRIRONOR.Calralio.AnaNewDevices.Osmanthus.Tests.PhotometricNoise
{
    public class PhotometricNoiseTestActivityViewModel : ExecutorBaseActivityViewModel
    {
        /// <summary>
        /// The same object handed to the base constructor, kept here with its concrete type so
        /// CanProceed can read OsmanthusExecutorState.
        /// </summary>
        private readonly PhotometricNoiseTestActivity _activity;

        public override bool ShowRunWithoutRefFileOption => true;

        /// <summary>
        /// With RunWithoutRefFile set, proceeding is allowed in any executor state except the four
        /// busy states listed, and base.CanProceed is not consulted at all; otherwise the base rule
        /// decides alone.
        /// </summary>
        protected override bool CanProceed()
        {
            // Not running other methods in parallel
            return RunWithoutRefFile
                       ? _activity.OsmanthusExecutorState != OsmanthusExecutorState.RunningState
                         && _activity.OsmanthusExecutorState != OsmanthusExecutorState.ReadingResultState
                         && _activity.OsmanthusExecutorState != OsmanthusExecutorState.OpenAndSendConfigFileState
                         && _activity.OsmanthusExecutorState != OsmanthusExecutorState.PreparingDeviceBeforeExecuting
                       : base.CanProceed();
        }

        #region Construction and Destruction

        public PhotometricNoiseTestActivityViewModel(PhotometricNoiseTestActivity activity, ICore core)
            : base(activity, core)
        {
            _activity = activity;
        }
        #endregion
    }
}
