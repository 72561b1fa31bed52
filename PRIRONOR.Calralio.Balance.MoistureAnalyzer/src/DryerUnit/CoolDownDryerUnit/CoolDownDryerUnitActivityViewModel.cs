/*
 * View model for the checklist step that lets the dryer unit cool down. It forwards the activity's
 * auxiliary checklist and shows the current temperature, which it refreshes only when the activity
 * reports a CurrentTemperature change. It also opens the service manual and the maintenance SOP
 * through the media manager. The instruction is the same in all three known checklist states.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using PRIRONOR.Calralio.Activity.Checklist;
using PRIRONOR.Calralio.Balance.MoistureAnalyzer.Properties;
using PRIRONOR.Calralio.Style.Controls;
using Prism.Commands;

namespace PRIRONOR.Calralio.Balance.MoistureAnalyzer.DryerUnit.CoolDownDryerUnit
{
    public class CoolDownDryerUnitActivityViewModel : ChecklistActivityViewModel
    {
        private readonly CoolDownDryerUnitActivity _activity;
        private readonly IMediaManager _mediaManager;

        public IEnumerable<IChecklistItem> ChecklistAux
        {
            get { return _activity.ChecklistAux; }
        }

        public DelegateCommand OpenServiceManualCommand { get; }

        public DelegateCommand OpenMaintenanceSopCommand { get; }

        public string CurrentTemperature
        {
            // Formatting uses the current UI culture; for example, 45.5 shows as "45,5" under a
            // comma-decimal culture. If CurrentTemperature is null, only a space and the unit
            // symbol remain.
            get { return _activity.CurrentTemperature?.ToString(CultureInfo.CurrentCulture) + " " + PRIRONOR.Calralio.Balance.Properties.Text.CentigradeSymbol; }
        }

        public CoolDownDryerUnitActivityViewModel(CoolDownDryerUnitActivity activity, IMediaManager mediaManager)
            : base(activity)
        {
            // A null activity or media manager throws ArgumentNullException before any handler or
            // command is set up.
            if (activity == null)
            {
                throw new ArgumentNullException(nameof(activity));
            }

            if (mediaManager == null)
            {
                throw new ArgumentNullException(nameof(mediaManager));
            }

            _activity = activity;
            _activity.PropertyChanged += _activity_PropertyChanged;
            _mediaManager = mediaManager;
            
            this.OpenServiceManualCommand = new DelegateCommand(this.OpenServiceManual);
            this.OpenMaintenanceSopCommand = new DelegateCommand(this.OpenMaintenanceSop); 
        }

        /// <summary>
        /// Only CurrentTemperature changes are forwarded here; changes to other activity properties
        /// raise nothing in this handler.
        /// </summary>
        private void _activity_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(_activity.CurrentTemperature))
            {
                RaisePropertyChanged(nameof(CurrentTemperature));
            }
        }

        public override Instruction Instruction
        {
            get
            {
                switch (_activity.State)
                {
                    case ChecklistActivityState.NotReady:
                    case ChecklistActivityState.InProgress:
                    case ChecklistActivityState.Completed:
                        return new Instruction(MoistureAnalyzerText.CoolDownDryerUnitActivityInstruction);

                    // Any checklist state other than the three listed throws when the instruction
                    // is read.
                    default:
                        throw new ArgumentOutOfRangeException();
                }
            }
        }

        private void OpenServiceManual()
        {
            // The literal key is passed to the media manager. It matches the key checked in
            // HasOpenServiceManual.
            _mediaManager.OpenDocument("ServiceManualDocumentNumber");
        }

        /// <summary>
        /// The media manager is queried on every read, and no change notification is raised for
        /// this property.
        /// </summary>
        public bool HasOpenServiceManual
        {
            get { return _mediaManager.IsDocumentAvailable("ServiceManualDocumentNumber"); }
        }

        private void OpenMaintenanceSop()
        {
            _mediaManager.OpenDocument("MaintenanceSopDocumentNumber");
        }

        /// <summary>
        /// Works like HasOpenServiceManual, using the maintenance SOP key.
        /// </summary>
        public bool HasOpenMaintenanceSop
        {
            get { return _mediaManager.IsDocumentAvailable("MaintenanceSopDocumentNumber"); }
        }
    }
}
