/*
 * View model for the dryer temperature test screen: it hands the TemperatureTestActivity to the
 * checklist base view model and adds the operator instruction text from the localized resources.
 */
using System;
using PRIRONOR.Calralio.Activity.Checklist;
using PRIRONOR.Calralio.Balance.MoistureAnalyzer.Properties;
using PRIRONOR.Calralio.Style.Controls;

namespace PRIRONOR.Calralio.Balance.MoistureAnalyzer.DryerUnit.TemperatureTest
{
    public class TemperatureTestActivityViewModel : ChecklistActivityViewModel
    {
        private readonly IMediaManager _mediaManager;

        public TemperatureTestActivityViewModel(TemperatureTestActivity activity, IMediaManager mediaManager)
            : base(activity)
        {
            // A null media manager throws ArgumentNullException when the view model is
            // constructed, not when it is first used.
            _mediaManager = mediaManager ?? throw new ArgumentNullException(nameof(mediaManager));
        }

        public override Instruction Instruction => new Instruction(MoistureAnalyzerText.TemperatureTestInstruction);
    }
}
