/*
 * Adapts the balance MiraCal view model to Aquarius. It blocks proceeding only after cancellation
 * and hides the level, unit and readability rows, which the activity always reports as NotChecked.
 */
namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.DirectConnect
{
    using BalanceData = PRIRONOR.Calralio.Balance.DirectConnect;

    public class DirectConnectMiraCalActivityViewModel : BalanceData.DirectConnectMiraCalActivityViewModel
    {
        public DirectConnectMiraCalActivityViewModel(DirectConnectMiraCalActivity activity) : base(activity)
        {
        }

        public override bool CanProceed()
        {
            // Every state other than Cancelled allows proceeding, including FailedValidation.
            if (_activity.State == BalanceData.DirectConnectMiraCalState.Cancelled)
            {
                return false;
            }
            else
            {
                return true;
            }
        }

        public override bool MeasurementUnitStatusVisible => false;

        public override bool ReadabilityStatusVisible => false;

        public override bool LevelStatusVisible => false;
    }
}
