/*
 * Runs the closing-steps checklist with texts, a media document reference and per-state
 * instruction taken from a ClosingStepsRemarkConfiguration. Every property reads the current
 * configuration on access, so setConfiguration applies immediately. OnReset writes the defaults
 * back into whichever configuration object is held, then runs the base reset.
 */
using System;
using System.Collections.Generic;
using PRIRONOR.Calralio.Activity.Checklist;
using PRIRONOR.Calralio.Record;
using PRIRONOR.Calralio.Style.Controls;
using PRIRONOR.Calralio.WorkflowBase.Properties;

namespace PRIRONOR.Calralio.WorkflowBase.StdWfActivities.ClosingStepsRemark
{
    public class ClosingStepsRemarkActivity : ChecklistActivity
    {
        private ClosingStepsRemarkConfiguration _configuration;
		private ICore _core;

		public override String Name => _configuration.Name;
        public String InstructionsTitle => _configuration.InstructionsTitle;
        public String MediaInstructionTitle => _configuration.MediaInstructionTitle;
        public String MediaDocumentNumber => _configuration.MediaDocumentNumber;

        public override IEnumerable<IChecklistItem> Checklist => _configuration.Items;

        public override IEnumerable<IChecklistItemOption> ChecklistOptions => _configuration.ChecklistOptions;

        public ClosingStepsRemarkActivity(ICore core, IRecordService recordService) : base(ChecklistActivityState.DisplayContent, recordService)
        {
			_configuration = new ClosingStepsRemarkConfiguration();
			_core = core;
		}

        /// <summary>
        /// Only a ClosingStepsRemarkConfiguration is accepted; null or another type returns false
        /// and leaves the current one. When its diconnectDeviceWhenStartActivity flag is set, the
        /// device unload is started here, at configuration time, and its task is not awaited.
        /// </summary>
        public override Boolean setConfiguration(Object configuration)
        {
            if (configuration is ClosingStepsRemarkConfiguration)
            {
                _configuration = (ClosingStepsRemarkConfiguration)configuration;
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

        protected override void OnReset()
        {
            _configuration.resetToDefault();
            base.OnReset();
        }


        /// <summary>
        /// Finished, DisplayContent and RequiredInputComplete return the configured instruction
        /// object itself; any other state throws ArgumentOutOfRangeException.
        /// </summary>
        public virtual Instruction Instruction()
        {
            switch (State)
            {
                case ChecklistActivityState.Finished:
                case ChecklistActivityState.DisplayContent:
                case ChecklistActivityState.RequiredInputComplete:
                    return _configuration.ClosingStepsInstruction;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }
    }
}
