/*
 * Moisture-analyzer linearity adjustment activity that passes every dependency unchanged to the
 * shared general activity. It adds one query, isHEDevice, which asks the connected device's
 * reported model name whether it is an HE model.
 */
using System;
using PRIRONOR.Calralio.Balance.Adjustment.Linearity.General;
using PRIRONOR.Calralio.Balance.BaseClasses.Linearity.Adjustment;
using PRIRONOR.Calralio.Balance.Specification;
using PRIRONOR.Calralio.Balance.Weighing;
using PRIRONOR.Calralio.Record;

namespace PRIRONOR.Calralio.Balance.MoistureAnalyzer.Adjustment.Linearity
{
    public class GeneralLinearityAdjustmentActivity : PRIRONOR.Calralio.Balance.Adjustment.Linearity.General.GeneralLinearityAdjustmentActivity
    {
        /// <summary>
        /// All nine dependencies go straight to the base constructor; no checks are made here.
        /// </summary>
        public GeneralLinearityAdjustmentActivity( ILinearityAdjustment adjustment,
                                                   ITestSpecificationProvider testSpecificationProvider,
                                                   IBuiltInWeights builtInWeights,
                                                   ICore core,
                                                   IBalanceModeManager balanceModeManager,
                                                   IRecordService recordService,
                                                   IBalance balance,
                                                   IXp1700Command xp1700Setting,
                                                   IEventNotifier eventNotifier )
            :base( adjustment,
                   testSpecificationProvider,
                   builtInWeights,
                   core,
                   balanceModeManager,
                   recordService,
                   balance,
                   xp1700Setting,
                   eventNotifier )
        {
        }

        /// <summary>
        /// A model name starting with "HE" selects the prompt to empty the pan and close the
        /// chamber. An empty model name gives false; a null name would throw.
        /// </summary>
        public bool isHEDevice()
        {
            // The model name is read again on every call, and string.StartsWith with a string
            // argument compares case-sensitively under the current culture, so a name such as
            // "he100" gives false.
            return Core.Connection.DeviceIdentification.ModelName.StartsWith("HE");
        } 
    }
}
