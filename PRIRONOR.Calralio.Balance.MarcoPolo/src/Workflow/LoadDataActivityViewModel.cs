using PRIRONOR.Calralio.Sics;
using PRIRONOR.Calralio.Balance.BaseClasses.Workflow;
using PRIRONOR.Calralio.Balance.Properties;
using PRIRONOR.Calralio.Style.Controls;

namespace PRIRONOR.Calralio.Balance.MarcoPolo.Workflow
{
    /// <summary>
    /// LoadDataActivityViewModel contains all the bindable properties for the ViewModel
    /// </summary>
    /// <seealso cref="PRIRONOR.Calralio.Balance.BaseClasses.Workflow.TestBaseActivityViewModel" />
    public class LoadDataActivityViewModel : TestBaseActivityViewModel
    {
        private readonly LoadDataActivity _activity;

        /// <summary>
        /// Initializes a new instance of the <see cref="LoadDataActivityViewModel"/> class.
        /// </summary>
        /// <param name="activity">The activity.</param>
        /// <param name="mediaManager">The media manager.</param>
        public LoadDataActivityViewModel(LoadDataActivity activity, IMediaManager mediaManager)
            : base(activity, mediaManager)
        {
            _activity = activity;
            // The activity's change notifications drive the Instruction text, which has no backing
            // field.
            _activity.PropertyChanged += _activity_PropertyChanged;
        }

        /// <summary>
        /// Gets the instruction to user.
        /// </summary>
        /// <value>
        /// The instruction.
        /// </value>
        public Instruction Instruction
        {
            // A new Instruction is built on every read; it switches to the finish text once the
            // executable reports CanFinish.
            get
            {
                if (!_activity.LoadDataExecutable.CanFinish)
                    return new Instruction(Text.PerformTasksStepByStep);

                return new Instruction(Text.FinishInstruction);
            }
        }

        private void _activity_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Only a CanFinish change re-evaluates Instruction; all other property names are
            // ignored.
            if (e.PropertyName == nameof(LoadDataExecutable.CanFinish))
            {
                RaisePropertyChanged(nameof(Instruction));
            }
        }
        
    }
}
