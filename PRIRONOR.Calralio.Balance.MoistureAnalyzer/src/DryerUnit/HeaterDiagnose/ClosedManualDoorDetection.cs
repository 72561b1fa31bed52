/*
 * Stages of detecting a closed manual door during the heater diagnosis.
 */
namespace PRIRONOR.Calralio.Balance.MoistureAnalyzer.DryerUnit.HeaterDiagnose
{
    public enum ClosedManualDoorDetection
    {
        Deactivated,
        Started,
        Awaiting,
        Stopped
    }
}
