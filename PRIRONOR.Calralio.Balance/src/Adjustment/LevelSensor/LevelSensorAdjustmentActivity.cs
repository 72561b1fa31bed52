/*
 * Level-sensor adjustment activity that adds no behaviour of its own: it takes its constructor
 * dependencies straight from the base and supplies only the displayed title, taken from the
 * localized resources.
 */
using PRIRONOR.Calralio.Balance.BaseClasses.LevelSensor;
using PRIRONOR.Calralio.Balance.Properties;
using PRIRONOR.Calralio.Record;

namespace PRIRONOR.Calralio.Balance.Adjustment.LevelSensor
{
    public class LevelSensorAdjustmentActivity : LevelSensorAdjustmentBaseActivity
    {
        public override string Name => Text.LevelSensorAdjustmentTitle;

        public LevelSensorAdjustmentActivity(ICore core, IBalance balance, IBalanceModeManager modeManager, IRecordService recordService, IEventNotifier eventNotifier) 
			: base(core, balance, modeManager, recordService, eventNotifier)
		{
        }
    }
}
