/*
 * View model for the G5 software-update activity. It turns the activity's LoadSoftwareState into
 * an instruction, a button label and the enabled state of the proceed and file-selection controls,
 * and it moves the activity forward. On each State change it refreshes Instruction and
 * ProceedLabel and, unless the new state waits on the user or the device, calls Proceed on the
 * activity itself. A FileName change opens the file through the activity. A wrong-file-type state
 * clears the file name and shows an OK dialog before proceeding, and the service manual command
 * opens a document through the media manager.
 */
using Prism.Commands;
using Prism.Interactivity.InteractionRequest;
using PRIRONOR.Calralio.Logging;
using PRIRONOR.Calralio.Style.Controls;
using System;

namespace PRIRONOR.Calralio.AnaNewDevices.Cellula.Data.StartG5SwUpdate
{
	public class StartG5SwUpdateActivityViewModel : ValidatableObservableObject, IViewModel
	{
		private StartG5SwUpdateActivity _activity;
		/// <summary>
		/// Used only to log failures while showing the wrong-file-type dialog.
		/// </summary>
		private readonly Logger _logger = new Logger();
		private readonly IMediaManager _mediaManager;
		private bool _showInputGui = true;
		private bool _canSelectFile;

		public InteractionRequest<IConfirmation> OkWrongIdConfirmationRequest { get; }
		public InteractionRequest<IConfirmation> OkWrongFileTypeConfirmationRequest { get; }

		public StartG5SwUpdateActivityViewModel(StartG5SwUpdateActivity activity, IMediaManager mediaManager)
		{
			if (activity == null)
				throw new ArgumentNullException("activity");

			if (mediaManager == null)
				throw new ArgumentNullException(nameof(mediaManager));

			_activity = activity;
			_mediaManager = mediaManager;

			// Observing Instruction makes the command re-evaluate CanProceed whenever Instruction
			// is raised, which happens on every State change; that re-evaluation is also what
			// updates CanSelectFile.
			ProceedCommand = new DelegateCommand(Proceed, CanProceed)
				.ObservesProperty(() => Instruction);

			RegisterProperty<string>(_activity, "FileName");
			OkWrongIdConfirmationRequest = new InteractionRequest<IConfirmation>();
			OkWrongFileTypeConfirmationRequest = new InteractionRequest<IConfirmation>();
			_activity.PropertyChanged += _activity_PropertyChanged;
			OpenServiceManualCommand = new DelegateCommand(OpenServiceManual);
		}

		private void _activity_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			if (e.PropertyName == "State")
			{
				RaisePropertyChanged("Instruction");
				RaisePropertyChanged("ProceedLabel");
				ProceedFromProperty();
			}
			// Reads the view model's FileName rather than the event's sender, so an empty name, as
			// set when a wrong file type is rejected, opens nothing.
			if (e.PropertyName == "FileName" && !string.IsNullOrEmpty(FileName)) _activity.OpenFile(FileName);
		}

		public bool ShowInputGui
		{
			get { return _showInputGui; }
			set
			{
				_showInputGui = value;
				RaisePropertyChanged("ShowInputGui");
			}
		}

		public string Name { get { return _activity.Name; } }

		public string FileName
		{
			get { return GetProperty<string>("FileName"); }
			set { SetProperty("FileName", value); }
		}

		public string ContentType
		{
			get { return GetProperty<string>("ContentType"); }
			set { SetProperty("ContentType", value); }
		}

		public DelegateCommand ProceedCommand { get; }

		/// <summary>
		/// Advances the activity automatically after a state change, except in states that wait on
		/// the user or the device.
		/// </summary>
		private void ProceedFromProperty()
		{
			// Reset to true on every state change, including the waiting states that return below.
			ShowInputGui = true;

			// These states stop here: the first three wait for the user's click, and
			// AwaitingFinishLoadFile waits for the device to finish.
			if (_activity.State == LoadSoftwareState.AwaitingLoadFileConfirmation ||
				_activity.State == LoadSoftwareState.ReadyToFinish ||
				_activity.State == LoadSoftwareState.LoadedWithWarnings || _activity.State == LoadSoftwareState.AwaitingFinishLoadFile)
				return;

			// After clearing the name and raising the dialog, execution still falls through to
			// Proceed below.
			if (_activity.State == LoadSoftwareState.AwaitingWrongFileTypeConfirmation)
			{
				FileName = "";
				DoWrongFileTypeConfirmation();
			}

			_activity.Proceed();
		}

		/// <summary>
		/// Runs when the user clicks the proceed button through ProceedCommand.
		/// </summary>
		protected virtual void Proceed()
		{
			_activity.Proceed();
		}

		private bool CanProceed()
		{
			// Set as a side effect of the CanExecute check. In AwaitingFileName, selection is
			// enabled and proceeding is not; in AwaitingLoadFileConfirmation both are enabled; in
			// ReadyToFinish only proceeding is enabled.
			CanSelectFile = !(_activity.State == LoadSoftwareState.AwaitingFinishLoadFile
			                  || _activity.State == LoadSoftwareState.ReadyToFinish
							  || _activity.State == LoadSoftwareState.FileLoadedToDevice
			                  || _activity.State == LoadSoftwareState.LoadedWithWarnings
			                  || _activity.State == LoadSoftwareState.None
			                  || _activity.State == LoadSoftwareState.Finished);

			// Proceeding is enabled only while the activity waits for the user to load the file or
			// to finish.
			return _activity.State == LoadSoftwareState.AwaitingLoadFileConfirmation ||
				_activity.State == LoadSoftwareState.ReadyToFinish ||
				_activity.State == LoadSoftwareState.LoadedWithWarnings;
		}

		/// <summary>
		/// Text shown to the user for each activity state.
		/// </summary>
		public Instruction Instruction
		{
			get
			{
				switch (_activity.State)
				{
					case LoadSoftwareState.None:
						return new Instruction("");

					case LoadSoftwareState.AwaitingFileName:
					case LoadSoftwareState.FileIsOpen:
					case LoadSoftwareState.AwaitingWrongFileTypeConfirmation:
						return new Instruction(CommonBaseClasses.Properties.CommonBaseClassesText.BrowseAndSelectTheSoftwareFile);

					case LoadSoftwareState.AwaitingLoadFileConfirmation:
						return new Instruction(Balance.Properties.Text.ClickNextToLoadTheFile);
					case LoadSoftwareState.ReadyToFinish:
					case LoadSoftwareState.FileLoadedToDevice:
					case LoadSoftwareState.LoadedWithWarnings:
						{
							return new Instruction(Cellula.Properties.CellulaText.UpdateFinished + "\n" +  Cellula.Properties.CellulaText.PleaseCheckTheSoftwareVersionOnTheDevice, Balance.Properties.Text.ClickFinishToCloseTheActivity);
						}
					case LoadSoftwareState.AwaitingFinishLoadFile:
					{
						return new Instruction(Cellula.Properties.CellulaText.SeeTheUpdateStatusOnTheDeviceDisplay, Cellula.Properties.CellulaText.DoNotCloseThisTaskUntilTheUpdateHasFinished, InstructionCharacter.Message);
					}
					case LoadSoftwareState.Finished:
						return new Instruction(Balance.Properties.Text.ReportExportedInstruction);
					default:
						// A state not listed here throws when the view reads Instruction.
						throw new ArgumentOutOfRangeException();
				}
			}
		}

		/// <summary>
		/// Next while a file is chosen or loaded; Finish once loading is done or the activity has
		/// finished.
		/// </summary>
		public string ProceedLabel
		{
			get
			{
				switch (_activity.State)
				{
					case LoadSoftwareState.AwaitingFileName:
					case LoadSoftwareState.FileIsOpen:
					case LoadSoftwareState.AwaitingLoadFileConfirmation:
					case LoadSoftwareState.AwaitingFinishLoadFile:
					case LoadSoftwareState.AwaitingWrongFileTypeConfirmation:
					case LoadSoftwareState.None:
						return PRIRONOR.Calralio.Properties.Text.Next;
					case LoadSoftwareState.ReadyToFinish:
						return PRIRONOR.Calralio.Properties.Text.Finish;
					case LoadSoftwareState.FileLoadedToDevice:
					case LoadSoftwareState.LoadedWithWarnings:
					case LoadSoftwareState.Finished:
						return PRIRONOR.Calralio.Properties.Text.Finish;
					default:
						throw new ArgumentOutOfRangeException();
				}
			}
		}

		/// <summary>
		/// Any exception from raising the dialog is logged rather than passed on, and the empty
		/// callback means closing the dialog triggers nothing further.
		/// </summary>
		private void DoWrongFileTypeConfirmation()
		{
			try
			{
				var dialog = new OkDialog()
				{
					Title = PRIRONOR.Calralio.Balance.Properties.Text.LoadCellData,
					Content = PRIRONOR.Calralio.Balance.Properties.Text.TheSelectedFileDoesNotMatch
				};

				OkWrongFileTypeConfirmationRequest.Raise(dialog, r =>
				{
				});
			}
			catch (Exception e)
			{
				_logger.Error(e);
			}
		}

		public bool CanSelectFile
		{
			get { return _canSelectFile; }
			set { _canSelectFile = value; RaisePropertyChanged("CanSelectFile"); }
		}

		public DelegateCommand OpenServiceManualCommand { get; }

		private void OpenServiceManual()
		{
			_mediaManager.OpenDocument("MarcoPoloSvcManualDocumentNumber");
		}

		/// <summary>
		/// Availability is queried from the media manager on every read.
		/// </summary>
		public bool HasOpenServiceManual => _mediaManager.IsDocumentAvailable("MarcoPoloSvcManualDocumentNumber");
	}
}
