/*
 * Subclasses the shared level-sensitivity adjustment activity without changing any of its
 * behaviour. The single constructor takes the balance, test specification provider, core, record
 * service and weight provider, and the base class receives them and owns the whole run.
 */
using PRIRONOR.Calralio.Activity;
using PRIRONOR.Calralio.Balance.BaseClasses;
using PRIRONOR.Calralio.Balance.Specification;
using PRIRONOR.Calralio.Sics;
using PRIRONOR.Calralio.Balance.Adjustment.LevelSensitivity;
using PRIRONOR.Calralio.Logging;
using PRIRONOR.Calralio.Record;
using PRIRONOR.Calralio.Balance.Adjustment.Linearity;
using PRIRONOR.Calralio.Balance.Weighing;
using PRIRONOR.Calralio.Balance.Record;
using PRIRONOR.Calralio.Balance.TigrisBalances.AxMxUmx.Adjustment.LevelSensitivity;
namespace PRIRONOR.Calralio.Balance.TigrisBalances.AxMxUmx.Adjustment.LevelSensitivity
{
    /// <summary>
    /// This class only adapts the level-sensitivity activity to these models by passing all
    /// dependencies to the base.
    /// </summary>
    public class LevelSensitivityAdjustmentActivity : PRIRONOR.Calralio.Balance.Adjustment.LevelSensitivity.LevelSensitivityAdjustmentActivity
    {
        #region Constructors

        /// <summary>
        /// Each argument reaches the base unchanged and in the same order. This class adds no
        /// checks, fields or overrides of its own, so argument validation, if any, happens only in
        /// the base.
        /// </summary>
        public LevelSensitivityAdjustmentActivity(IBalance balance, ITestSpecificationProvider testSpecificationProvider, PRIRONOR.Calralio.ICore core, PRIRONOR.Calralio.Record.IRecordService recordService, IWeightProvider weightProvider) : base(balance, testSpecificationProvider, core, recordService, weightProvider)
        {

        }

        #endregion Constructors                
        
    }
}
