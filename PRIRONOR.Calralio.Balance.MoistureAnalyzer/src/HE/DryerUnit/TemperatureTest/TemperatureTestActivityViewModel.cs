/*
 * HE temperature test view model with no added behaviour; its constructor hands the activity and
 * media manager unchanged to the shared base view model.
 */
namespace PRIRONOR.Calralio.Balance.MoistureAnalyzer.HE.DryerUnit.TemperatureTest
{
    public class TemperatureTestActivityViewModel : PRIRONOR.Calralio.Balance.MoistureAnalyzer.DryerUnit.TemperatureTest.TemperatureTestActivityViewModel
    {
        public TemperatureTestActivityViewModel(TemperatureTestActivity activity, IMediaManager mediaManager)
            : base(activity, mediaManager)
        {
        }
    }
}
