/*
 * Runs a hoover measurement on a balance as a startable activity. Initialization loads saved
 * settings from a shared ini file, and activation attaches to the core's property changes, reads
 * the balance identity and hoover parameters, then either moves to AwaitingStart or deactivates.
 * RunAsync sets the beep volume, switches the balance to service mode, writes the settings back to
 * the ini file and runs the core. It then waits on a semaphore until Finish or Reset releases it,
 * or until cancellation. Core state changes are mirrored into State, and completion is raised only
 * once State is Finished.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Activity;
using PRIRONOR.Calralio.Balance.Properties;
using PRIRONOR.Calralio.Logging;
using Text = PRIRONOR.Calralio.Balance.Properties.Text;

namespace PRIRONOR.Calralio.Balance.Diagnostics.Hoover
{
	public class RdHooverActivity : StartableActivity
	{
		private static readonly ILogger Logger = new Logger();

		private readonly IModularBalance _balance;

		private readonly IBalanceModeManager _balanceModeManager;

		private readonly IHooverCore _hooverCore;

		private HooverActivityState _state = HooverActivityState.Initialize;

		private ErrorState _errorState;

		private readonly IHooverSettings _settings = new HooverSettings();

		/// <summary>
		/// Cancelled from the run token through Register, so cancelling the run also stops the core
		/// execution and the semaphore wait.
		/// </summary>
		private CancellationTokenSource _subTaskCancellationToken;

		/// <summary>
		/// Exists only during a run, between its creation and the finally block; Finish and Reset
		/// release it to end the wait.
		/// </summary>
		private SemaphoreSlim _semaphore;

		private readonly ICore _core;

		/// <summary>
		/// Static, so every instance shares it; OnInitializeAsync must assign it before
		/// AddOrUpdateAppSettings or GetAppSetting is called.
		/// </summary>
		private static IniFile _hooverIniFile;

		private readonly IBuiltInWeights _builtInWeights;

		public RdHooverActivity(
			IModularBalance balance, 
			IBalanceModeManager balanceModeManager, 
			IHooverCore hooverCore, 
			ICore core, 
			IBuiltInWeights builtInWeights)
		{
			if (balance == null)
				throw new ArgumentNullException(nameof (balance));
			if (balanceModeManager == null)
				throw new ArgumentNullException(nameof (balanceModeManager));
			if (hooverCore == null)
				throw new ArgumentNullException(nameof (hooverCore));
			if (core == null)
				throw new ArgumentNullException(nameof (core));
			_builtInWeights = builtInWeights;
			_balance = balance;
			_balanceModeManager = balanceModeManager;
			_hooverCore = hooverCore;
			_hooverCore.RAndDHooverMode = true;
			_core = core;
		}

		public HooverActivityState State
		{
			get => _state;
			private set
			{
				if (value == _state)
					return;
				Logger.Debug($"Changed State from {_state} to {value}");
				_state = value;
				RaisePropertyChanged(nameof (State));
			}
		}

		public override string Name => Text.HooverActivityTitle;

		/// <summary>
		/// Once the activity is Finished, modified settings no longer count as unsaved.
		/// </summary>
		public override bool HasUnsavedData =>
			State != HooverActivityState.Finished && Settings.HasModifications;

		public ErrorState ErrorState
		{
			get => _errorState;
			set
			{
				if (value == _errorState)
					return;
				_errorState = value;
				RaisePropertyChanged(nameof (ErrorState));
			}
		}

		public IHooverSettings Settings => _settings;

		public int ProgressPercent => _hooverCore.ProgressPercent;

		public TimeSpan TimeLeft => _hooverCore.TimeLeft;

		public ObservableCollection<HooverLog> HooverLogs => _hooverCore.HooverLogs;

		public static void AddOrUpdateAppSettings(string key, string value)
		{
			_hooverIniFile.Write(key, value);
		}

		public string GetAppSetting(string key)
		{
			return _hooverIniFile.Read(key);
		}

		protected override async Task RunAsync(CancellationToken cancellationToken)
		{
			try
			{
				// Any failure while reading or setting the volume is dropped so the run still goes
				// ahead.
				int beepVolume = await _balance.GetBeepVolume(cancellationToken);
				if (beepVolume != _settings.InfoSignalVolume)
					await _balance.SetBeepVolume(_settings.InfoSignalVolume, cancellationToken);
			}
			catch (Exception)
			{
			}
			try
			{
				await _balanceModeManager.EnsureModeAsync(
					BalanceMode.Service, 
					(state =>
					{
						// Waiting maps to WaitingForInstrument; every other manager state maps to
						// WaitingForInstrumentAndForceBalance.
						State = state == BalanceModeManagerState.Waiting
							? HooverActivityState.WaitingForInstrument
							: HooverActivityState.WaitingForInstrumentAndForceBalance;
					}), 
					cancellationToken);
			}
			catch (Exception ex)
			{
				// Cancellation is rethrown without touching ErrorState; any other failure marks
				// the instrument busy first.
				if (!(ex is OperationCanceledException))
					ErrorState = ErrorState.InstrumentBusy;
				throw;
			}
			// Starts at count 0, so WaitAsync blocks until Finish or Reset calls Release.
			_semaphore = new SemaphoreSlim(0);
			try
			{
				using (_subTaskCancellationToken = new CancellationTokenSource())
				using (cancellationToken.Register(_subTaskCancellationToken.Cancel))
				{
					// Uses the same keys that OnInitializeAsync reads, so the next initialization
					// restores these values.
					await Task.Run(() =>
					{
						AddOrUpdateAppSettings("Room", Settings.Room);
						AddOrUpdateAppSettings("Floor", Settings.Floor);
						AddOrUpdateAppSettings("Building", Settings.Building);
						AddOrUpdateAppSettings("City", Settings.City);
						AddOrUpdateAppSettings("Country", Settings.Country);
						AddOrUpdateAppSettings("Remark", Settings.Remark);
						AddOrUpdateAppSettings("Comment", Settings.Comment);
						AddOrUpdateAppSettings("Repetitions", Settings.Repetitions.ToString());
						AddOrUpdateAppSettings("DraftShieldOpenDuration", Settings.DraftShieldOpenDuration.ToString());
						AddOrUpdateAppSettings("DurationInMinutes", Settings.DurationInMinutes.ToString());
						AddOrUpdateAppSettings("StartDelayInMinutes", Settings.StartDelayInMinutes.ToString());
						AddOrUpdateAppSettings("WeightOffPanTime", Settings.WeightOffPanTime.ToString());
						AddOrUpdateAppSettings("WeightOnPanTime", Settings.WeightOnPanTime.ToString());
						AddOrUpdateAppSettings("HooverMode", Settings.HooverModeValue.ToString());
						AddOrUpdateAppSettings("InfoSignalVolume", Settings.InfoSignalVolume.ToString());
						AddOrUpdateAppSettings("DoorModeValue", Settings.DoorModeValue.ToString());
						AddOrUpdateAppSettings("HooverStartWeightValue", Settings.HooverStartWeightValue.ToString());
						AddOrUpdateAppSettings("WaitTime", Settings.WaitTime.ToString());
						AddOrUpdateAppSettings("Path", Settings.Path);
					}, cancellationToken);
					await _hooverCore.ExecuteAsync(Settings, _subTaskCancellationToken.Token);
					// The run does not return after ExecuteAsync; it waits here for a release or
					// for cancellation.
					await _semaphore.WaitAsync(_subTaskCancellationToken.Token);
				}
			}
			catch (InvalidOperationException)
			{
				// An InvalidOperationException from persisting, executing or waiting is reported
				// as a connection error; cancellation passes straight through.
				ErrorState = ErrorState.ConnectionError;
				throw;
			}
			finally
			{
				_semaphore?.Dispose();
				// Setting it to null tells a later Finish that no run is waiting, so Finish raises
				// completion itself.
				_semaphore = null;
			}
			// Reset releases the wait without setting Finished, so in that case the run ends
			// without raising completion.
			if (State != HooverActivityState.Finished)
				return;
			RaiseCompleted();
		}

		public void Finish()
		{
			// Callable only in ReadyToFinish; OnDeactivate sets that state before calling here.
			if (State != HooverActivityState.ReadyToFinish)
				throw new InvalidOperationException();
			State = HooverActivityState.Finished;
			SemaphoreSlim semaphore = _semaphore;
			semaphore?.Release();
			// Replaces the core's handler chain with null, removing the handler that
			// OnActivateAsync combined in.
			_hooverCore.PropertyChanged = null;
			// A waiting run raises completion itself once released.
			if (semaphore == null)
				RaiseCompleted();
		}

		public void Reset()
		{
			_semaphore?.Release();
		}

		private void _hooverCore_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			switch (e.PropertyName)
			{
				case "State":
					NewStateHandler(_hooverCore.State);
					break;
				case "ProgressPercent":
					RaisePropertyChanged(nameof (ProgressPercent));
					break;
				case "TimeLeft":
					RaisePropertyChanged(nameof (TimeLeft));
					// Each TimeLeft change also re-notifies State, so bindings refresh both values
					// together.
					RaisePropertyChanged("State");
					break;
				case "HooverLogs":
					RaisePropertyChanged(nameof (HooverLogs));
					break;
			}
		}

		private void NewStateHandler(HooverActivityState hooverActivityState)
		{
			State = hooverActivityState;
		}

		protected override async Task OnInitializeAsync(CancellationToken cancellationToken)
		{
			// A core that is not connected fails initialization before the ini file is opened.
			if (_core.CoreState != CoreState.Connected)
				throw new ConnectionRequiredException();
			_hooverIniFile = new IniFile(@"C:\LARS_III\Settings.ini");
			try
			{
				// Keys are parsed in order, and a failed parse stops the lambda there: later keys
				// keep their previous values and the exception is dropped.
				await Task.Run(() =>
				{
					_settings.Room = GetAppSetting("Room");
					_settings.City = GetAppSetting("City");
					_settings.Building = GetAppSetting("Building");
					_settings.Floor = GetAppSetting("Floor");
					_settings.Country = GetAppSetting("Country");
					_settings.Remark = GetAppSetting("Remark");
					_settings.Comment = GetAppSetting("Comment");
					_settings.Repetitions = int.Parse(GetAppSetting("Repetitions"));
					_settings.DraftShieldOpenDuration = int.Parse(GetAppSetting("DraftShieldOpenDuration"));
					_settings.DurationInMinutes = int.Parse(GetAppSetting("DurationInMinutes"));
					_settings.StartDelayInMinutes = int.Parse(GetAppSetting("StartDelayInMinutes"));
					_settings.WeightOffPanTime = int.Parse(GetAppSetting("WeightOffPanTime"));
					_settings.WeightOnPanTime = int.Parse(GetAppSetting("WeightOnPanTime"));
					_settings.InfoSignalVolume = int.Parse(GetAppSetting("InfoSignalVolume"));
					_settings.HooverModeValue = (HooverMode)Enum.Parse(typeof(HooverMode), GetAppSetting("HooverMode"));
					_settings.DoorModeValue = (DoorMode)Enum.Parse(typeof(DoorMode), GetAppSetting("DoorModeValue"));
					_settings.WaitTime = int.Parse(GetAppSetting("WaitTime"));
					_settings.Path = GetAppSetting("Path");
					_settings.HooverStartWeightValue =
						(HooverStartWeight)Enum.Parse(typeof(HooverStartWeight), GetAppSetting("HooverStartWeightValue"));
				}, cancellationToken);
			}
			catch (Exception)
			{
			}
			finally
			{
				// Runs even when loading failed, so Path falls back to the default data folder
				// whenever it is still empty.
				if (string.IsNullOrEmpty(_settings.Path))
					_settings.Path = @"C:\LARS_III\Hoover\Data";
			}
			await base.OnInitializeAsync(cancellationToken);
		}

		protected override async Task OnActivateAsync(CancellationToken cancellationToken)
		{
			IHooverCore hooverCore = _hooverCore;
			// Combines rather than replaces, so each activation adds another handler unless Finish
			// has cleared the chain in between.
			hooverCore.PropertyChanged =
				(Action<object, PropertyChangedEventArgs>)Delegate.Combine(hooverCore.PropertyChanged,
					(Action<object, PropertyChangedEventArgs>)_hooverCore_PropertyChanged);
			// Cleared first so a failed model query leaves it empty rather than stale.
			Settings.BalanceName = string.Empty;
			State = HooverActivityState.Initialize;
			try
			{
				Settings.BalanceName = await _balance.GetModelNameAsync(cancellationToken);
				Settings.SerialNumber = await _balance.GetSerialNumberAsync(cancellationToken);
				Settings.Tdnr = (await _balance.GetBridgeTdnrAsync(cancellationToken)).ToString();
				int weightsAmount = await _builtInWeights.GetNumberOfWeights(cancellationToken);
				// With any built-in weight count other than 2, three modes are removed from the
				// list, and a current selection of one of them falls back to StandardSequence.
				if(weightsAmount != 2)
				{
					try
					{
						_settings.HooverModeList.Remove(HooverMode.AbaTest);
						_settings.HooverModeList.Remove(HooverMode.AbaTestBlu);
						_settings.HooverModeList.Remove(HooverMode.InternalRepeatabilityHalfLoad);
						if (_settings.HooverModeValue == HooverMode.AbaTest || _settings.HooverModeValue == HooverMode.AbaTestBlu ||
						    _settings.HooverModeValue == HooverMode.InternalRepeatabilityHalfLoad)
						    _settings.HooverModeValue = HooverMode.StandardSequence;
					}
					catch (Exception)
					{
					}
				}
			}
			catch (Exception)
			{
			}
			// On a false result OnDeactivate moves the activity through ReadyToFinish to Finished
			// instead of AwaitingStart.
			if (!await GetHooverParamsFromBalanceAsync(cancellationToken))
				OnDeactivate();
			else
				State = HooverActivityState.AwaitingStart;
		}

		protected override void OnDeactivate()
		{
			State = HooverActivityState.ReadyToFinish;
			Finish();
		}

		/// <summary>
		/// Returns false when the reply has fewer than 6 entries; entry 0 is not read.
		/// </summary>
		private async Task<bool> GetHooverParamsFromBalanceAsync(CancellationToken cancellationToken)
		{
			IReadOnlyList<string> strList = await _hooverCore.GetHooverParamsFromBalanceAsync(cancellationToken);
			if (strList.Count < 6)
				return false;
			Settings.Frequency = int.Parse(strList[1]);
			Settings.RampLength = int.Parse(strList[2]);
			Settings.RampsToSum = int.Parse(strList[3]);
			Settings.ScaleFactor = int.Parse(strList[4]);
			// Entry 5 is inverted and parsed with the invariant culture, so "0.1" gives 10 samples
			// per second.
			Settings.SamplesPerSecond = 1.0 / double.Parse(strList[5], CultureInfo.InvariantCulture);
			if (strList.Count < 7)
			{
				// A reply with exactly 6 entries has no channel count, so 7 is used.
				Settings.Channels = 7;
			}
			else
			{
				Settings.Channels = int.Parse(strList[6]);
			}
			return true;
		}
	}
}
