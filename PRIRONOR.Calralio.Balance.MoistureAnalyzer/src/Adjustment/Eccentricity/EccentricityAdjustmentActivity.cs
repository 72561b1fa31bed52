/*
 * Adapts the shared eccentricity adjustment activity for moisture analyzers. Every dependency goes
 * unchanged to the base class, and the only addition is a check of the connected device's model
 * name, which the view model reads once when it is built.
 */
using PRIRONOR.Calralio.Balance.BaseClasses.Eccentricity.Adjustment;
using PRIRONOR.Calralio.Balance.Specification;
using PRIRONOR.Calralio.Balance.Weighing;
using PRIRONOR.Calralio.Record;

namespace PRIRONOR.Calralio.Balance.MoistureAnalyzer.Adjustment.Eccentricity
{
    public class EccentricityAdjustmentActivity : EccentricityAdjustmentBaseActivity
    {
        public EccentricityAdjustmentActivity(IRecordService recordService,
                                              IBalance balance,
                                              IBalanceModeManager balanceModeManager,
                                              IWeightProvider weightProvider,
                                              ITestSpecificationProvider testSpecificationProvider,
                                              ICore core,
                                              IEventNotifier eventNotifier)
            : base(recordService, balance, balanceModeManager, weightProvider, testSpecificationProvider, core, eventNotifier)
        {
        }

        /// <summary>
        /// Returns true when the connected device's model name starts with "HE". The
        /// string.StartsWith(string) overload compares by the current culture and is
        /// case-sensitive, so "he" does not match.
        /// </summary>
        public bool isHEDevice()
        {
            return Core.Connection.DeviceIdentification.ModelName.StartsWith("HE");
        } 
    }
}
