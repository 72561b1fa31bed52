/*
 * Exposes the preparation activity to the view by passing its titles and instruction through, and
 * adds a command that opens the configured media document.
 */
using Prism.Commands;
using PRIRONOR.Calralio.Activity.Checklist;
using PRIRONOR.Calralio.Style.Controls;

namespace PRIRONOR.Calralio.WorkflowBase.StdWfActivities.Preparation
{
	/// <summary>
	/// Preparation activity view model, needed to communicate with xaml
	/// </summary>
	public class PreparationActivityViewModel : ChecklistActivityViewModel
	{
		private readonly PreparationActivity _activity;
		private readonly IMediaManager _mediaManager;

		public DelegateCommand LinkCommand { get; }

		public PreparationActivityViewModel(PreparationActivity activity, IMediaManager mediaManager)
			: base(activity)
		{
			_activity = activity;
			_mediaManager = mediaManager;
			LinkCommand = new DelegateCommand(Link);
		}

		/// <summary>
		/// Gets the instruction
		/// </summary>
		public override Instruction Instruction => _activity.Instruction();

		public string InstructionsTitle => _activity.InstructionsTitle;

		public string MediaInstructionTitle => _activity.MediaInstructionTitle;

		private void Link()
		{
			// The document number is read from the activity's configuration when the command runs.
			_mediaManager.OpenDocument(_activity.MediaDocumentNumber);
		}

		/// <summary>
		/// The media manager is asked on every read; nothing here raises a change notification for
		/// this property.
		/// </summary>
		public bool HasLink => _mediaManager.IsDocumentAvailable(_activity.MediaDocumentNumber);
	}
}
