/*
 * Runs the automatic mechanics self-tests of the instrument as a checklist activity. It covers the
 * rack, towers A and B and arms A and B, marks each item Pass or Fail and gathers device errors
 * into a record. OnInitializeAsync asks the instrument which units are fitted. OnReset then builds
 * one checklist item per fitted unit, so the items match the hardware only when reset runs after
 * initialization. Each AutoOp call goes through DoTestAsync, which runs a device method on a
 * worker thread via ExecuteMethod and moves ActAutoMechanicsTestState. CreateRecord later reads
 * the checklist, ErrorList and the instrument info fetched during initialization.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Activity.Checklist;
using PRIRONOR.Calralio.AnaNewDevices.DrabeBex.BaseClasses.Executor;
using PRIRONOR.Calralio.AnaNewDevices.DrabeBex.Checklist;
using PRIRONOR.Calralio.AnaNewDevices.DrabeBex.Executor.SynchronousExecutor;
using PRIRONOR.Calralio.AnaNewDevices.DrabeBex.Properties;
using PRIRONOR.Calralio.Balance.Properties;
using PRIRONOR.Calralio.Record;
using jalraRio;

namespace PRIRONOR.Calralio.AnaNewDevices.DrabeBex.AutoTests.Mechanics
{
	public class AutoMechanicsTestActivity : DrabeBexChecklistBaseActivity
	{
		readonly ICore _core;
		private IDrabeBexTestError ErrorData;
		private ChecklistItem[] _items;
		readonly IDrabeBexCommunication _drabeBexCommunication;
		IRecordService _recordService;
		private DrabeBexInstrumentInfo _instrumentInfo;
		private bool _hasArmA;
		private bool _hasArmB;
		private bool _hasTowerA;
		private bool _hasTowerB;
		private bool HasKfFunctionBoard;
		private bool HasPxFunctionBoard;
		private bool _hasRack;
		private string _deviceMessage;
		/// <summary>
		/// Backing field for ActAutoMechanicsTestState. It starts in ReadyState and is moved by
		/// DoTestAsync, ResetMechanicsAsync and Proceed.
		/// </summary>
		private AutoMechanicsTestState _actAutoMechanicsTestState = AutoMechanicsTestState.ReadyState;    //current mechanics test state

		//Fixed result lists
		public ObservableCollection<IDrabeBexTestStepResult> ResultsList = new ObservableCollection<IDrabeBexTestStepResult>();
		/// <summary>
		/// Gets one entry per non-zero device error from AddToErrorList. Nothing in this class
		/// clears it, so entries from every test and reset run build up and all of them reach the
		/// record.
		/// </summary>
		public readonly ObservableCollection<IDrabeBexTestError> ErrorList = new ObservableCollection<IDrabeBexTestError>();



		#region Activity

		/// <summary>
		/// Each read builds a new option array, so every caller gets its own option objects.
		/// </summary>
		public override IEnumerable<IChecklistItemOption> ChecklistOptions { get { return CreateOptions(); } }

		public override string Name => DrabeBexText.MechanicsTestsTitle;

		public override IEnumerable<IChecklistItem> Checklist => _items;

		/// <summary>
		/// NA starts checked, so an item that has not been tested shows NA. SetResult later checks
		/// the option whose RelatedResult matches the outcome.
		/// </summary>
		private static IChecklistItemOption[] CreateOptions()
		{
			return new IChecklistItemOption[]
			{
				new ChecklistItemOption { Name = Text.ChecklistResultPass, RelatedResult = ExecutorResult.Passed },
				new ChecklistItemOption { Name = Text.ChecklistResultFail, RelatedResult = ExecutorResult.Failed },
				new ChecklistItemOption { Name = Text.NA, RelatedResult = ExecutorResult.NotAvailable, IsChecked = true}
			};
		}

		public string DeviceMessage
		{
			get { return _deviceMessage; }
			set
			{
				_deviceMessage = value;
				RaisePropertyChanged(nameof(DeviceMessage));
			}
		}


		//List items
		public bool HasArmA
		{
			get { return _hasArmA; }
			set
			{
				_hasArmA = value;
				RaisePropertyChanged(nameof(HasArmA));
			}
		}

		public bool HasArmB
		{
			get { return _hasArmB; }
			set
			{
				_hasArmB = value;
				RaisePropertyChanged(nameof(HasArmB));
			}
		}

		public bool HasTowerA
		{
			get { return _hasTowerA; }
			set
			{
				_hasTowerA = value;
				RaisePropertyChanged(nameof(HasTowerA));
			}
		}

		public bool HasTowerB
		{
			get { return _hasTowerB; }
			set
			{
				_hasTowerB = value;
				RaisePropertyChanged(nameof(HasTowerB));
			}
		}

		public bool HasRack
		{
			get { return _hasRack; }
			private set
			{
				_hasRack = value;
				RaisePropertyChanged(nameof(HasRack));
			}
		}


		//Mechanics test state
		public AutoMechanicsTestState ActAutoMechanicsTestState
		{
			get
			{
				return _actAutoMechanicsTestState;
			}
			set
			{
				_actAutoMechanicsTestState = value;
				RaisePropertyChanged(nameof(ActAutoMechanicsTestState));
			}
		}

		#endregion

		#region Constructor
		public AutoMechanicsTestActivity(IRecordService recordService, ICore core, IDrabeBexCommunication drabeBexCommunication) : base(ChecklistActivityState.OperatorConfirmed, recordService)
		{
			_core = core;
			_drabeBexCommunication = drabeBexCommunication;
			_recordService = recordService;
		}
		#endregion

		/// <summary>
		/// From RackTestDoneState this only goes back to ReadyState and leaves the activity open.
		/// From any other state it resets the mechanics, marks the activity ReadyToFinish and
		/// finishes it.
		/// </summary>
		public async Task Proceed()
		{
			if (ActAutoMechanicsTestState == AutoMechanicsTestState.RackTestDoneState)
			{
				ActAutoMechanicsTestState = AutoMechanicsTestState.ReadyState;

				return;
			}
			await ResetMechanicsAsync();
			State = ChecklistActivityState.ReadyToFinish;

			await Finish();
		}

		/// <summary>
		/// The mechanics are reset before the base cancel runs. ResetMechanicsAsync swallows its
		/// own exceptions, so a failed reset does not stop the cancel.
		/// </summary>
		protected override async Task OnCancelAsync()
		{
			await ResetMechanicsAsync();
			await base.OnCancelAsync();
		}

		protected override async Task OnActivatedAsync(CancellationToken cancellationToken)
		{
			await base.OnActivatedAsync(cancellationToken);
		}

		/// <summary>
		/// The presence flags decide which checklist items OnReset creates. The two function-board
		/// flags also decide whether DoTestAsync stops tower and arm tests while a rack is present.
		/// </summary>
		protected override async Task OnInitializeAsync(CancellationToken cancellationToken)
		{
			HasArmA = await _drabeBexCommunication.IsArmAvailable(CancellationTokenSource.Token, EDrabeBexTower.eDrabeBexTower_TowerA);
			HasArmB = await _drabeBexCommunication.IsArmAvailable(CancellationTokenSource.Token, EDrabeBexTower.eDrabeBexTower_TowerB);

			HasTowerA = await _drabeBexCommunication.IsTowerAvailable(CancellationTokenSource.Token, EDrabeBexTower.eDrabeBexTower_TowerA);
			HasTowerB = await _drabeBexCommunication.IsTowerAvailable(CancellationTokenSource.Token, EDrabeBexTower.eDrabeBexTower_TowerB);
			HasKfFunctionBoard = await _drabeBexCommunication.HasKfFunctionBoardAsync(CancellationTokenSource.Token);
			HasPxFunctionBoard = await _drabeBexCommunication.HasPxFunctionBoardAsync(CancellationTokenSource.Token);

			HasRack = await _drabeBexCommunication.IsRackDriveAvailable(CancellationTokenSource.Token);

			_instrumentInfo = await _drabeBexCommunication.GetInstrumentInfoAsync(cancellationToken);
			await base.OnInitializeAsync(cancellationToken);
		}

		/// <summary>
		/// Throws ConnectionRequiredException unless the core is connected, so no reset command is
		/// sent first.
		/// </summary>
		protected override async Task OnActivateAsync(CancellationToken cancellationToken)
		{
			if (_core.CoreState != CoreState.Connected)
				throw new ConnectionRequiredException();

			await ResetMechanicsAsync();
			await base.OnActivateAsync(cancellationToken);
		}

		/// <summary>
		/// Items are added in a fixed order (rack, tower A, tower B, arm A, arm B) and only for
		/// fitted units. Example: with only tower A and arm B fitted, the list is TowerATest,
		/// ArmBTest. The identifiers must equal the test strings DoTestAsync passes to SetResult
		/// and DeleteResult. A test with no matching item changes no checklist entry.
		/// </summary>
		protected override void OnReset()
		{
			var temp = new List<ChecklistItem>();
			if (HasRack)
			{
				temp.Add(new ChecklistItem(string.Empty, "RackTest", "DrabeBex:RackTestResultReturnedFromInstrument", CreateOptions(), false));
			}
			if (HasTowerA)
			{
				temp.Add(new ChecklistItem(string.Empty, "TowerATest", "DrabeBex:TowerATestResultReturnedFromInstrument", CreateOptions(), false));
			}
			if (HasTowerB)
			{
				temp.Add(new ChecklistItem(string.Empty, "TowerBTest", "DrabeBex:TowerBTestResultReturnedFromInstrument", CreateOptions(), false));
			}
			if (HasArmA)
			{
				temp.Add(new ChecklistItem(string.Empty, "ArmATest", "DrabeBex:ArmATestResultReturnedFromInstrument", CreateOptions(), false));
			}
			if (HasArmB)
			{
				temp.Add(new ChecklistItem(string.Empty, "ArmBTest", "DrabeBex:ArmBTestResultReturnedFromInstrument", CreateOptions(), false));
			}

			_items = temp.ToArray();
			base.OnReset();
		}

		#region AutoOps
		/// <summary>
		/// Each AutoOp passes DoTestAsync the running state, the checklist identifier, the error
		/// label, the device method and the failed state for its unit.
		/// </summary>
		public async Task AutoOpTowerAAsync()
		{
			await DoTestAsync(AutoMechanicsTestState.TowerATestRunningState, "TowerATest", DrabeBexText.TowerATest, DrabeBexMethods.RunTowerTestA, AutoMechanicsTestState.TowerATestFailedState);
		}

		public async Task AutoOpTowerBAsync()
		{
			await DoTestAsync(AutoMechanicsTestState.TowerBTestRunningState, "TowerBTest", DrabeBexText.TowerBTest, DrabeBexMethods.RunTowerTestB, AutoMechanicsTestState.TowerBTestFailedState);
		}

		public async Task AutoOpArmAAsync()
		{
			await DoTestAsync(AutoMechanicsTestState.ArmATestRunningState, "ArmATest", DrabeBexText.ArmATest, DrabeBexMethods.RunArmTestA, AutoMechanicsTestState.ArmATestFailedState);
		}

		public async Task AutoOpArmBAsync()
		{
			await DoTestAsync(AutoMechanicsTestState.ArmBTestRunningState, "ArmBTest", DrabeBexText.ArmBTest, DrabeBexMethods.RunArmTestB, AutoMechanicsTestState.ArmBTestFailedState);
		}

		public async Task AutoOpRackAsync()
		{
			await DoTestAsync(AutoMechanicsTestState.RackTestRunningState, "RackTest", DrabeBexText.RackTest, DrabeBexMethods.RunRackTest, AutoMechanicsTestState.RackTestFailedState);
		}

		/// <summary>
		/// The state shows ResetMechanicsState while the device call runs, and a non-zero error is
		/// logged before ReadyState is set. If the call throws, the exception is dropped and the
		/// state stays at ResetMechanicsState.
		/// </summary>
		public async Task ResetMechanicsAsync()
		{
			try
			{
				ActAutoMechanicsTestState = AutoMechanicsTestState.ResetMechanicsState;
				var error = (DrabeBexError)await ExecuteMethod(DrabeBexMethods.ResetMechanics);
				AddToErrorList(DrabeBexText.ResetMechanics, error);

				ActAutoMechanicsTestState = AutoMechanicsTestState.ReadyState;
			}
			catch (Exception)
			{
			}
		}

		/// <summary>
		/// First resets the item to NA and sets the running state. Example: an error code of 0
		/// gives Passed and ReadyState. A non-zero code gives Failed, sets DeviceMessage to message
		/// plus a space plus detail, and sets errorState. A tower or arm test stopped in
		/// RemoveRackState leaves the item at NA.
		/// </summary>
		async Task DoTestAsync(AutoMechanicsTestState state, string test, string errorText, DrabeBexMethods method, AutoMechanicsTestState errorState)
		{
			DeleteResult(test);
			ActAutoMechanicsTestState = state;
			DrabeBexError testError = new DrabeBexError();

			// Tower and arm tests return in RemoveRackState while a rack is found, unless a KF or
			// PX function board is fitted. If the rack query throws, the test returns in its
			// failed state.
			if (method != DrabeBexMethods.RunRackTest)
			{
				try
				{
					var rackType = await ExecuteMethod(DrabeBexMethods.GetRackType);
					if ((EModernTimes_RackType)rackType != EModernTimes_RackType.ModernTimes_RackType_NotFound && !HasKfFunctionBoard && !HasPxFunctionBoard)
					{
						ActAutoMechanicsTestState = AutoMechanicsTestState.RemoveRackState;
						return;
					}
				}
				catch (Exception ex)
				{
					DeviceMessage = ex.Message;
					SetResult(ExecutorResult.Failed, test);
					ActAutoMechanicsTestState = errorState;
					return;
				}
			}


			// Each test method returns its own result type carrying an error, so the cast must
			// match the method. Exceptions thrown here are not caught and leave the state at the
			// running state.
			switch (method)
			{
				case DrabeBexMethods.RunArmTestA:
				case DrabeBexMethods.RunArmTestB:
					testError = ((DrabeBexArmResults)await ExecuteMethod(method)).error;
					break;

				case DrabeBexMethods.RunTowerTestA:
				case DrabeBexMethods.RunTowerTestB:
					testError = ((DrabeBexTowerResults)await ExecuteMethod(method)).error;
					break;

				case DrabeBexMethods.RunRackTest:
					testError = ((DrabeBexRackDriveResults)await ExecuteMethod(method)).error;
					break;
			}

			AddToErrorList(errorText, testError);

			// An error code of 0 is the only pass condition, and the same check drives the state
			// below.
			SetResult(testError.errorCode == 0 ? ExecutorResult.Passed : ExecutorResult.Failed, test);

			if (testError.errorCode == 0)
			{
				ActAutoMechanicsTestState = AutoMechanicsTestState.ReadyState;
			}
			else
			{
				DeviceMessage = testError.errorMessage + " " + testError.errorDetail;
				ActAutoMechanicsTestState = errorState;
			}
		}

		/// <summary>
		/// Every call creates a fresh DrabeBexCommunication over _core and a new
		/// SynchronousExecutor, and runs on the thread pool. Both use the activity's
		/// CancellationTokenSource, so a cancel stops the scheduling and the execution. The result
		/// comes back as object, and each caller casts it to the type its method returns.
		/// </summary>
		private async Task<object> ExecuteMethod(DrabeBexMethods drabeBexMethod)
		{
			return await Task.Run(async () =>
			{
				var synchronousExecutor = new SynchronousExecutor(new DrabeBexCommunication(_core), drabeBexMethod, CancellationTokenSource);

				return await synchronousExecutor.Execute(0u);
			}, CancellationTokenSource.Token);
		}
		#endregion

		/// <summary>
		/// Checks only the option whose RelatedResult equals result and unchecks the rest, on every
		/// item with the given identifier. If no identifier matches, nothing changes.
		/// </summary>
		private void SetResult(ExecutorResult result, string testIdentifier)
		{
			foreach (var item in this.Checklist)
				if (item.Identifier == testIdentifier)
				{
					foreach (var option in item.Options)
						option.IsChecked = option.RelatedResult == result;
				}
		}

		/// <summary>
		/// Restores the untested look by checking the option named NA and unchecking the others.
		/// </summary>
		private void DeleteResult(string testIdentifier)
		{
			foreach (var item in this.Checklist)
				if (item.Identifier == testIdentifier)
				{
					foreach (var option in item.Options)
						option.IsChecked = option.Name == Text.NA;
				}
		}

		/// <summary>
		/// Errors with code 0 are skipped. Empty message, source or detail strings are shown as
		/// "-". The strings are read through Length, so they must not be null.
		/// </summary>
		void AddToErrorList(string test, DrabeBexError error)
		{
			if (error.errorCode == 0)
				return;
			ErrorData = new DrabeBexTestError();

			ErrorData.ItemText1 = test;
			ErrorData.ItemText2 = error.errorCode.ToString();
			ErrorData.ItemText2 = error.errorCode.ToString();
			ErrorData.ItemText3 = error.errorMessage.Length > 0 ? error.errorMessage : "-";
			ErrorData.ItemText4 = error.errorSource.Length > 0 ? error.errorSource : "-";
			ErrorData.ItemText5 = error.errorDetail.Length > 0 ? error.errorDetail : "-";
			ErrorList.Add(ErrorData);
		}

		/// <summary>
		/// The record holds, in order: the software version row, the results title, the checklist
		/// table and the remarks. The device error table follows only when ErrorList has entries.
		/// _instrumentInfo comes from OnInitializeAsync, so initialization must run before the
		/// record is created. An exception while adding error rows is dropped, and the rows added
		/// before it are kept.
		/// </summary>
		protected override void CreateRecord()
		{
			_recordService.StartRecord(GetType().FullName);

			var specialResult = new FormattedResult();
			specialResult.AppendTableRow(new TableRow() { Values = new[] { DrabeBexText.SwVersion, _instrumentInfo.softwareVersion } });

			specialResult.AppendTitle(new Title { Key = "Base:Results" });
			AppendChecklistTable(specialResult);
			AppendRemarks(specialResult);

			if (ErrorList.Count > 0)
			{
				specialResult.AppendTitle(new Title { Key = "DrabeBex:DeviceErrorStatus" });
				try
				{
					foreach (var item in ErrorList)
					{
						specialResult.AppendTableRow(new TableRow()
						{
							Values = new[] {
						item.ItemText1,
						DrabeBexText.Code + ": " + item.ItemText2,
						DrabeBexText.Message + ": " + item.ItemText3,
						DrabeBexText.Source + ": " + item.ItemText4,
						DrabeBexText.Detail + ": " + item.ItemText5
					}
						});
					}
				}
				catch (Exception)
				{
				}
			}
			_recordService.AppendPart(specialResult);
			_recordService.FinishRecord(null);

			// The customer report entry is made only after the record has been finished.
			CreateCustomerReportEntry();
		}
	}
}
