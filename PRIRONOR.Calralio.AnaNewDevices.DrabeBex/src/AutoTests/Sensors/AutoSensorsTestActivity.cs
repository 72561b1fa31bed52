/*
 * Runs an automated sensor checklist on a connected instrument: rack detection, beaker detection
 * per tower, smart sensor detection per arm, and, on function-board instruments, vial detection
 * and a safety cover test. OnInitializeAsync asks the instrument which hardware is present and
 * sets the Has* flags, which OnReset then uses to build the checklist items. The public Start*
 * methods only clear an item's result and set a "Started" state, and Proceed turns that state into
 * the matching test run. DoTestAsync runs each test through ExecuteMethod, marks the checklist
 * item Pass or Fail from the returned error code, logs non-zero errors and moves the state machine
 * on. When no test is pending, Proceed resets the mechanics and finishes, and CreateRecord writes
 * the version, checklist, remarks and device errors to the record service.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.AnaNewDevices.DrabeBex.Properties;
using PRIRONOR.Calralio.AnaNewDevices.DrabeBex.BaseClasses.Executor;
using PRIRONOR.Calralio.AnaNewDevices.DrabeBex.Checklist;
using PRIRONOR.Calralio.AnaNewDevices.DrabeBex.Executor.SynchronousExecutor;
using PRIRONOR.Calralio.Activity.Checklist;
using PRIRONOR.Calralio.Balance.BaseClasses;
using PRIRONOR.Calralio.Balance.Properties;
using jalraRio;
using PRIRONOR.Calralio.Record;

namespace PRIRONOR.Calralio.AnaNewDevices.DrabeBex.AutoTests.Sensors
{
	public class AutoSensorsTestActivity : DrabeBexChecklistBaseActivity
	{
		/// <summary>
		/// Checked for CONNECTED in OnActivateAsync, and used to build a new DrabeBexCommunication
		/// for every ExecuteMethod call.
		/// </summary>
		private readonly ICore _core;
		/// <summary>
		/// Holds only the last entry built by AddToErrorList; ErrorList keeps all of them.
		/// </summary>
		private IDrabeBexTestError ErrorData;

		/// <summary>
		/// Built in OnReset from the Has* flags. SetResult and DeleteResult enumerate it, so they
		/// rely on OnReset having run first.
		/// </summary>
		private ChecklistItem[] _items;
		private readonly StabilizationTimer _stabilizationTimer;
		private readonly IDrabeBexCommunication _drabeBexCommunication;
		private Record.IRecordService _recordService;

		public override IEnumerable<IChecklistItemOption> ChecklistOptions => CreateOptions();
		public override string Name => DrabeBexText.SensorsTestsTitle;
		public override IEnumerable<IChecklistItem> Checklist => _items;

		/// <summary>
		/// Each call returns new option objects, so checklist items never share IsChecked state; NA
		/// starts checked, which is the state DeleteResult restores.
		/// </summary>
		private static IChecklistItemOption[] CreateOptions() => new IChecklistItemOption[]
		{
			new ChecklistItemOption {Name = Text.ChecklistResultPass, RelatedResult = ExecutorResult.Pass},
			new ChecklistItemOption {Name = Text.ChecklistResultFail, RelatedResult = ExecutorResult.Fail},
			new ChecklistItemOption {Name = Text.NA, RelatedResult = ExecutorResult.NA, IsChecked = true}
		};

		private string _deviceMessage;
		/// <summary>
		/// Set from an exception message or from the error message and detail of the last failed
		/// test.
		/// </summary>
		public string DeviceMessage
		{
			get { return _deviceMessage; }
			set { _deviceMessage = value; RaisePropertyChanged(nameof(DeviceMessage)); }
		}

		private bool _hasArmA;
		public bool HasArmA
		{
			get { return _hasArmA; }
			set { _hasArmA = value; RaisePropertyChanged(nameof(HasArmA)); }
		}

		private bool _hasArmB;
		public bool HasArmB
		{
			get { return _hasArmB; }
			set { _hasArmB = value; RaisePropertyChanged(nameof(HasArmB)); }
		}

		private bool _hasTowerA;
		public bool HasTowerA
		{
			get { return _hasTowerA; }
			set { _hasTowerA = value; RaisePropertyChanged(nameof(HasTowerA)); }
		}

		private bool _hasTowerB;
		public bool HasTowerB
		{
			get { return _hasTowerB; }
			set { _hasTowerB = value; RaisePropertyChanged(nameof(HasTowerB)); }
		}

		private bool _hasRackDrive;
		public bool HasRackDrive
		{
			get { return _hasRackDrive; }
			set { _hasRackDrive = value; RaisePropertyChanged(nameof(HasRackDrive)); }
		}

		private bool _hasKfFunctionBoard;
		public bool HasKfFunctionBoard
		{
			get { return _hasKfFunctionBoard; }
			set { _hasKfFunctionBoard = value; RaisePropertyChanged(nameof(HasKfFunctionBoard)); }
		}

		private bool _hasPxFunctionBoard;
		public bool HasPxFunctionBoard
		{
			get { return _hasPxFunctionBoard; }
			set { _hasPxFunctionBoard = value; RaisePropertyChanged(nameof(HasPxFunctionBoard)); }
		}

		/// <summary>
		/// Drives Proceed. Start* methods set the Started states, DoTestAsync sets a Running state
		/// and then Ready or the failure state, and instrument prompts set the two Px vial states.
		/// </summary>
		private AutoSensorsTestState _actAutoSensorsTestState = AutoSensorsTestState.ReadyState;
		public AutoSensorsTestState ActAutoSensorsTestState
		{
			get { return _actAutoSensorsTestState; }
			private set
			{
				_actAutoSensorsTestState = value; RaisePropertyChanged(nameof(ActAutoSensorsTestState));
			}
		}

		public ObservableCollection<IDrabeBexTestStepResult> ResultsList = new ObservableCollection<IDrabeBexTestStepResult>();
		/// <summary>
		/// Filled by AddToErrorList with every non-zero error, including those from
		/// ResetMechanicsAsync, and written to the record in CreateRecord.
		/// </summary>
		public ObservableCollection<IDrabeBexTestError> ErrorList = new ObservableCollection<IDrabeBexTestError>();

		/// <summary>
		/// Starts at CountBackTime and then follows _stabilizationTimer.Counter through
		/// StabilizationTimer_PropertyChanged.
		/// </summary>
		private int _actProgressValue;
		public int ActProgressValue
		{
			get { return _actProgressValue; }
			private set { _actProgressValue = value; RaisePropertyChanged(nameof(ActProgressValue)); }
		}

		/// <summary>
		/// Countdown length handed to the stabilization timer: 30 for the safety cover test and 20
		/// for the smart sensor tests. It keeps its last value, which the Start* methods and
		/// activation copy into the progress.
		/// </summary>
		private int countBackTime;

		public int CountBackTime
		{
			get { return countBackTime; }
			private set { countBackTime = value; RaisePropertyChanged(nameof(CountBackTime)); }
		}

		/// <summary>
		/// Read in OnInitializeAsync; CreateRecord takes softwareVersion from it.
		/// </summary>
		private DrabeBexInstrumentInfo _instrumentInfo;

		public AutoSensorsTestActivity(
			Record.IRecordService recordService,
			ICore core,
			IDrabeBexCommunication drabeBexCommunication)
			: base(ChecklistActivityState.RunningState, recordService)
		{
			_stabilizationTimer = new StabilizationTimer();
			_drabeBexCommunication = drabeBexCommunication;
			// The subscription makes the progress value follow the timer counter for the life of
			// the activity until OnCancelAsync removes it.
			_stabilizationTimer.PropertyChanged += StabilizationTimer_PropertyChanged;
			_core = core;
			_recordService = recordService;
		}

		/// <summary>
		/// Acts on the current state: a Started state runs its test, a Px vial state lets the
		/// instrument continue, and any other state ends the activity.
		/// </summary>
		public async Task Proceed()
		{
			if (ActAutoSensorsTestState == AutoSensorsTestState.SmartSensorDetectionTestAStartedState)
			{
				await SmartSensorsDetectionATestAsync();
			}
			else if (ActAutoSensorsTestState == AutoSensorsTestState.SmartSensorDetectionTestBStartedState)
			{
				await SmartSensorsDetectionBTestAsync();
			}
			else if (ActAutoSensorsTestState == AutoSensorsTestState.BeakerDetectionTestAStartedState)
			{
				await BeakerDetectionTestAAsync();
			}
			else if (ActAutoSensorsTestState == AutoSensorsTestState.BeakerDetectionTestBStartedState)
			{
				await BeakerDetectionTestBAsync();
			}
			else if (ActAutoSensorsTestState == AutoSensorsTestState.SafetyCoverDetectionTestStartedState)
			{
				await SafetyCoverDetectionTestAsync();
			}
			else if (ActAutoSensorsTestState == AutoSensorsTestState.PxBeakerDetectionChangeVialState
					|| ActAutoSensorsTestState == AutoSensorsTestState.PxBeakerDetectionRemoveVialState)
			{
				// Signals the continue event so the instrument-side sequence goes on after the
				// user changed or removed the vial. The state then moves to
				// RackDetectionTestRunningState, so the next Proceed call no longer takes this
				// branch.
				_drabeBexCommunication.GetDrabeBexConnection().GetJalraRio().evtContinueTest.Set();
				ActAutoSensorsTestState = AutoSensorsTestState.RackDetectionTestRunningState;
			}
			else
			{
				// Reached from Ready, Running, failure and MountRack states alike: mechanics are
				// reset before the activity is marked ReadyToFinish and finished.
				await ResetMechanicsAsync();
				State = ChecklistActivityState.ReadyToFinish;
				await Finish();
			}
		}

		/// <summary>
		/// Items are added in a fixed order: rack, tower A, tower B, arm A, arm B, KF board, then
		/// PX board. The KF and PX vial items reuse the identifier "BeakerDetectionTestA", and
		/// SetResult and DeleteResult match by identifier. For example, with a PX board, no rack
		/// drive and tower B present, the list is BeakerDetectionTestB, BeakerDetectionTestA (vial)
		/// and SafetyCoverDetectionTest.
		/// </summary>
		protected override void OnReset()
		{
			var items = new List<ChecklistItem>();
			if (HasRackDrive)
			{
				items.Add(new ChecklistItem(
						index: "",
						identifier: "RackDetectionTest",
						textKey: "DrabeBex:RackDetectionTestResult",
						options: CreateOptions()));
			}

			if (HasTowerA)
			{
				items.Add(new ChecklistItem(
						index: "",
						identifier: "BeakerDetectionTestA",
						textKey: "DrabeBex:BeakerDetectionTestTowerAResultReturned",
						options: CreateOptions()));
			}

			if (HasTowerB)
			{
				items.Add(new ChecklistItem(
						index: "",
						identifier: "BeakerDetectionTestB",
						textKey: "DrabeBex:BeakerDetectionTestTowerBResultReturned",
						options: CreateOptions()));
			}

			if (HasArmA)
			{
				items.Add(new ChecklistItem(
						index: "",
						identifier: "SmartSensorDetectionA",
						textKey: "DrabeBex:SmartSensArmATestResultReturnedFromInstrument",
						options: CreateOptions()));
			}

			if (HasArmB)
			{
				items.Add(new ChecklistItem(
						index: "",
						identifier: "SmartSensorDetectionB",
						textKey: "DrabeBex:SmartSensArmBTestResultReturnedFromInstrument",
						options: CreateOptions()));
			}

			if (HasKfFunctionBoard)
			{
				items.Add(new ChecklistItem(
						index: "",
						identifier: "BeakerDetectionTestA",
						textKey: "DrabeBex:VialDetectionTestReturned",
						options: CreateOptions()));
			}

			if (HasPxFunctionBoard)
			{
				items.Add(new ChecklistItem(
						index: "",
						identifier: "BeakerDetectionTestA",
						textKey: "DrabeBex:VialDetectionTestReturned",
						options: CreateOptions()));

				items.Add(new ChecklistItem(
						index: "",
						identifier: "SafetyCoverDetectionTest",
						textKey: "DrabeBex:SafetyCoverTestResultFromTheInstrument",
						options: CreateOptions()));
			}

			// Assigned before base.OnReset is called, so Checklist already returns the new items
			// during that call.
			_items = items.ToArray();


			base.OnReset();
		}


		/// <summary>
		/// Subscribed only when a PX board is present without a rack drive. Instructions other than
		/// the two checked here leave the state unchanged.
		/// </summary>
		private void OnevtUserInputRequired(object sender, EDrabeBexUserInstruction e)
		{
			if (e == EDrabeBexUserInstruction.insertVialWithoutCap)
			{
				ActAutoSensorsTestState = AutoSensorsTestState.PxBeakerDetectionChangeVialState;
			}

			if (e == EDrabeBexUserInstruction.removeVial)
			{
				ActAutoSensorsTestState = AutoSensorsTestState.PxBeakerDetectionRemoveVialState;
			}
		}

		private void StabilizationTimer_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			ActProgressValue = _stabilizationTimer.Counter;
		}

		/// <summary>
		/// Both handlers are removed first, so timer ticks and instrument prompts no longer change
		/// progress or state while the mechanics reset.
		/// </summary>
		protected override async Task OnCancelAsync()
		{
			_stabilizationTimer.PropertyChanged -= StabilizationTimer_PropertyChanged;
			_drabeBexCommunication.GetDrabeBexConnection().GetJalraRio().evtUserInputRequired -= OnevtUserInputRequired;
			_stabilizationTimer?.Cleanup();
			await ResetMechanicsAsync();
			await base.OnCancelAsync();
		}

		protected override async Task OnActivatedAsync(CancellationToken cancellationToken)
		{
			// Shows the last countdown length until a test starts its timer.
			ActProgressValue = CountBackTime;
			await base.OnActivatedAsync(cancellationToken);
		}

		/// <summary>
		/// The first three queries use the passed token and the rest use the activity's
		/// CancellationTokenSource. Arms are queried only when neither function board is present;
		/// otherwise HasArmA and HasArmB keep their current values. Tower A is forced to false
		/// whenever either board exists. For example, with a KF board and tower A available,
		/// HasTowerA is false and the vial item takes the place of the tower A beaker item.
		/// </summary>
		protected override async Task OnInitializeAsync(CancellationToken cancellationToken)
		{
			HasKfFunctionBoard = await _drabeBexCommunication.HasKfFunctionBoardAsync(cancellationToken);
			HasPxFunctionBoard = await _drabeBexCommunication.HasPxFunctionBoardAsync(cancellationToken);
			_instrumentInfo = await _drabeBexCommunication.GetInstrumentInfoAsync(cancellationToken);

			if (!HasKfFunctionBoard && !HasPxFunctionBoard)
			{
				HasArmA = await _drabeBexCommunication.IsArmAvailable(CancellationTokenSource.Token, EDrabeBexTower.eDrabeBexTower_TowerA);
				HasArmB = await _drabeBexCommunication.IsArmAvailable(CancellationTokenSource.Token, EDrabeBexTower.eDrabeBexTower_TowerB);
			}

			HasTowerA = await _drabeBexCommunication.IsTowerAvailable(CancellationTokenSource.Token, EDrabeBexTower.eDrabeBexTower_TowerA) && !HasPxFunctionBoard && !HasKfFunctionBoard;
			HasTowerB = await _drabeBexCommunication.IsTowerAvailable(CancellationTokenSource.Token, EDrabeBexTower.eDrabeBexTower_TowerB);
			HasRackDrive = await _drabeBexCommunication.IsRackDriveAvailable(CancellationTokenSource.Token);

			// Instrument prompts to swap or remove the vial are only handled in this
			// configuration.
			if (HasPxFunctionBoard && !HasRackDrive)
				_drabeBexCommunication.GetDrabeBexConnection().GetJalraRio().evtUserInputRequired += OnevtUserInputRequired;

			await base.OnInitializeAsync(cancellationToken);
		}

		protected override async Task OnActivateAsync(CancellationToken cancellationToken)
		{
			// Fails before any mechanics move when the core is not connected.
			if (_core.CoreState != CoreState.CONNECTED)
			{
				throw new ConnectionRequiredException();
			}

			await ResetMechanicsAsync();
			await base.OnActivateAsync(cancellationToken);
		}

		/// <summary>
		/// Parameters: the Running state to show, the checklist identifier, the title used for
		/// error rows, the instrument method to run, and the state to enter on failure.
		/// </summary>
		private async Task DoTestAsync(
			AutoSensorsTestState state,
			string test,
			string errorText,
			DrabeBexMethods method,
			AutoSensorsTestState errorState)
		{
			ActAutoSensorsTestState = state;

			var drabeBexError = new DrabeBexError();

			// Rack and beaker tests first check for a mounted rack. With no rack, the state
			// becomes MountRackState and the method returns without setting a result, so the item
			// stays as DeleteResult left it. Only this rack query is guarded here; exceptions from
			// the test call below reach the caller.
			if (method == DrabeBexMethods.RunRackDetectionTest || method == DrabeBexMethods.RunBeakerDetectionTestA || method == DrabeBexMethods.RunBeakerDetectionTestB)
			{
				try
				{
					var rackType = await ExecuteMethod(DrabeBexMethods.GetRackType);
					if ((EModernTimes_RackType)rackType == EModernTimes_RackType.eModernTimes_RackType_racknone)
					{
						ActAutoSensorsTestState = AutoSensorsTestState.MountRackState;
						return;
					}
				}
				catch (System.Exception ex)
				{
					SetResult(ExecutorResult.Fail, test);
					DeviceMessage = ex.Message;
					ActAutoSensorsTestState = errorState;
					return;
				}
			}
			
			switch (method)
			{
				case DrabeBexMethods.RunBeakerDetectionTestA:
				case DrabeBexMethods.RunBeakerDetectionTestB:
					// With a PX function board the beaker request is swapped for the PX vial
					// detection test. Its result wraps the error in a field rather than being an
					// DrabeBexError itself, so the casts differ between the two branches.
					if (HasPxFunctionBoard)
					{
						method = DrabeBexMethods.RunPxVialDetectionTest;
						var result = await ExecuteMethod(method);
						drabeBexError = ((DrabeBexPXVialDetectionResults)result).error;
					}
					else
					{
						var result = await ExecuteMethod(method);

						drabeBexError = (DrabeBexError)result;
					}
					break;
				case DrabeBexMethods.RunRackDetectionTest:
					// Beeps after the rack test finishes and takes the error from the rack result.
					var result1 = await ExecuteMethod(method);

					var rackResult = (DrabeBexRackResults)result1;
					
					await ExecuteMethod(DrabeBexMethods.Beep);

					drabeBexError = rackResult.error;
					break;
				case DrabeBexMethods.StartPxSafetyCoverTest:
					// The timer is initialized before the awaited call, so the progress counts
					// down while the test runs.
					CountBackTime = 30;
					ActProgressValue = CountBackTime;
					_stabilizationTimer.Initialize(CountBackTime, 1000);
					var result2 = await ExecuteMethod(method);

					var pxSafetyCoverResults = (DrabeBexPXSafetyCoverResults)result2;
					drabeBexError = pxSafetyCoverResults.error;
					break;
				case DrabeBexMethods.RunSmartSensorDetectionTestA:
				case DrabeBexMethods.RunSmartSensorDetectionTestB:
					// Smart sensor tests use a 20-step countdown and beep once the result is back.
					CountBackTime = 20;
					ActProgressValue = CountBackTime;
					_stabilizationTimer.Initialize(CountBackTime, 1000);
					var result3 = await ExecuteMethod(method);

					drabeBexError = (DrabeBexError)result3;

					await ExecuteMethod(DrabeBexMethods.Beep);
					break;
			}
			// Stopped after every branch, including those that never initialized it.
			_stabilizationTimer.Stop();


			// The item passes only on error code 0. For example, code 519 with a function board
			// gives Fail and an error row labelled with the vial detection text.
			AddToErrorList(errorText, drabeBexError);
			SetResult(drabeBexError.errorCode == 0 ? ExecutorResult.Pass : ExecutorResult.Fail, test);
			if (drabeBexError.errorCode == 0)
			{
				ActAutoSensorsTestState = AutoSensorsTestState.ReadyState;
				return;
			}

			// Message and detail are joined with a single space for display.
			DeviceMessage = $"{drabeBexError.errorMessage} {drabeBexError.errorDetail}";
			ActAutoSensorsTestState = errorState;
		}		

		/// <summary>
		/// Public and runs at once, unlike the beaker and smart sensor tests, which go through a
		/// Start* method and then Proceed.
		/// </summary>
		public async Task RackDetectionTestAsync()
		{
			DeleteResult("RackDetectionTest");
			await DoTestAsync(
										AutoSensorsTestState.RackDetectionTestRunningState,
										"RackDetectionTest",
										DrabeBexText.RackDetectionTitle,
										DrabeBexMethods.RunRackDetectionTest,
										AutoSensorsTestState.RackDetectionFailedState);
		}

		private async Task BeakerDetectionTestAAsync()
		{
			DeleteResult("BeakerDetectionTestA");

			await DoTestAsync(
								AutoSensorsTestState.BeakerDetectionTestARunningState,
								"BeakerDetectionTestA",
								DrabeBexText.BeakerDetectionTestTowerA,
								DrabeBexMethods.RunBeakerDetectionTestA,
								AutoSensorsTestState.BeakerDetectionFailedState
								);
		}

		private async Task BeakerDetectionTestBAsync()
		{
			// Does not clear its own result; StartBeakerDetectionBTestAsync does that before
			// Proceed reaches here.
			await DoTestAsync(
								AutoSensorsTestState.BeakerDetectionTestBRunningState,
								"BeakerDetectionTestB",
								DrabeBexText.BeakerDetectionTestTowerB,
								DrabeBexMethods.RunBeakerDetectionTestB,
								AutoSensorsTestState.BeakerDetectionFailedState
								);
		}

		private async Task SafetyCoverDetectionTestAsync()
		{
			await DoTestAsync(
								AutoSensorsTestState.SafetyCoverDetectionTestRunningState,
								"SafetyCoverDetectionTest",
								DrabeBexText.SafetyCoverTest,
								DrabeBexMethods.StartPxSafetyCoverTest,
								AutoSensorsTestState.SafetyCoverDetectionTestFailedState
			);
		}

		/// <summary>
		/// Makes no instrument call. It clears the result and sets the Started state for Proceed,
		/// and the awaited task is already complete.
		/// </summary>
		public async Task StartSmartSensorsDetectionATestAsync()
		{			
			DeleteResult("SmartSensorDetectionA");

			ActAutoSensorsTestState = AutoSensorsTestState.SmartSensorDetectionTestAStartedState;
			ActProgressValue = CountBackTime;

			await Task.FromResult(0);
		}

		public async Task StartSmartSensorsDetectionBTestAsync()
		{
			DeleteResult("SmartSensorDetectionB");

			ActAutoSensorsTestState = AutoSensorsTestState.SmartSensorDetectionTestBStartedState;
			ActProgressValue = CountBackTime;

			await Task.FromResult(0);
		}

		public async Task StartBeakerDetectionATestAsync()
		{
			DeleteResult("BeakerDetectionTestA");

			ActAutoSensorsTestState = AutoSensorsTestState.BeakerDetectionTestAStartedState;

			await Task.FromResult(0);
		}


		public async Task StartBeakerDetectionBTestAsync()
		{
			DeleteResult("BeakerDetectionTestB");

			ActAutoSensorsTestState = AutoSensorsTestState.BeakerDetectionTestBStartedState;

			await Task.FromResult(0);
		}

		private async Task SmartSensorsDetectionATestAsync()
		{
			await DoTestAsync(
									AutoSensorsTestState.SmartSensorDetectionTestARunningState,
									"SmartSensorDetectionA",
									DrabeBexText.SmartSensDetectionTestArmA,
									DrabeBexMethods.RunSmartSensorDetectionTestA,
									AutoSensorsTestState.SmartSensorDetectionFailedState
			);
		}

		private async Task SmartSensorsDetectionBTestAsync()
		{
			await DoTestAsync(
									AutoSensorsTestState.SmartSensorDetectionTestBRunningState,
									"SmartSensorDetectionB",
									DrabeBexText.SmartSensDetectionTestArmB,
									DrabeBexMethods.RunSmartSensorDetectionTestB,
									AutoSensorsTestState.SmartSensorDetectionFailedState
			);
		}

		public async Task StartSafetyCoverDetectionTest()
		{
			DeleteResult("SafetyCoverDetectionTest");

			ActAutoSensorsTestState = AutoSensorsTestState.SafetyCoverDetectionTestStartedState;

			await Task.FromResult(0);

		}

		/// <summary>
		/// Records a non-zero reset error and returns to Ready. Any exception is swallowed, which
		/// leaves the state at ResetMechanicsState.
		/// </summary>
		public async Task ResetMechanicsAsync()
		{
			try
			{
				ActAutoSensorsTestState = AutoSensorsTestState.ResetMechanicsState;
				var title = DrabeBexText.ResetMechanics;

				var result = await ExecuteMethod(DrabeBexMethods.ResetMechanics);

				var error = (DrabeBexError)result;

				AddToErrorList(title, error);
				ActAutoSensorsTestState = AutoSensorsTestState.ReadyState;
			}
			catch (System.Exception)
			{
			}
		}

		/// <summary>
		/// Each call builds a fresh communication object and SynchronousExecutor, runs it on the
		/// thread pool under the activity's CancellationTokenSource, and returns a boxed result
		/// that the caller casts to the type matching the method.
		/// </summary>
		private async Task<object> ExecuteMethod(DrabeBexMethods drabeBexMethod)
		{
			var result = await Task.Run(async () =>
			{
				return await new SynchronousExecutor(
						new DrabeBexCommunication(_core),
						drabeBexMethod,
						CancellationTokenSource)
						.Execute();
			}, CancellationTokenSource.Token);

			return result;
		}

		/// <summary>
		/// Checks only the option whose RelatedResult equals the result and unchecks the rest, on
		/// every item with that identifier. An unknown identifier changes nothing.
		/// </summary>
		private void SetResult(ExecutorResult result, string testIdentifier)
		{
			foreach (var test in Checklist)
				if (test.Identifier == testIdentifier)
				{
					foreach (var option in test.Options)
						option.IsChecked = option.RelatedResult == result;
				}
		}

		/// <summary>
		/// Returns matching items to NA by comparing each option's name to Text.NA.
		/// </summary>
		private void DeleteResult(string testIdentifier)
		{
			foreach (var test in Checklist)
				if (test.Identifier == testIdentifier)
				{
					foreach (var option in test.Options)
						option.IsChecked = option.Name == Text.NA;
				}
		}

		/// <summary>
		/// Code 0 adds nothing. With a function board, code 519 is labelled with the vial detection
		/// text instead of the test title, and empty message, source or detail strings are shown as
		/// "-".
		/// </summary>
		private void AddToErrorList(string test, DrabeBexError error)
		{
			if (error.errorCode == 0) return;

			ErrorData = new DrabeBexTestError();

			if ((HasKfFunctionBoard || HasPxFunctionBoard) && error.errorCode == 519u)
			{
				ErrorData.ItemText1 = DrabeBexText.VailDetectionTest;
			}
			else ErrorData.ItemText1 = test;

			ErrorData.ItemText2 = error.errorCode.ToString();
			ErrorData.ItemText3 = error.errorMessage.Length > 0 ? error.errorMessage : "-";
			ErrorData.ItemText4 = error.errorSource.Length > 0 ? error.errorSource : "-";
			ErrorData.ItemText5 = error.errorDetail.Length > 0 ? error.errorDetail : "-";

			ErrorList.Add(ErrorData);
		}

		/// <summary>
		/// Writes the software version, the results title, the checklist table and the remarks,
		/// then a device error section when ErrorList has entries, before appending and finishing
		/// the record and adding the customer report entry.
		/// </summary>
		protected override void CreateRecord()
		{
			_recordService.StartRecord(GetType().FullName);

			var result = new FormattedResult();
			result.AppendTableRow(new TableRow { Values = new[] { DrabeBexText.SwVersion, _instrumentInfo.softwareVersion } });

			result.AppendTitle(new Title { Key = "Base:Results" });

			AppendChecklistTable(result);

			AppendRemarks(result);

			if (ErrorList.Count > 0)
			{
				result.AppendTitle(new Title { Key = "DrabeBex:DeviceErrorStatus" });
				// An exception while building error rows is caught, so the record is still
				// appended and finished.
				try
				{
					foreach (var error in ErrorList)
					{
						result.AppendTableRow(new TableRow
						{
							Values = new[]
													{
					error.ItemText1,
					DrabeBexText.Code + ": " + error.ItemText2,
					DrabeBexText.Message + ": " + error.ItemText3,
					DrabeBexText.Source + ": " + error.ItemText4,
					DrabeBexText.Detail + ": " + error.ItemText5
												}
						});
					}
				}
				catch (Exception)
				{
				}
			}

			_recordService.AppendPart(result);
			_recordService.FinishRecord();

			CreateCustomerReportEntry();
		}
	}
}
