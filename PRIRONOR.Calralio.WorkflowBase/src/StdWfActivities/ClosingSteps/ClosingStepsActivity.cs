/*
 * Runs the closing-steps checklist from a swappable ClosingStepsConfiguration, reading the name,
 * items and options from it on every access, so a new configuration applies at once. The activity
 * starts in DisplayContent, and a reset restores the configuration defaults before the base reset
 * runs.
 */
using PRIRONOR.Calralio.Activity.Checklist;
using PRIRONOR.Calralio.Record;
using PRIRONOR.Calralio.WorkflowBase.Properties;
using System;
using System.Collections.Generic;
using PRIRONOR.Calralio.WorkflowBase.StdWfActivities.ClosingStepsRemark;

namespace PRIRONOR.Calralio.WorkflowBase.StdWfActivities.ClosingSteps
{

    public class ClosingStepsActivity : ChecklistActivity
    {
		private ClosingStepsConfiguration _configuration;
		private ICore _core;

        public override String Name => _configuration.Name;

        public override IEnumerable<IChecklistItem> Checklist => _configuration.Items;
        public override IEnumerable<IChecklistItemOption> ChecklistOptions => _configuration.ChecklistOptions;

        public ClosingStepsActivity(ICore core, IRecordService recordService) : base(ChecklistActivityState.DisplayContent, recordService)
        {
			_configuration = new ClosingStepsConfiguration();
			_core = core;
		}
        protected override void OnReset()
        {
			_configuration.resetToDefault();
			base.OnReset();
        }

		/// <summary>
		/// Only a ClosingStepsConfiguration is taken; other types or null return false. It is held
		/// by reference, so a later OnReset overwrites that object's fields.
		/// </summary>
		public override Boolean setConfiguration(Object configuration)
		{
			if (configuration is ClosingStepsConfiguration)
			{
				_configuration = (ClosingStepsConfiguration)configuration;
				if (_configuration.diconnectDeviceWhenStartActivity)
				{
					_core.UnloadDeviceAsync(System.Threading.CancellationToken.None);
				}
				return true;
			}
			return false;
		}

		public override object getConfiguration()
		{
			return _configuration;
		}
	}
}
