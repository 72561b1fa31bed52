/*
 * Presents a service date activity to a view, passing its name, edit flag, frequency list and
 * state straight through and routing the last date, next date and frequency through the registered
 * properties of the validating base class. Changes of the activity's State arrive through its
 * PropertyChanged event and refresh the instruction, the state and the Proceed command; changes of
 * validation errors refresh Proceed as well. Proceed awaits the activity's Finish and reports a
 * lost connection through the event notifier. Derived classes supply the instruction text and may
 * supply a service manual number.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Properties;
using PRIRONOR.Calralio.Balance.Properties;
using PRIRONOR.Calralio.Connector;
using PRIRONOR.Calralio.Logging;
using PRIRONOR.Calralio.Style.Controls;
using Prism.Commands;

namespace PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Data.ServiceDate
{
	/// <summary>
	/// Wraps the activity for the view; dates and frequency go through registered properties so
	/// ServiceDateException shows up as a validation error.
	/// </summary>
	public abstract class ServiceDateBaseActivityViewModel : ValidatableObservableObject, IViewModel
	{
		/// <summary>
		/// One logger shared by every instance; Proceed writes unexpected Finish failures to it.
		/// </summary>
		private static readonly ILogger Logger = new Logger();

		/// <summary>
		/// Source of every mirrored value and the object passed to RegisterProperty for the three
		/// editable values; protected so derived view models can read more of the activity.
		/// </summary>
		protected readonly ServiceDateBaseActivity _activity;
		/// <summary>
		/// Set only by the three-argument constructor, so it stays null when the view model is
		/// built with the two-argument one.
		/// </summary>
		private readonly IMediaManager _mediaManager;
		private readonly IEventNotifier _eventNotifier;

		protected abstract string ServiceDateInstruction { get; }

		/// <summary>
		/// Empty unless a derived class overrides it; both HasServiceManual and OpenServiceManual
		/// pass this value to the media manager.
		/// </summary>
		protected virtual string ChecklistServiceManualNumber { get; } = string.Empty;

		public string Name => _activity.Name;

		public bool CanEditLastServiceDate => _activity.CanEditLastServiceDate;

		public ObservableCollection<ServiceDateFrequency> FrequencyList => _activity.FrequencyList;

		public ServiceDateActivityState ServiceDateActivityState => _activity.State;

		/// <summary>
		/// Built anew from the activity state on every read: for example LoadDateState gives the
		/// downloading text with a please-wait line, and ErrorState a busy warning; a state outside
		/// the four cases throws ArgumentOutOfRangeException.
		/// </summary>
		public virtual Instruction Instruction
		{
			get
			{
				switch (_activity.State)
				{
					case ServiceDateActivityState.IdleState:
						return new Instruction(string.Empty);

					case ServiceDateActivityState.ReadyState:
						return new Instruction(ServiceDateInstruction, Text.ServiceDateSubinstruction);

					case ServiceDateActivityState.LoadDateState:
						return new Instruction(Text.DownloadingDataInstruction, Text.PleaseWait);

					case ServiceDateActivityState.ErrorState:
						return new Instruction(Text.InstrumentBusyError, Text.InstrumentBusyInstruction, InstructionCharacter.Warning);

					default:
						throw new ArgumentOutOfRangeException();
				}
			}
		}

		/// <summary>
		/// Takes no media manager; it sets up the same handlers, registered properties and Proceed
		/// command as the other constructor.
		/// </summary>
		public ServiceDateBaseActivityViewModel(ServiceDateBaseActivity activity, IEventNotifier eventNotifier)
		{
			if (activity == null)
			{
				throw new ArgumentNullException(nameof(activity));
			}

			if (eventNotifier == null)
			{
				throw new ArgumentNullException(nameof(eventNotifier));
			}

			_activity = activity;
			_eventNotifier = eventNotifier;

			// Validation errors feed CanProceed, so every change in the set of errors re-checks
			// the Proceed command.
			ErrorsChanged += ServiceDateActivityViewModel_ErrorsChanged;

			_activity.PropertyChanged += _activity_PropertyChanged;

			RegisterProperty<DateTime>(_activity, nameof(LastServiceDate));
			RegisterProperty<DateTime>(_activity, nameof(NextServiceDate));
			RegisterProperty<ServiceDateFrequency>(_activity, nameof(SelectedFrequency));

			// CanProceed reads the activity state and HasErrors; the two handlers in this class
			// raise CanExecuteChanged when either of them changes.
			ProceedCommand = new DelegateCommand(Proceed, CanProceed);
			if (_activity.CanEditLastServiceDate)
			{
				// Revalidates the next date whenever an editable last date changes.
				RegisterPropertyDependency(nameof(LastServiceDate), nameof(NextServiceDate), typeof(ServiceDateException));
			}
		}

		/// <summary>
		/// The only constructor that makes the service manual command; without a media manager
		/// HasServiceManual is false.
		/// </summary>
		public ServiceDateBaseActivityViewModel(ServiceDateBaseActivity activity, IMediaManager mediaManager, IEventNotifier eventNotifier)
		{
			if (activity == null)
			{
				throw new ArgumentNullException(nameof(activity));
			}

			if (mediaManager == null)
			{
				throw new ArgumentNullException(nameof(mediaManager));
			}

			if (eventNotifier == null)
			{
				throw new ArgumentNullException(nameof(eventNotifier));
			}

			_activity = activity;
			_mediaManager = mediaManager;
			_eventNotifier = eventNotifier;

			ErrorsChanged += ServiceDateActivityViewModel_ErrorsChanged;
			_activity.PropertyChanged += _activity_PropertyChanged;

			RegisterProperty<DateTime>(_activity, nameof(LastServiceDate));
			RegisterProperty<DateTime>(_activity, nameof(NextServiceDate));
			RegisterProperty<ServiceDateFrequency>(_activity, nameof(SelectedFrequency));

			ProceedCommand = new DelegateCommand(Proceed, CanProceed);
			OpenServiceManualCommand = new DelegateCommand(OpenServiceManual);
			if (_activity.CanEditLastServiceDate)
			{
				// A last date that cannot be edited gets no dependency, so NextServiceDate is then
				// not revalidated through LastServiceDate.
				RegisterPropertyDependency(nameof(LastServiceDate), nameof(NextServiceDate), typeof(ServiceDateException));
			}
		}

		/// <summary>
		/// Virtual; an override that does not call this base method loses the command, instruction
		/// and state refreshes on State changes.
		/// </summary>
		protected virtual void _activity_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// Compared by name, so renaming State on the activity silently breaks these refreshes.
			if (e.PropertyName == "State")
			{
				ProceedCommand.RaiseCanExecuteChanged();
				RaisePropertyChanged(nameof(Instruction));
				RaisePropertyChanged(nameof(ServiceDateActivityState));
			}
		}

		private void ServiceDateActivityViewModel_ErrorsChanged(object sender, DataErrorsChangedEventArgs e)
		{
			ProceedCommand.RaiseCanExecuteChanged();
		}

		public DateTime LastServiceDate
		{
			get { return GetProperty<DateTime>(nameof(LastServiceDate)); }
			set { SetProperty(nameof(LastServiceDate), value); }
		}

		public DateTime NextServiceDate
		{
			get { return GetProperty<DateTime>(nameof(NextServiceDate)); }
			set { SetProperty(nameof(NextServiceDate), value); }
		}

		public ServiceDateFrequency SelectedFrequency
		{
			get { return GetProperty<ServiceDateFrequency>(nameof(SelectedFrequency)); }
			set { SetProperty(nameof(SelectedFrequency), value); }
		}

		public DelegateCommand ProceedCommand { get; }
		public DelegateCommand OpenServiceManualCommand { get; }

		/// <summary>
		/// Being async void, any exception not caught here would escape to the synchronization
		/// context; a ConnectorException asks for a connection through the event notifier, and any
		/// other failure refreshes Instruction from the activity's current state and is logged.
		/// </summary>
		private async void Proceed()
		{
			try
			{
				await _activity.Finish();
			}
			catch (ConnectorException)
			{
				_eventNotifier.Publish(new ConnectionRequiredEvent());
			}
			catch (Exception e)
			{
				RaisePropertyChanged(nameof(Instruction));

				Logger.Error(e);
			}
		}

		private bool CanProceed()
		{
			// Proceed stays enabled in ErrorState so the step can be left; otherwise it needs
			// Ready and no validation errors.
			return _activity.State == ServiceDateActivityState.ErrorState || (!HasErrors && (_activity.State == ServiceDateActivityState.ReadyState));
		}

		private void OpenServiceManual()
		{
			// Reached only through OpenServiceManualCommand, which only the three-argument
			// constructor creates, so _mediaManager is set whenever this runs.
			_mediaManager.OpenDocument(ChecklistServiceManualNumber);
		}

		public bool HasServiceManual
		{
			get
			{
				// With no media manager the null-conditional call is skipped and ?? turns the
				// resulting null into false.
				return _mediaManager?.IsDocumentAvailable(ChecklistServiceManualNumber) ?? false; 
			}
		}
	}
}
