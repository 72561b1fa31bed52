/*
 * View model for the model type activity. It only supplies the instruction text for the selection
 * and takes everything else from the base view model.
 */
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Data.ModelType;
using PRIRONOR.Calralio.AnaNewDevices.Osmanthus.Properties;

namespace PRIRONOR.Calralio.AnaNewDevices.Osmanthus.Data
{
    public class LoadModelTypeActivityViewModel : LoadModelTypeBaseActivityViewModel
    {
        protected override string InstructionText => OsmanthusText.SelectModelTypeInstruction;
        public LoadModelTypeActivityViewModel(LoadModelTypeActivity activity) : base(activity) { }
    }
}
