/*
 * View model for the DDrive set-counters activity, exported to MEF as a ViewModelBase. It keeps
 * the single-module functional-test base behaviour and supplies only the DDrive instruction text.
 */
using System.ComponentModel.Composition;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Properties;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.SingleModule.FunctionalTest;
using PRIRONOR.Calralio.Style.Controls;
using PRIRONOR.Calralio.Style.Model.ModelService;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.Data.DDrive.SetCounters.DDriveSetCounters
{
    /// <summary>
    /// The Name metadata holds the DDriveSetCountersActivity type, which is the key that matches
    /// this view model to that activity.
    /// </summary>
    [Export(typeof(ViewModelBase))]
    [ExportMetadata("Name", typeof(DDriveSetCountersActivity))]
    public class DDriveSetCountersActivityViewModel : SingleModuleFunctionalTestBaseActivityViewModel
    {
        #region Properties

        // ViewModelLocator makes implementation of Instruction class, which has to be property
        // ReSharper disable once MemberCanBeMadeStatic.Global
        public override Instruction Instruction
        {
            // Each read creates a new Instruction that wraps the localized resource text.
            get { return new Instruction(AquariusText.DDriveSetCountersWorkflowInstruction); }
        }

        #endregion

        #region Constructors

        public DDriveSetCountersActivityViewModel(DDriveSetCountersActivity activity)
            : base(activity)
        {
        }

        #endregion
    }
}
