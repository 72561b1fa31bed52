/*
 * Supplies the instruction shown during the load-data activity. It shows the step-by-step text
 * until the executable's CanFinish turns true, then the finish text. When the activity reports a
 * CanFinish change, the view model raises a change for Instruction so bound views fetch it again.
 */
using PRIRONOR.Calralio.Activity;
using PRIRONOR.Calralio.Balance.BaseClasses.Workflow;
using PRIRONOR.Calralio.Balance.Properties;
using PRIRONOR.Calralio.Style.Controls;
using System.ComponentModel;
using System.Windows;
using PRIRONOR.Calralio.Balance.Weighing;
using PRIRONOR.Calralio.Balance.MoistureAnalyzer.Workflow.LoadData;
using PRIRONOR.Calralio.Workflow;

namespace PRIRONOR.Calralio.Balance.MoistureAnalyzer.Workflow.LoadData
{
    public class LoadDataActivityViewModel : TestBaseActivityViewModel
    {
        private readonly LoadDataActivity _activity;

        public LoadDataActivityViewModel(LoadDataActivity activity, IMediaManager mediaManager)
            : base(activity, mediaManager)
        {
            _activity = activity;

            _activity.PropertyChanged += _activity_PropertyChanged;
        }

        private void _activity_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only the property name is compared, so any CanFinish notification raised by the
            // activity triggers the refresh.
            if (e.PropertyName == nameof(LoadDataExecutable.CanFinish))
                RaisePropertyChanged(nameof(Instruction));
        }

        public Instruction Instruction
        {
            get
            {
                // Builds a new Instruction on every read rather than caching one, so it always
                // reflects the current CanFinish.
                if (!_activity.LoadDataExecutable.CanFinish)
                    return new Instruction(Text.PerformTasksStepByStep);
                else
                    return new Instruction(Text.FinishInstruction);
            }
        }
    }
}
