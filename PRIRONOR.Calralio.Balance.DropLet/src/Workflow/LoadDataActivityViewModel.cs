/*
 * Supplies the load-data screen's instruction text. It switches from step-by-step guidance to the
 * finish prompt once the executable can finish.
 */
using PRIRONOR.Calralio.Balance.BaseClasses.Workflow;
using System.ComponentModel;
using PRIRONOR.Calralio.Balance.Properties;
using PRIRONOR.Calralio.Style.Controls;

namespace PRIRONOR.Calralio.Balance.DropLet.Workflow
{
    public class LoadDataActivityViewModel : TestBaseActivityViewModel
    {
        
        private readonly LoadDataActivity _activity;

        public LoadDataActivityViewModel(LoadDataActivity activity, IMediaManager mediaManager) : base(activity, mediaManager)
        {
            _activity = activity;
            _activity.PropertyChanged += _activity_PropertyChanged;
        }

        /// <summary>
        /// A CanFinish change on the activity raises Instruction so the view re-reads it; other
        /// property changes are ignored.
        /// </summary>
        private void _activity_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(_activity.CanFinish))
            {
                RaisePropertyChanged("Instruction");
            }
        }

        public Instruction Instruction  
        {
            get
            {
                // Reads CanFinish from the executable rather than the activity, and builds a new
                // Instruction on every read.
                if (!_activity.LoadDataExecutable.CanFinish)
                {
                    return new Instruction(Text.PerformTasksStepByStep);
                }

                 return new Instruction(Text.FinishInstruction);
            }
        }
    }
}
