/*
 * Sets up the functional test preparation activity by passing its checklist source, file-signature
 * source and record service straight to the shared preparation base activity, and names it with
 * the localized preparation title.
 */
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Workflow.Preparation;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Properties;

using PRIRONOR.Calralio.Record;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.FunctionalTest.Preparation {
  public class PreparationActivity : PreparationBaseActivity {
    public override string Name {
      get { return AquariusText.PreparationTitle; }
    }

    /// <summary>
    /// All three dependencies go to the base constructor unchanged; this class stores none of them
    /// itself.
    /// </summary>
    public PreparationActivity(IFunctionalTestPreparationList preparationList, IFunctionalTestPreparationFileList preparationFileList, IRecordService recordService)
      : base(preparationList, preparationFileList, recordService) {
    }
  }
}
