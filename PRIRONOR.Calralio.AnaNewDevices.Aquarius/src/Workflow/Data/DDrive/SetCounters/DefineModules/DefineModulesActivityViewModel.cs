/*
 * View model for the DDrive set-counters module-definition step, exported as a ViewModelBase. Its
 * Name metadata is the DefineModulesActivity of this namespace, not the classes with the same name
 * elsewhere. It supplies only the instruction text, which the Burette and DPump variants share.
 */
using System;
using System.ComponentModel.Composition;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Workflow.DefineModules;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Properties;
using PRIRONOR.Calralio.Style.Controls;
using PRIRONOR.Calralio.Style.Model.ModelService;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.Data.DDrive.SetCounters.DefineModules
{
    [Export(typeof(ViewModelBase))]
    [ExportMetadata("Name", typeof(DefineModulesActivity))]
    public class DefineModulesActivityViewModel : DefineModulesBaseActivityViewModel
    {
        #region Properties

        protected override String InstructionText
        {
            get { return AquariusText.SetCountersDefineModulesInstruction; }
        }

        #endregion

        #region Constructors

        public DefineModulesActivityViewModel(DefineModulesActivity activity)
            : base(activity)
        {
        }

        #endregion
    }
}
