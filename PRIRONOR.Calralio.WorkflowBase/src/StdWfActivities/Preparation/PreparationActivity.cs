/*
 * Provides the checklist activity for the preparation step. Its name, titles, checklist items,
 * options and instruction all come from a PreparationConfiguration. The activity starts in the
 * Preparation state and passes the record service to its ChecklistActivity base. Because the
 * properties read the configuration on every access, a configuration applied through
 * setConfiguration takes effect at once.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Prism.Commands;
using PRIRONOR.Calralio.Activity;
using PRIRONOR.Calralio.Activity.Checklist;
using PRIRONOR.Calralio.Record;
using PRIRONOR.Calralio.Style.Controls;
using PRIRONOR.Calralio.WorkflowBase.Properties;


namespace PRIRONOR.Calralio.WorkflowBase.StdWfActivities.Preparation
{
	/// <summary>
	/// Preparation activity
	/// </summary>
	public class PreparationActivity : ChecklistActivity
	{
		private PreparationConfiguration _configuration;
		public override string Name
		{
			get { return _configuration.Name; }
		}

		public string InstructionsTitle
		{
			get { return _configuration.InstructionsTitle; }
		}

		public string MediaInstructionTitle
		{
			get { return _configuration.MediaInstructionTitle; }
		}

		public string MediaDocumentNumber
		{
			get { return _configuration.MediaDocumentNumber; }
		}

		public override IEnumerable<IChecklistItem> Checklist
		{
			get { return _configuration.Items; }
		}

		public override IEnumerable<IChecklistItemOption> ChecklistOptions
		{
			get { return _configuration.ChecklistOptions; }
		}

		public PreparationActivity(IRecordService recordService)
			: base(ChecklistActivityState.Preparation, recordService)
		{
			_configuration = new PreparationConfiguration();
		}

		/// <summary>
		/// Set a new configuration
		/// </summary>
		/// <param name="configuration">the configuration, see interface</param>
		/// <returns>true if the new configuration fits and was applied</returns>
		public override bool setConfiguration(object configuration)
		{
			// Any other type, and null, is rejected, and the current configuration is kept.
			var vPartICSConfiguration = configuration as PreparationConfiguration;
			if (null != vPartICSConfiguration)
			{
				_configuration = vPartICSConfiguration;
				return true;
			}
			return false;
		}

		/// <summary>
		/// Returns the used configuration
		/// </summary>
		/// <returns>The configuration, see interface</returns>
		public override object getConfiguration()
		{
			return _configuration;
		}

		/// <summary>
		/// Resets the activity to its default
		/// </summary>
		protected override void OnReset()
		{
			// The configuration is reset in place, so an object handed to setConfiguration is
			// itself restored to its defaults. The defaults are in place before the base reset
			// runs.
			_configuration.resetToDefault();
			base.OnReset();
		}

		public virtual Instruction Instruction()
		{
			// Preparation, Processing and Finished share one instruction; Step2 or any other state
			// throws ArgumentOutOfRangeException.
			switch (State)
			{
				case ChecklistActivityState.Preparation:
				case ChecklistActivityState.Processing:
				case ChecklistActivityState.Finished:
					return _configuration.PreparationInstruction;
				case ChecklistActivityState.Step2:
				default:
					throw new ArgumentOutOfRangeException();
			}
		}
	}
}
