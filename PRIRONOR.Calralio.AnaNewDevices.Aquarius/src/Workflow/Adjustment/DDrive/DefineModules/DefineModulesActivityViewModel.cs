using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Workflow.DefineModules;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Properties;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.Adjustment.DDrive.DefineModules
{
    /// <summary>
    /// View model of the define modules activity for the D-Drive Adjustment
    /// </summary>
    public class DefineModulesActivityViewModel : DefineModulesBaseActivityViewModel
    {
        /// <summary>
        /// Gets the instruction text.
        /// </summary>
        /// <value>
        /// The instruction text.
        /// </value>
        protected override string InstructionText
        {
            // Only the instruction text differs from the base view model; the rest of the
            // behaviour is inherited.
            get { return AquariusText.AdjustmentDefineModulesInstruction; }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DefineModulesActivityViewModel"/> class.
        /// </summary>
        /// <param name="activity">The activity.</param>
        public DefineModulesActivityViewModel(DefineModulesActivity activity)
            : base(activity)
        {
        }
    }
}
