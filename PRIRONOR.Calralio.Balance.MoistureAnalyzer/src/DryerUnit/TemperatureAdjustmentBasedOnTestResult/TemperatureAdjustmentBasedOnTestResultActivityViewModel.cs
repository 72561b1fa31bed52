/*
 * Exposes the temperature-adjustment checklist activity to the view. It gives one instruction text
 * for three activity states and two commands that open the service manual and the maintenance SOP
 * through the media manager. Both constructor arguments must be non-null. The Has properties ask
 * the media manager about their document on every read, so they reflect its current availability.
 */
using System;
using PRIRONOR.Calralio.Activity.Checklist;
using PRIRONOR.Calralio.Balance.MoistureAnalyzer.Properties;
using PRIRONOR.Calralio.Style.Controls;
using Prism.Commands;

namespace PRIRONOR.Calralio.Balance.MoistureAnalyzer.DryerUnit.TemperatureAdjustmentBasedOnTestResult
{
    public class TemperatureAdjustmentBasedOnTestResultActivityViewModel : ChecklistActivityViewModel
    {
        private readonly TemperatureAdjustmentBasedOnTestResultActivity _activity;
        private readonly IMediaManager _mediaManager;

        public DelegateCommand OpenServiceManualCommand { get; }
        public DelegateCommand OpenMaintenanceSopCommand { get; }

        public TemperatureAdjustmentBasedOnTestResultActivityViewModel(TemperatureAdjustmentBasedOnTestResultActivity activity, IMediaManager mediaManager)
                : base(activity)
        {
            // This check runs only after the base constructor has already received activity.
            if (activity == null)
            {
                throw new ArgumentNullException(nameof(activity));
            }

            if (mediaManager == null)
            {
                throw new ArgumentNullException(nameof(mediaManager));
            }

            _activity = activity;
            _mediaManager = mediaManager;

            OpenServiceManualCommand = new DelegateCommand(OpenServiceManual);
            OpenMaintenanceSopCommand = new DelegateCommand(OpenMaintenanceSop);
        }

        public override Instruction Instruction
        {
            get
            {
                // Any state other than the three listed throws, so a new activity state needs a
                // case here.
                switch (_activity.State)
                {
                    case ChecklistActivityState.InstructionsHeader:
                    case ChecklistActivityState.ChecklistHeader:
                    case ChecklistActivityState.ResultQuestion:
                        return new Instruction(MoistureAnalyzerText.TemperatureAdjustmentInstruction);
                    default:
                        throw new ArgumentOutOfRangeException();
                }
            }
        }

        private void OpenServiceManual()
        {
            // Passes a fixed key, the same one that HasOpenServiceManual checks.
            _mediaManager.OpenDocument("ServiceManualDocumentNumber");
        }

        public bool HasOpenServiceManual => _mediaManager.IsDocumentAvailable("ServiceManualDocumentNumber");

        private void OpenMaintenanceSop()
        {
            // Uses the same key that HasOpenMaintenanceSop checks.
            _mediaManager.OpenDocument("MaintenanceSopDocumentNumber");
        }

        public bool HasOpenMaintenanceSop => _mediaManager.IsDocumentAvailable("MaintenanceSopDocumentNumber");
    }
}
