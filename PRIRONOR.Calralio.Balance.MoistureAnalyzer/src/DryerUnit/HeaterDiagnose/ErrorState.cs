/*
 * Outcomes of the heater diagnosis, including a heater unit that is not closed.
 */
namespace PRIRONOR.Calralio.Balance.MoistureAnalyzer.DryerUnit.HeaterDiagnose
{
    public enum ErrorState
    {
        NoError,
        NoErrorWithInstruction,
        HeaterUnitNotClosed
    }
}
