/*
 * Connects the data export activity to its view. Four Prism commands start fetching, finishing,
 * opening the result file and opening the service manual. Whether the first three can run depends
 * on the activity's State, and any PropertyChanged from the activity makes all three re-evaluate.
 * The usual sequence is GetData in the Ready state, then OpenResultFile and Proceed once the
 * activity reaches ReadyToFinish.
 */
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Properties;
using PRIRONOR.Calralio.Logging;
using PRIRONOR.Calralio.Style.Controls;
using Prism.Commands;


namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Data.MainDevice.DataExport
{
	public class DataExportActivityViewModel : ValidatableObservableObject, IViewModel
	{
		private readonly DataExportActivity _activity;
		private readonly IMediaManager _mediaManager;
		private readonly IEventNotifier _eventNotifier;

		/// <summary>
		/// One logger shared by all instances.
		/// </summary>
		private static readonly ILogger Logger = new Logger();


		#region --- Public Properties -----------------------------------------------------------------

		public string Name
		{
			get { return _activity.Name; }
		}


		public DelegateCommand ProceedCommand { get; }


		public DelegateCommand OpenResultFileCommand { get; }


		public DelegateCommand GetDataCommand { get; }


		public DelegateCommand OpenServiceManualCommand { get; }


		public string ProceedLabel
		{
			get { return AquariusText.Finish; }
		}


		protected string ChecklistServiceManualNumber
		{
			get { return "ServiceManual"; }
		}


		public Instruction Instruction
		{
			get { return new Instruction(AquariusText.DataExportInstruction); }
		}

		#endregion


		#region --- Constructors ----------------------------------------------------------------------

		public DataExportActivityViewModel(DataExportActivity activity, IMediaManager mediaManager, IEventNotifier eventNotifier)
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
			// This subscription keeps the command enablement in step with the activity's State and
			// result file path.
			_activity.PropertyChanged += Activity_PropertyChanged;

			ProceedCommand = new DelegateCommand(Proceed, CanProceed);
			OpenResultFileCommand = new DelegateCommand(OpenResultFile, CanOpenResultFile);
			GetDataCommand = new DelegateCommand(GetData, CanGetData);
			// The service manual command has no can-execute check and stays enabled.
			OpenServiceManualCommand = new DelegateCommand(OpenServiceManual);
		}

		#endregion


		#region --- Event Handler ---------------------------------------------------------------------

		private void Activity_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			ProceedCommand.RaiseCanExecuteChanged();
			GetDataCommand.RaiseCanExecuteChanged();
			OpenResultFileCommand.RaiseCanExecuteChanged();
		}

		#endregion


		#region --- Command Handler -------------------------------------------------------------------

		public virtual void Proceed()
		{
			try
			{
				// Finish completes the activity; an OperationCanceledException is ignored and any
				// other exception is only logged.
				_activity.Finish();
			}
			catch (OperationCanceledException)
			{
			}
			catch (Exception ex)
			{
				Logger.Error(ex);
			}
		}


		public async void GetData()
		{
			try
			{
				// GetData is async void, so exceptions must be handled here; a
				// ConnectionRequiredException also publishes ConnectionRequiredEvent after the
				// activity has returned to Ready.
				await _activity.GetData();
			}
			catch (ConnectionRequiredException ex)
			{
				_eventNotifier.Publish(new ConnectionRequiredEvent());
				Logger.Error(ex);
			}
			catch (Exception ex)
			{
				Logger.Error(ex);
			}
		}


		private void OpenResultFile()
		{
			try
			{
				// Process.Start with a file path opens the file in the program registered for its
				// type; any exception is discarded.
				Process.Start(_activity.ResultFileFullPath);
			}
			catch
			{
			}
		}


		#endregion


		#region --- Command Can Execute ---------------------------------------------------------------

		private bool CanProceed()
		{
			return _activity.State == DataExportActivityState.ReadyToFinish;
		}


		private bool CanOpenResultFile()
		{
			// Also requires a non-empty path, which GetData sets before it reaches ReadyToFinish.
			return _activity.State == DataExportActivityState.ReadyToFinish && _activity.ResultFileFullPath != string.Empty;
		}


		private bool CanGetData()
		{
			// Enabled only in Ready, which the activity sets after initialization and after a
			// ConnectionRequiredException.
			return _activity.State == DataExportActivityState.Ready;
		}

		#endregion


		#region --- Service Manual --- ---

		/// <summary>
		/// Opens the service manual document
		/// </summary>
		private void OpenServiceManual()
		{
			// Uses the fixed key from ChecklistServiceManualNumber, the same key HasServiceManual
			// checks.
			_mediaManager.OpenDocument(ChecklistServiceManualNumber);
		}


		/// <summary>
		/// Check if a service manual is available
		/// </summary>
		public bool HasServiceManual
		{
			// Asks the media manager on every read; the answer is not cached.
			get { return _mediaManager.IsDocumentAvailable(ChecklistServiceManualNumber); }
		}

		#endregion
	}
}
