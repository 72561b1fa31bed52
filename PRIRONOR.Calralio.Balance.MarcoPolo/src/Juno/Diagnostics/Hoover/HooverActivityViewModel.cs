using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Windows;

using PRIRONOR.Calralio.Balance.Diagnostics.Hoover;
using PRIRONOR.Calralio.Connector;
using PRIRONOR.Calralio.Logging;
using PRIRONOR.Calralio.Style.Controls;

using Microsoft.WindowsAPICodePack.Dialogs;

using Prism.Commands;
using Prism.Interactivity.InteractionRequest;

namespace PRIRONOR.Calralio.Balance.MarcoPolo.Juno.Diagnostics.Hoover
{
	/// <summary>
	/// Hoover activity ViewModel.
	/// </summary>
	public class HooverActivityViewModel : ValidatableObservableObject, IViewModel
	{
		private static readonly ILogger Logger = new Logger();
		private HooverActivity _activity;
		private readonly IEventNotifier _eventNotifier;
		private readonly IMediaManager _mediaManager;

		#region Bindings

		/// <summary>
		/// Combined labels for this activity.
		/// </summary>
		public string Name
		{
			get { return _activity.Name; }
		}

		/// <summary>
		/// The error state resulted in the error window.
		/// </summary>
		public ErrorState ErrorState
		{
			get { return _activity.ErrorState; }
		}

		/// <summary>
		/// Determines whether input from user is enabled.
		/// </summary>
		public bool InputEnabled
		{
			// Inputs are editable only before the test starts. CanSelectFolder uses the same rule,
			// and both are refreshed on each State change.
			get { return _activity.State == HooverActivityState.Initializing; }
		}

		/// <summary>
		/// Progress of this activity in percent.
		/// </summary>
		public int ProgressPercent
		{
			get { return _activity.ProgressPercent; }
		}

		/// <summary>
		/// Time left of this activity.
		/// </summary>
		public TimeSpan TimeLeft
		{
			get { return _activity.TimeLeft; }
		}

		/// <summary>
		/// Determines whether the progress and logs should be shown.
		/// </summary>
		public bool ShowProgressAndLogs
		{
			// Progress and logs stay hidden through the setup states and appear once the test is
			// past them.
			get { return _activity.State != HooverActivityState.Initializing && _activity.State != HooverActivityState.Preparing && _activity.State != HooverActivityState.SwitchingToServiceMode && _activity.State != HooverActivityState.SwitchingToServiceModeNoWeight; }
		}

		/// <summary>
		/// A list of logs taking place within this activity.
		/// </summary>
		public IEnumerable<HooverLog> HooverLogs
		{
			get { return _activity.HooverLogs; }
		}

		/// <summary>
		/// An Interaction Request for cancel confirmation
		/// </summary>
		public InteractionRequest<IConfirmation> CancelConfirmationRequest { get; }

		/// <summary>
		/// Name of the balance used in this activity.
		/// </summary>
		public string BalanceName
		{
			get { return GetProperty<string>(nameof(BalanceName)); }
			set { SetProperty(nameof(BalanceName), value); }
		}

		/// <summary>
		/// Room where the data was gathered.
		/// </summary>
		public string Room
		{
			get { return GetProperty<string>(nameof(Room)); }
			set
			{
				SetProperty(nameof(Room), value);
				// Raised explicitly so ProceedCommand, which observes Room, re-evaluates
				// CanProceed.
				RaisePropertyChanged(nameof(Room));
			}
		}

		/// <summary>
		/// Floor where the data was gathered.
		/// </summary>
		public string Floor
		{
			get { return GetProperty<string>(nameof(Floor)); }
			set
			{
				SetProperty(nameof(Floor), value);
				RaisePropertyChanged(nameof(Floor));
			}
		}

		/// <summary>
		/// Building where the data was gathered.
		/// </summary>
		public string Building
		{
			get { return GetProperty<string>(nameof(Building)); }
			set
			{
				SetProperty(nameof(Building), value);
				RaisePropertyChanged(nameof(Building));
			}
		}

		/// <summary>
		/// City where the data was gathered.
		/// </summary>
		public string City
		{
			get { return GetProperty<string>(nameof(City)); }
			set
			{
				SetProperty(nameof(City), value);
				RaisePropertyChanged(nameof(City));
			}
		}

		/// <summary>
		/// Country where the data was gathered.
		/// </summary>
		public string Country
		{
			get { return GetProperty<string>(nameof(Country)); }
			set
			{
				SetProperty(nameof(Country), value);
				RaisePropertyChanged(nameof(Country));
			}
		}

		/// <summary>
		/// Path where the data will be stored.
		/// </summary>
		public string Path
		{
			get { return GetProperty<string>(nameof(Path)); }
			set
			{
				SetProperty(nameof(Path), value);
				RaisePropertyChanged(nameof(Path));
			}
		}

		/// <summary>
		/// Amount to repeat the measurements.
		/// </summary>
		public string Repetitions
		{
			get { return GetProperty<string>(nameof(Repetitions)); }
			set
			{
				SetProperty(nameof(Repetitions), value);
				RaisePropertyChanged(nameof(Repetitions));
				// Raised because ProceedCommand observes HasHooverSettingsError, and a new value
				// can add or clear a validation error.
				RaisePropertyChanged(nameof(HasHooverSettingsError));
			}
		}
		
		/// <summary>
		/// Amount of time to repeat the measurements for in minutes.
		/// </summary>
		public string DurationInMinutes
		{
			get { return GetProperty<string>(nameof(DurationInMinutes)); }
			set
			{
				SetProperty(nameof(DurationInMinutes), value);
				RaisePropertyChanged(nameof(DurationInMinutes));
				// Same reason as for Repetitions: ProceedCommand re-checks validity through
				// HasHooverSettingsError.
				RaisePropertyChanged(nameof(HasHooverSettingsError));
			}
		}

		/// <summary>
		/// Amount of time to wait after loading the weights before hoovering test starts in minutes.
		/// </summary>
		public string StartDelayInMinutes
		{
			get { return GetProperty<string>(nameof(StartDelayInMinutes)); }
			set
			{
				SetProperty(nameof(StartDelayInMinutes), value);
				RaisePropertyChanged(nameof(StartDelayInMinutes));
				// Same reason as for Repetitions: ProceedCommand re-checks validity through
				// HasHooverSettingsError.
				RaisePropertyChanged(nameof(HasHooverSettingsError));
			}
		}

		/// <summary>
		/// Countries available for the combobox.
		/// </summary>
		public IList<string> CountryList
		{
			get { return _activity.Settings.CountryList; }
		}

		/// <summary>
		/// The mode selected for taking the data.
		/// </summary>
		public HooverMode HooverModeValue
		{
			get { return GetProperty<HooverMode>(nameof(HooverModeValue)); }
			set
			{
				SetProperty(nameof(HooverModeValue), value);
				// Defaults are applied after the new mode is stored, so they fill that mode's
				// fields. Switching mode therefore overwrites what the user typed for it.
				// HasHooverSettingsError is raised last because the new defaults change which
				// fields are validated.
				SetHooverModeDefaultValues();
				RaisePropertyChanged(nameof(ShowStandardSequenceSettings));
				RaisePropertyChanged(nameof(ShowInternalRepeatabilitySettings));
				RaisePropertyChanged(nameof(HasHooverSettingsError));
			}
		}

		/// <summary>
		/// Determines whether the UI contains a validation error.
		/// </summary>
		private bool HasHooverSettingsError
		{
			get
			{
				// && binds tighter than ||, so only the fields of the selected mode count. A
				// validation error in the hidden mode's fields never blocks Proceed.
				return HooverModeValue == HooverMode.StandardSequence && GetErrors(nameof(Repetitions)) != null
					|| HooverModeValue == HooverMode.InternalRepeatability && (GetErrors(nameof(DurationInMinutes)) != null || GetErrors(nameof(StartDelayInMinutes)) != null);
			}
		}

		/// <summary>
		/// Indicates whether the Standard Sequence settings are displayed.
		/// </summary>
		public bool ShowStandardSequenceSettings
		{
			get { return HooverModeValue == HooverMode.StandardSequence; }
		}

		/// <summary>
		/// Indicates whether the Internal Repeatability settings are displayed.
		/// </summary>
		public bool ShowInternalRepeatabilitySettings
		{
			get { return HooverModeValue == HooverMode.InternalRepeatability; }
		}

		/// <summary>
		/// Available hoover mode options.
		/// </summary>
		public IList<HooverMode> HooverModeList
		{
			get { return _activity.Settings.HooverModeList; }
		}
		#endregion

		#region Commands

		/// <summary>
		/// Command which proceeds the test settings dialog.
		/// </summary>
		public DelegateCommand ProceedCommand { get; }

		/// <summary>
		/// Reset can always be called.
		/// </summary>
		public DelegateCommand ResetCommand { get; }

		/// <summary>
		/// Command which opens the folder browser for log file path selection.
		/// </summary>
		public DelegateCommand SelectFolderCommand { get; }

		/// <summary>
		/// Gets the command to be called when the Sop button is clicked.
		/// </summary>
		public DelegateCommand OpenSopCommand { get; }

		#endregion

		/// <summary>
		/// Constructs a new ViewModel.
		/// </summary>
		/// <param name="activity">The activity this ViewModel is bound to</param>
		/// <param name="eventNotifier">Event notifier</param>
		/// <param name="mediaManager">The media manager used to open documents</param>
		/// <exception cref="ArgumentNullException">Thrown when an argument is null.</exception>
		public HooverActivityViewModel(HooverActivity activity, IEventNotifier eventNotifier, IMediaManager mediaManager)
		{
			if (activity == null)
			{
				throw new ArgumentNullException(nameof(activity));
			}

			if (eventNotifier == null)
			{
				throw new ArgumentNullException(nameof(eventNotifier));
			}

			if (mediaManager == null)
			{
				throw new ArgumentNullException(nameof(mediaManager));
			}

			_activity = activity;
			_eventNotifier = eventNotifier;
			_mediaManager = mediaManager;

			// CanReset always returns true, so this command never needs RaiseCanExecuteChanged.
			ResetCommand = new DelegateCommand(Reset, CanReset);
			OpenSopCommand = new DelegateCommand(OpenSop);
			CancelConfirmationRequest = new InteractionRequest<IConfirmation>();

			// setup ui field bindings
			RegisterProperty<string>(_activity.Settings, nameof(HooverSettings.BalanceName));
			RegisterProperty<string>(_activity.Settings, nameof(HooverSettings.Room));
			RegisterProperty<string>(_activity.Settings, nameof(HooverSettings.Floor));
			RegisterProperty<string>(_activity.Settings, nameof(HooverSettings.Building));
			RegisterProperty<string>(_activity.Settings, nameof(HooverSettings.City));
			RegisterProperty<string>(_activity.Settings, nameof(HooverSettings.Country));
			RegisterProperty<string>(_activity.Settings, nameof(HooverSettings.Path));
			// ConvertToInt limits the text to 1–9 characters before int.Parse. Nine digits stays
			// below int.MaxValue (999,999,999 < 2,147,483,647), so all-digit input cannot
			// overflow.
			RegisterProperty<int, string>(_activity.Settings, nameof(HooverSettings.Repetitions), i => ConvertToInt(i), i => i.ToString());
			RegisterProperty<int, string>(_activity.Settings, nameof(HooverSettings.DurationInMinutes), i => ConvertToInt(i), i => i.ToString());
			RegisterProperty<int, string>(_activity.Settings, nameof(HooverSettings.StartDelayInMinutes), i => ConvertToInt(i), i => i.ToString());
			RegisterProperty<HooverMode>(_activity.Settings, nameof(HooverSettings.HooverModeValue));

			ProceedCommand = new DelegateCommand(Proceed, CanProceed)
				.ObservesProperty(() => Room)
				.ObservesProperty(() => Floor)
				.ObservesProperty(() => Building)
				.ObservesProperty(() => City)
				.ObservesProperty(() => Country)
				.ObservesProperty(() => Path)
				.ObservesProperty(() => HasHooverSettingsError);
			// Its guard follows InputEnabled and is refreshed in the State handler, not through
			// ObservesProperty.
			SelectFolderCommand = new DelegateCommand(SelectFolder, CanSelectFolder);

			// Subscribe only after ProceedCommand and SelectFolderCommand exist, because the
			// handler calls RaiseCanExecuteChanged on both and would throw on null.
			_activity.PropertyChanged += _activity_PropertyChanged;

			// set initial values
			Path = @"C:\LARS_III\Hoover\Data";
			// Fills the input fields for whichever mode the settings already hold.
			SetHooverModeDefaultValues();

			// The first country is preselected only when the list has more than one entry. With
			// one or none, Country keeps its registered value.
			if (CountryList.Count > 1)
			{
				Country = CountryList[0];
			}
		}

		/// <summary>
		/// Activities internal property changed handler.
		/// </summary>
		/// <param name="sender">Activity.</param>
		/// <param name="e">Event data.</param>
		private void _activity_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			switch (e.PropertyName)
			{
				// Instruction, InputEnabled, ShowProgressAndLogs, ProceedLabel and the command
				// guards all depend on State or ErrorState, so both names refresh the same set.
				case nameof(_activity.State):
				case nameof(_activity.ErrorState):
					ProceedCommand.RaiseCanExecuteChanged();
					SelectFolderCommand.RaiseCanExecuteChanged();
					RaisePropertyChanged(nameof(Instruction));
					RaisePropertyChanged(nameof(InputEnabled));
					RaisePropertyChanged(nameof(ShowProgressAndLogs));
					RaisePropertyChanged(nameof(ProceedLabel));
					break;
				case nameof(_activity.ProgressPercent):
					RaisePropertyChanged(nameof(ProgressPercent));
					break;
				case nameof(_activity.TimeLeft):
					RaisePropertyChanged(nameof(TimeLeft));
					break;
				case nameof(_activity.HooverLogs):
					RaisePropertyChanged(nameof(HooverLogs));
					break;
			}
		}

		#region View bindings

		/// <summary>
		/// Mapping from the status code to an instruction.
		/// </summary>
		public Instruction Instruction
		{
			get
			{
				// Error states take priority: any listed ErrorState replaces the state-based
				// instruction, whatever the activity state is.
				switch (ErrorState)
				{
					case ErrorState.NoValidMeasurementPresent:
						return new Instruction(Calralio.Balance.Properties.Text.NoValidWeightError, Calralio.Balance.Properties.Text.NoValidWeightInstruction, InstructionCharacter.Warning);
					case ErrorState.InvalidBalanceUnit:
						return new Instruction(Calralio.Balance.Properties.Text.InvalidBalanceUnitSettingError, Calralio.Balance.Properties.Text.InvalidBalanceUnitSettingInstruction, InstructionCharacter.Warning);
					case ErrorState.UnsupportedDSMUnit:
						return new Instruction(Calralio.Balance.Properties.Text.UnsupportedDsmUnitError, Calralio.Balance.Properties.Text.UnsupportedDsmUnitInstruction, InstructionCharacter.Warning);
					case ErrorState.InstrumentBusyError:
						return new Instruction(Calralio.Balance.Properties.Text.InstrumentBusyError, Calralio.Balance.Properties.Text.InstrumentBusyInstruction, InstructionCharacter.Warning);
					case ErrorState.ConnectionLost:
						return new Instruction(Calralio.Balance.Properties.Text.ConnectionLostPlease, InstructionCharacter.Warning);
					default:
						switch (_activity.State)
						{
							case HooverActivityState.Initializing:
								return new Instruction(Calralio.Balance.Properties.Text.ConfirmHooverSettingsInstruction);
							case HooverActivityState.SwitchingToServiceMode:
								return new Instruction(Calralio.Balance.Properties.Text.SwitchingToServiceModeInstruction);
							case HooverActivityState.SwitchingToServiceModeNoWeight:
								return new Instruction(Calralio.Balance.Properties.Text.AwaitingModeSwitchInstruction);
							case HooverActivityState.AwaitingWeightLoad:
							case HooverActivityState.CheckingPreconditions:
							case HooverActivityState.MovingNegativeFromTarget:
							case HooverActivityState.MovingPositiveToTarget:
							case HooverActivityState.Logging:
								return new Instruction(Calralio.Balance.Properties.Text.Hoovering);
							case HooverActivityState.Finished:
								return new Instruction(string.Format(Calralio.Balance.Properties.Text.HooveringFinishedInstruction, ":"));
							default:
								// States not listed, such as Preparing, show an empty instruction.
								return new Instruction(string.Empty);
						}
				}
			}
		}

		/// <summary>
		/// Returns the label showing the call to action for the user.
		/// </summary>
		public string ProceedLabel
		{
			get
			{
				switch (_activity.State)
				{
					case HooverActivityState.Initializing:
						return Calralio.Properties.Text.Start;
					case HooverActivityState.Finished:
						return Calralio.Properties.Text.Finish;
					default:
						return Calralio.Properties.Text.Next;
				}
			}
		}

		/// <summary>
		/// Checks whether the "next" button can be pressed.
		/// </summary>
		/// <returns>True or false depending on the execution condition.</returns>
		public bool CanProceed()
		{
			// final step should always be allowed to finish
			if (_activity.State == HooverActivityState.Finished)
			{
				// Finishing must stay possible even after settings become invalid.
				return true;
			}

			// hoover settings can only be changed in initial phase
			return _activity.State == HooverActivityState.Initializing
				&& GetErrors(nameof(Room)) == null
				&& GetErrors(nameof(Floor)) == null
				&& GetErrors(nameof(Building)) == null
				&& GetErrors(nameof(City)) == null
				&& GetErrors(nameof(Country)) == null
				&& GetErrors(nameof(Path)) == null
				&& GetErrors(nameof(Floor)) == null
				&& HasHooverSettingsError == false;
		}

		/// <summary>
		/// Logic to start the activity.
		/// </summary>
		private async void Proceed()
		{
			try
			{
				// start test
				if (_activity.State == HooverActivityState.Initializing)
				{
					// Awaited inside the try so a failed start reaches the catch blocks below. An
					// exception escaping an async void method would not return to the command.
					await _activity.StartAsync();
				}
				else if (_activity.State == HooverActivityState.Finished)
				{
					_activity.Finish();
				}
			}
			catch (ConnectorException proxyException)
			{
				_eventNotifier.Publish(new ConnectionRequiredEvent());
				Logger.Error(proxyException);
			}
			catch (Exception ex)
			{
				Logger.Error(ex);
			}
		}

		/// <summary>
		/// Checks whether the reset button can be pressed.
		/// </summary>
		/// <returns>True or false depending on the execution condition.</returns>
		public bool CanReset() => true;

		/// <summary>
		/// Checks whether the select folder button can be pressed.
		/// </summary>
		/// <returns>True or false depending on the execution condition.</returns>
		public bool CanSelectFolder() => InputEnabled;

		/// <summary>
		/// Resets the data of this activity.
		/// </summary>
		private void Reset()
		{
			try
			{
				if (_activity.HasUnsavedData)
				{
					var r = new Confirmation(Confirmation.ConfirmationMode.OkCancel)
					{
						Title = Calralio.Properties.Text.CancelConfirmationTitle,
						Content = Calralio.Properties.Text.CancelConfirmationMessage
					};

					// The reset happens only in the confirmation callback. The return below stops
					// an unconfirmed reset from running straight away.
					CancelConfirmationRequest.Raise(r, confirmation =>
					{
						if (confirmation.Confirmed)
						{
							_activity.Reset();
							// Runs after _activity.Reset so it sees the activity as reset.
							ResetToModelValues();
						}
					});
					return;
				}

				// With no unsaved data, the reset runs at once without asking.
				_activity.Reset();
				ResetToModelValues();
			}
			catch (Exception ex)
			{
				Logger.Error(ex);
			}
		}

		/// <summary>
		/// Opens the folder selection dialog and updates the path to the selction.
		/// </summary>
		private void SelectFolder()
		{
			// Starts in the current Path. On cancel, Path stays unchanged.
			var dialog = new CommonOpenFileDialog { IsFolderPicker = true, Multiselect = false, InitialDirectory = Path };
			if (dialog.ShowDialog() == CommonFileDialogResult.Ok)
			{
				Path = dialog.FileName;
			}
		}

		/// <summary>
		/// Sets the default values of the inputs based on the selected Hoover mode.
		/// </summary>
		private void SetHooverModeDefaultValues()
		{
			switch (HooverModeValue)
			{
				case HooverMode.StandardSequence:
					// Standard sequence defaults to one pass.
					Repetitions = "1";
					break;

				case HooverMode.InternalRepeatability:
					// Default length of the internal repeatability run, in minutes.
					DurationInMinutes = "20";
					// Zero means the test starts without waiting after the weights are loaded.
					StartDelayInMinutes = "0";
					break;
			}
		}

		/// <summary>
		/// Converts the given input to an integer.
		/// </summary>
		/// <param name="input">The input.</param>
		/// <returns>Integer value.</returns>
		private int ConvertToInt(string input)
		{
			// Check if the string is outside of the allowed range.
			HooverSettings.CheckTextLength(input, 1, 9);

			return int.Parse(input);
		}

		private void OpenSop()
		{
			_mediaManager.OpenDocument("HooverTestProceduresSOPDocumentNumber");
		}

		#endregion
	}
}
