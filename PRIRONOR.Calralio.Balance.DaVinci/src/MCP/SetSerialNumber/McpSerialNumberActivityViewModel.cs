/*
 * Binds the serial number activity to its view. NewMcpSerialNumber is registered with the base
 * class against the activity, and ProceedCommand forwards to the activity's Proceed. Every
 * PropertyChanged event from the activity re-raises the displayed properties and re-evaluates the
 * command, so the instruction and the button follow the activity's state.
 */
using System;
using PRIRONOR.Calralio.Balance.DaVinci.Properties;
using PRIRONOR.Calralio.Balance.Properties;
using Prism.Commands;
using System.ComponentModel;
using System.Diagnostics;
using PRIRONOR.Calralio.Logging;

namespace PRIRONOR.Calralio.Balance.DaVinci.MCP.SetSerialNumber
{
	public class McpSerialNumberActivityViewModel : ValidatableObservableObject, IViewModel
	{
		private static readonly ILogger Logger = new Logger();
		
		private McpSerialNumberActivity _activity;

		public DelegateCommand ProceedCommand { get; }
		
		public McpSerialNumberActivityViewModel(McpSerialNumberActivity activity)
		{
			_activity = activity;
			// Also re-queries CanProceed whenever the activity's NewMcpSerialNumber raises a
			// change.
			ProceedCommand = new DelegateCommand(Proceed, CanProceed).ObservesProperty(() => activity.NewMcpSerialNumber);
			
			RegisterProperty<string>(_activity, nameof(NewMcpSerialNumber));
			_activity.PropertyChanged += _activity_PropertyChanged;
		}
		
		public string Name => _activity.Name;

		public string CurrentMcpSerialNumber => _activity.CurrentMcpSerialNumber;

		public string NewMcpSerialNumber
		{
			get { return GetProperty<string>(nameof(NewMcpSerialNumber)); }
			set
			{
				SetProperty(nameof(NewMcpSerialNumber), value);
				// NOTE: Validation is done in the Activity.
			}
		}

		public Style.Controls.Instruction Instruction
		{
			get
			{
				// InitializeState and both finish states show an empty instruction; ReadyState has
				// no case and throws ArgumentOutOfRangeException.
				switch(_activity.ActMcpSetSerialNumberState)
				{
					case McpSerialNumberActivity.McpSetSerialNumberState.EditState:
						return new Style.Controls.Instruction(Text.SerialNumberInstruction);
					case McpSerialNumberActivity.McpSetSerialNumberState.FinishedState:
					case McpSerialNumberActivity.McpSetSerialNumberState.ReadyToFinishState:
					case McpSerialNumberActivity.McpSetSerialNumberState.InitializeState:
						return new Style.Controls.Instruction("");
					case McpSerialNumberActivity.McpSetSerialNumberState.ErrorState:
						return new Style.Controls.Instruction(Text.DataDownloadFailedIntruction, Style.Controls.InstructionCharacter.Error);
					default:
						throw new ArgumentOutOfRangeException();
				}
			}
		}

		public bool CanProceed()
		{
			// In EditState, Proceed is allowed only when the base reports no errors; in ErrorState
			// it is always allowed, since the activity then returns to EditState.
			return (_activity.ActMcpSetSerialNumberState == McpSerialNumberActivity.McpSetSerialNumberState.EditState
					   && !HasErrors)
				   || _activity.ActMcpSetSerialNumberState == McpSerialNumberActivity.McpSetSerialNumberState.ErrorState;
		}

		/// <summary>
		/// Cancellation is ignored and any other exception is logged, so none leaves this async
		/// void handler.
		/// </summary>
		private async void Proceed()
		{
			try
			{
				await _activity.Proceed();
			}
			catch(OperationCanceledException)
			{
			}
			catch(Exception ex)
			{
				Logger.Error(ex);
			}
		}
		
		public string ProceedLabel => Calralio.Properties.Text.Finish;

		/// <summary>
		/// Runs for every property name the activity raises, not only for the ones re-raised here.
		/// </summary>
		private void _activity_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			RaisePropertyChanged(nameof(CurrentMcpSerialNumber));
			RaisePropertyChanged(nameof(NewMcpSerialNumber));
			RaisePropertyChanged(nameof(Instruction));
			RaisePropertyChanged(nameof(ProceedLabel));
			ProceedCommand.RaiseCanExecuteChanged();
		}
	}
}
