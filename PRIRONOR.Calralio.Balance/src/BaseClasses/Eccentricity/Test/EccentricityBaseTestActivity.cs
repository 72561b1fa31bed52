/*
 * Runs an eccentricity test on a balance as a polled state machine. The user confirms settings and
 * an empty pan, the balance is zeroed, and the test weight is then loaded at a center reference
 * position and at further positions. Each position is weighed when in range and stable, then
 * unloaded. RunAsync calls RunStateMachine every 200 ms, while external calls such as TakeWeight
 * only set AsyncRequest, which each pass reads once and clears. Measurements accumulate in
 * EccentricityTestResult, whose finished count decides the next position; OnInitializeAsync must
 * run first, and CreateRecord writes the outcome to the record service.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Balance.Properties;
using PRIRONOR.Calralio.Balance.Record;
using PRIRONOR.Calralio.Balance.Specification;
using PRIRONOR.Calralio.Balance.Weighing;
using PRIRONOR.Calralio.Connector;
using PRIRONOR.Calralio.Localization;
using PRIRONOR.Calralio.Record;
using Unit = PRIRONOR.Calralio.Balance.Weighing.Unit;

namespace PRIRONOR.Calralio.Balance.BaseClasses.Eccentricity.Test
{
	public class EccentricityBaseTestActivity : EccentricityBaseActivity
	{
		/// <summary>
		/// Used only to require a connected core before initialization.
		/// </summary>
		private readonly ICore _core;

		#region IActivity members

		/// <inheritdoc/>
		public override string Name => Text.ExternalEccentricityTestTitle;

		#endregion

		#region IEccentricityBaseActivity members

		/// <inheritdoc/>
		public override IEccentricityBaseResult EccentricityResult =>
			BaseResult ?? (BaseResult = new EccentricityTestResult());

		/// <inheritdoc/>
		public override IEccentricityBaseSettings Settings =>
			BaseSettings ?? (BaseSettings = new EccentricityBaseSettings());

		#endregion

		#region Public properties

		/// <summary>
		/// The EccentricityTestResult instance
		/// </summary>
		public EccentricityTestResult EccentricityTestResult =>
			(EccentricityTestResult) EccentricityResult;

		/// <summary>
		/// The EccentricityBaseSettingsinstance
		/// </summary>
		public EccentricityBaseSettings EccentricityBaseSettings =>
			(EccentricityBaseSettings) Settings;

		#endregion

		/// <summary>
		/// Initializes a new instance.
		/// </summary>
		public EccentricityBaseTestActivity(
			IRecordService recordService,
			IBalance balance,
			ICore core,
			IBalanceModeManager balanceModeManager,
			IWeightProvider weightProvider,
			ITestSpecificationProvider testSpecificationProvider)
			: base(recordService, balance, balanceModeManager, weightProvider, testSpecificationProvider)
		{
			// The base constructor has already run when this check throws.
			if (core == null)
			{
				throw new ArgumentNullException(nameof(core));
			}
			_core = core;
		}

		/// <inheritdoc />
		protected override async Task OnInitializeAsync(CancellationToken cancellationToken)
		{
			// Checked before any state is touched, so a failed initialization leaves request,
			// issues and settings as they were.
			if (_core.CoreState != CoreState.Connected)
			{
				throw new ConnectionRequiredException();
			}

			// Drops any request left from an earlier run so the next pass cannot act on a stale
			// command.
			AsyncRequest = AsyncRequest.None;
			PendingIssueProvider.ClearIssues();
			try
			{
				await OnInitializeSpecificationAsync(cancellationToken);
			}
			catch (UnsupportedUnitException e)
			{
				// Rethrown with a localized message; the reset and the base initialization below
				// are then skipped.
				throw new InvalidOperationException(Text.UnitDefinedInDsmNotSupported, e);
			}
			// Runs after the specification is stored in the settings.
			OnInitializeReset(cancellationToken);
			await base.OnInitializeAsync(cancellationToken);
		}

		/// <summary>
		/// Loads the eccentricity specification from the test specification provider
		/// into the settings.
		/// </summary>
		/// <param name="cancellationToken"></param>
		/// <returns></returns>
		protected virtual async Task OnInitializeSpecificationAsync(CancellationToken cancellationToken)
		{
			EccentricityBaseSettings.Specification = await TestSpecificationProvider.GetEccentricitySpecification(cancellationToken);
		}

		/// <summary>
		/// Resets the settings to their defaults and clears the test result.
		/// </summary>
		/// <param name="cancellationToken"></param>
		protected virtual void OnInitializeReset(CancellationToken cancellationToken)
		{
			EccentricityBaseSettings.ResetToDefaults();
			// Follows the settings reset so the result takes the default Tolerance and
			// NumberOfTestsRequested.
			EccentricityTestResult.Reset(Settings.Tolerance, Settings.NumberOfTestsRequested);
		}

		/// <inheritdoc />
		protected override void OnDeactivate()
		{
			// The next run starts again from settings confirmation.
			State = EccentricityState.AwaitingSettingsConfirmation;
		}

		#region IEccentricityBaseActivity members

		/// <inheritdoc />
		public override bool HasUnsavedData => Settings.HasModifications || EccentricityTestResult.TestMeasurements.Any() && EccentricityTestResult.TestMeasurements.First().TestWeightWeighing != null;

		#endregion

		/// <inheritdoc />
		protected override async Task RunAsync(CancellationToken cancellationToken)
		{
			// The machine then waits in this state for a ConfirmSettings request.
			State = EccentricityState.SettingsConfirmed;

			try
			{
				// RunStateMachine clears AsyncRequest at the start of each pass, so a Reset or
				// Repeat set during the delay is seen here before the next pass would drop it.
				while (State != EccentricityState.Finished && (AsyncRequest != AsyncRequest.Reset && AsyncRequest != AsyncRequest.Repeat))
				{
					await RunStateMachine(cancellationToken);
					// The delay takes the token, so cancellation ends the loop by throwing into
					// the catch below.
					await Task.Delay(200, cancellationToken);
				}
				if(State == EccentricityState.Finished)
				{
					RaiseCompleted();
					return;
				}
				if(AsyncRequest == AsyncRequest.Reset)
				{
					// Reset restores default settings, while Repeat first records the current
					// result; both then clear the result and return to
					// AwaitingSettingsConfirmation without raising Completed.
					ResetSettingsToDefault();
				}
				else if(AsyncRequest == AsyncRequest.Repeat)
				{
					await CreateRecord(cancellationToken);
				}
				ResetTestResultToDefault();
				State = EccentricityState.AwaitingSettingsConfirmation;
			}
			catch (Exception e)
			{
				Result = ExecutorResult.Canceled;
				ResetInternal();
				State = EccentricityState.AwaitingSettingsConfirmation;
				// Set after ResetInternal, which clears ErrorState, so InstrumentBusy remains only
				// for unexpected exceptions; cancellation and connector failures leave NoError
				// before the exception is rethrown.
				if (!(e is OperationCanceledException) && !(e is ConnectorException))
				{
					ErrorState = ErrorState.InstrumentBusy;
				}
				throw;
			}
		}

		/// <summary>
		/// Creates a new <see cref="EccentricityBaseMeasurement"/> for the next test measurement 
		/// and puts that measurement on the pending state.
		/// </summary>
		private void PrepareNewMeasurement()
		{
			// Positions are numbered from 1, so the first pending measurement is position 1
			// (center reference); with 3 finished, the new one is position 4.
			EccentricityTestResult.SetNewMeasurement(Settings.TestWeight, EccentricityTestResult.NumberOfTestMeasurementsFinished + 1);
		}

		/// <summary>
		/// Maps the finished count to the next position to load: 0 center reference, 1 to 4 the
		/// corners, 5 and above center. These numbers plus one match the positions CreateRecord
		/// names.
		/// </summary>
		private EccentricityState GetNextLoadState()
		{
			switch (EccentricityTestResult.NumberOfTestMeasurementsFinished)
			{
				case 0:
					return EccentricityState.AwaitingLoadCenterReference;
				case 1:
					return EccentricityState.AwaitingLoadLeftFront;
				case 2:
					return EccentricityState.AwaitingLoadLeftRear;
				case 3:
					return EccentricityState.AwaitingLoadRightRear;
				case 4:
					return EccentricityState.AwaitingLoadRightFront;
				case 5:
					return EccentricityState.AwaitingLoadCenter;
				default:
					return EccentricityState.AwaitingLoadCenter;
			}
		}

		/// <summary>
		/// Named after the position just taken: a count of 1 means the center reference was
		/// weighed, so it must be unloaded. Counts of 0 or above 6 fall to center.
		/// </summary>
		private EccentricityState GetNextUnloadState()
		{
			switch (EccentricityTestResult.NumberOfTestMeasurementsFinished)
			{
				case 1:
					return EccentricityState.AwaitingUnloadCenterReference;
				case 2:
					return EccentricityState.AwaitingUnloadLeftFront;
				case 3:
					return EccentricityState.AwaitingUnloadLeftRear;
				case 4:
					return EccentricityState.AwaitingUnloadRightRear;
				case 5:
					return EccentricityState.AwaitingUnloadRightFront;
				case 6:
					return EccentricityState.AwaitingUnloadCenter;
				default:
					return EccentricityState.AwaitingUnloadCenter;
			}
		}

		/// <summary>
		/// Uses the same count-to-position mapping as GetNextLoadState.
		/// </summary>
		private EccentricityState GetNextAwaitWeightTakeOverState()
		{
			switch (EccentricityTestResult.NumberOfTestMeasurementsFinished)
			{
				case 0:
					return EccentricityState.AwaitingWeightTakeoverRequestCenterReference;
				case 1:
					return EccentricityState.AwaitingWeightTakeoverRequestLeftFront;
				case 2:
					return EccentricityState.AwaitingWeightTakeoverRequestLeftRear;
				case 3:
					return EccentricityState.AwaitingWeightTakeoverRequestRightRear;
				case 4:
					return EccentricityState.AwaitingWeightTakeoverRequestRightFront;
				case 5:
					return EccentricityState.AwaitingWeightTakeoverRequestCenter;
				default:
					return EccentricityState.AwaitingWeightTakeoverRequestCenter;
			}
		}

		/// <summary>
		/// Uses the same count-to-position mapping as GetNextLoadState.
		/// </summary>
		private EccentricityState GetNextAwaitingLoadStability()
		{
			switch (EccentricityTestResult.NumberOfTestMeasurementsFinished)
			{
				case 0:
					return EccentricityState.AwaitingLoadStabilityCenterReference;
				case 1:
					return EccentricityState.AwaitingLoadStabilityLeftFront;
				case 2:
					return EccentricityState.AwaitingLoadStabilityLeftRear;
				case 3:
					return EccentricityState.AwaitingLoadStabilityRightRear;
				case 4:
					return EccentricityState.AwaitingLoadStabilityRightFront;
				case 5:
					return EccentricityState.AwaitingLoadStabilityCenter;
				default:
					return EccentricityState.AwaitingLoadStabilityCenter;
			}
		}

		/// <summary>
		/// Overridable so the source of weight samples can be replaced.
		/// </summary>
		protected virtual async Task<IWeightSample> GetCurrentWeight(CancellationToken cancellationToken)
		{
			return await WeightProvider.GetCurrentWeight(cancellationToken);
		}

		/// <inheritdoc />
		protected override async Task RunStateMachine(CancellationToken cancellationToken)
		{
			// Read once and cleared, so each command acts in at most one pass; a request the
			// current state does not handle is lost.
			var localAsyncRequest = AsyncRequest;
			AsyncRequest = AsyncRequest.None;
			if (localAsyncRequest == AsyncRequest.Undo
				&& EccentricityTestResult.TestMeasurements.Any())
			{
				// Removes the last sample; the new state is chosen from the count after the undo.
				EccentricityTestResult.UndoAddWeightSample();
				// With nothing finished the machine waits for the pan to be cleared before
				// reloading the center reference; otherwise it waits for the previous position to
				// be unloaded.
				State = EccentricityTestResult.NumberOfTestMeasurementsFinished == 0
					? EccentricityState.AwaitingLoadCenterReferenceUndo
					: GetNextUnloadState();
			}
			// Read on every pass, even in states that ignore it.
			var currentWeightSample = await GetCurrentWeight(cancellationToken);
			var isInLoadRange = false;
			// These two states skip the checks, so ErrorState keeps its last value there.
			if (State != EccentricityState.ReadyToFinish && State != EccentricityState.SettingsConfirmed)
			{
				// A sample without a display unit passes; any other unit that differs from the
				// settings is an error.
				if (currentWeightSample.DisplayUnit != PRIRONOR.Calralio.Balance.Weighing.Unit.None && currentWeightSample.DisplayUnit != Settings.MeasurementUnit)
				{
					ErrorState = ErrorState.WrongBalanceUnit;
				}
				else if ((currentWeightSample.Reading == null || currentWeightSample.LoadRange != LoadRange.NormalRange)
					&& State != EccentricityState.SwitchingMode)
				{
					// A missing or out-of-range reading is tolerated only while the mode is
					// switching.
					ErrorState = ErrorState.NoValidWeight;
				}
				else
				{
					ErrorState = ErrorState.NoError;
					// In SwitchingMode a null reading can reach here; isInLoadRange then stays
					// false.
					if (currentWeightSample.Reading != null)
					{
						// The allowance is the test weight in grams times TargetWeightTolerance
						// around ReferenceCenterWeight, so a 200 g weight with a factor of 0.1
						// gives 20 g.
						isInLoadRange = currentWeightSample.Reading.IsInRange(
							EccentricityBaseSettings.ReferenceCenterWeight,
							new Weight(Settings.TestWeight.Gram * Settings.TargetWeightTolerance));
					}
				}
			}
			switch (State)
			{
				case EccentricityState.SettingsConfirmed:
					if (localAsyncRequest == AsyncRequest.ConfirmSettings)
					{
						// Reset again at confirmation so settings changed after initialization
						// apply to the new result.
						EccentricityTestResult.Reset(Settings.Tolerance, Settings.NumberOfTestsRequested);
						try
						{
							await BalanceModeManager.EnsureModeAsync(BalanceMode.User, state =>
							{
								// The callback reports progress while switching, so the state can
								// show that approval is awaited.
								State = state == BalanceModeManagerState.Switched
									? EccentricityState.AwaitingPanEmptyConfirmation
									: EccentricityState.AwaitingApprovedModeSwitch;
							}, cancellationToken);
						}
						catch (OperationCanceledException)
						{
							// The pass ends without reading start status or preparing a
							// measurement; State keeps what the callback last set.
							break;
						}
						// The start status is kept for the record written at the end.
						await GetStatusAtStart(cancellationToken);
						if (EccentricityTestResult.PendingMeasurement == null)
						{
							// A pending measurement is only created when none exists yet.
							PrepareNewMeasurement();
						}
						State = EccentricityState.AwaitingPanEmptyConfirmation;
					}
					break;
				case EccentricityState.AwaitingPanEmptyConfirmation:
					if (localAsyncRequest == AsyncRequest.ConfirmEmptyPan)
					{
						try
						{
							// A separate source stored on the base so zeroing can be cancelled
							// alone; the registration below also cancels it when the outer token
							// fires.
							using (SubTaskCancellationToken = new CancellationTokenSource())
							{
								State = EccentricityState.Zeroing;
								using (cancellationToken.Register(SubTaskCancellationToken.Cancel))
								{
									await Balance.SetBalanceToZeroAsync(SubTaskCancellationToken.Token);
								}
								// At a fresh start the count is 0, so this leads to loading the
								// center reference.
								State = GetNextLoadState();
							}
						}
						catch (ConnectorException)
						{
							// Rethrown, so RunAsync's catch resets settings and result and returns
							// to AwaitingSettingsConfirmation.
							EccentricityTestResult.EccTestResult = EccTestResult.ZeroFailed;
							Result = ExecutorResult.Error;
							State = EccentricityState.ReadyToFinish;
							throw;
						}
						catch (OperationCanceledException)
						{
							// Not rethrown: the test stops at ReadyToFinish marked ZeroFailed and
							// can still be finished and recorded.
							EccentricityTestResult.EccTestResult = EccTestResult.ZeroFailed;
							Result = ExecutorResult.Canceled;
							State = EccentricityState.ReadyToFinish;
						}
						catch (TimeoutException)
						{
							EccentricityTestResult.EccTestResult = EccTestResult.ZeroFailed;
							Result = ExecutorResult.Error;
							State = EccentricityState.ReadyToFinish;
						}
					}
					break;
				case EccentricityState.AwaitingLoadCenterReferenceUndo:
					//Wait for unload before leaving this state
					if (!isInLoadRange)
					{
						State = EccentricityState.AwaitingLoadCenterReference;
					}
					break;
				case EccentricityState.AwaitingLoadCenterReference:
				case EccentricityState.AwaitingLoadLeftFront:
				case EccentricityState.AwaitingLoadLeftRear:
				case EccentricityState.AwaitingLoadRightRear:
				case EccentricityState.AwaitingLoadRightFront:
				case EccentricityState.AwaitingLoadCenter:
					// Once the weight is on the pan within range, the next take-over state waits
					// for a TakeWeight request.
					if (isInLoadRange)
					{
						State = GetNextAwaitWeightTakeOverState();
					}
					break;
				case EccentricityState.AwaitingWeightTakeoverRequestCenterReference:
					// Removing the weight before take-over returns to the loading state.
					if (!isInLoadRange)
					{
						State = GetNextLoadState();
					}
					else if (localAsyncRequest == AsyncRequest.TakeWeight)
					{
						// The center reference always goes through the stability state, where its
						// reading becomes the reference.
						State = EccentricityState.AwaitingLoadStabilityCenterReference;
					}
					break;
				case EccentricityState.AwaitingWeightTakeoverRequestLeftFront:
				case EccentricityState.AwaitingWeightTakeoverRequestLeftRear:
				case EccentricityState.AwaitingWeightTakeoverRequestRightRear:
				case EccentricityState.AwaitingWeightTakeoverRequestRightFront:
				case EccentricityState.AwaitingWeightTakeoverRequestCenter:
					if (!isInLoadRange)
					{
						State = GetNextLoadState();
					}
					else if (localAsyncRequest == AsyncRequest.TakeWeight)
					{
						// An unstable reading moves to the stability state, which takes the sample
						// by itself once stable.
						if (!currentWeightSample.IsStable)
						{
							State = GetNextAwaitingLoadStability();
						}
						else
						{
							EccentricityTestResult.SetPendingMeasurement(currentWeightSample);
							// With 6 tests requested, the sixth sample brings the count to 6,
							// which is not below 6, so the test ends at ReadyToFinish.
							if (EccentricityTestResult.NumberOfTestMeasurementsFinished < Settings.NumberOfTestsRequested)
							{
								State = GetNextUnloadState();
								PrepareNewMeasurement();
							}
							else
							{
								// The executor result follows the pass or fail verdict of the test
								// result.
								Result = EccentricityTestResult.TestResult == TestResult.Passed ? ExecutorResult.Succeeded : ExecutorResult.Failed;
								State = EccentricityState.ReadyToFinish;
							}
						}
					}
					break;
				case EccentricityState.AwaitingLoadStabilityCenterReference:
					if (!isInLoadRange)
					{
						State = GetNextLoadState();
					}
					else if (currentWeightSample.IsStable)
					{
						EccentricityTestResult.SetPendingMeasurement(currentWeightSample);
						// Later range checks compare against this stored reading.
						EccentricityBaseSettings.ReferenceCenterWeight = currentWeightSample.Reading;
						State = GetNextUnloadState();
						PrepareNewMeasurement();
					}
					break;
				case EccentricityState.AwaitingLoadStabilityLeftFront:
				case EccentricityState.AwaitingLoadStabilityLeftRear:
				case EccentricityState.AwaitingLoadStabilityRightRear:
				case EccentricityState.AwaitingLoadStabilityRightFront:
				case EccentricityState.AwaitingLoadStabilityCenter:
					if (!isInLoadRange)
					{
						State = GetNextLoadState();
					}
					else if (currentWeightSample.IsStable)
					{
						EccentricityTestResult.SetPendingMeasurement(currentWeightSample);
						if (EccentricityTestResult.NumberOfTestMeasurementsFinished < Settings.NumberOfTestsRequested)
						{
							State = GetNextUnloadState();
							PrepareNewMeasurement();
						}
						else
						{
							Result = EccentricityTestResult.TestResult == TestResult.Passed ? ExecutorResult.Succeeded : ExecutorResult.Failed;
							State = EccentricityState.ReadyToFinish;
						}
					}
					break;
				case EccentricityState.AwaitingUnloadCenterReference:
				case EccentricityState.AwaitingUnloadLeftFront:
				case EccentricityState.AwaitingUnloadLeftRear:
				case EccentricityState.AwaitingUnloadRightRear:
				case EccentricityState.AwaitingUnloadRightFront:
				case EccentricityState.AwaitingUnloadCenter:
					// The position counts as unloaded once the reading leaves the range; loading
					// then moves to the next position.
					if (!isInLoadRange)
					{
						State = GetNextLoadState();
					}
					break;
				case EccentricityState.ReadyToFinish:
					if (localAsyncRequest == AsyncRequest.Finish)
					{
						// The record is written before Finished, which makes RunAsync leave its
						// loop and raise Completed.
						await CreateRecord(cancellationToken);
						State = EccentricityState.Finished;
					}
					break;
				case EccentricityState.SwitchingMode:
				case EccentricityState.AwaitingApprovedModeSwitch:
				case EccentricityState.CreatingRecord:
				case EccentricityState.Zeroing:
				case EccentricityState.AwaitingLoadLeft:
				case EccentricityState.AwaitingLoadRear:
				case EccentricityState.AwaitingLoadRight:
				case EccentricityState.AwaitingLoadFront:
				case EccentricityState.AwaitingWeightTakeoverRequestLeft:
				case EccentricityState.AwaitingWeightTakeoverRequestRear:
				case EccentricityState.AwaitingWeightTakeoverRequestRight:
				case EccentricityState.AwaitingWeightTakeoverRequestFront:
				case EccentricityState.AwaitingWeightTakeoverRequestCenterTimed:
				case EccentricityState.AwaitingWeightTakeoverRequestLeftFrontTimed:
				case EccentricityState.AwaitingWeightTakeoverRequestLeftRearTimed:
				case EccentricityState.AwaitingWeightTakeoverRequestRightRearTimed:
				case EccentricityState.AwaitingWeightTakeoverRequestRightFrontTimed:
				case EccentricityState.AwaitingLoadStabilityLeft:
				case EccentricityState.AwaitingLoadStabilityRear:
				case EccentricityState.AwaitingLoadStabilityRight:
				case EccentricityState.AwaitingLoadStabilityFront:
				case EccentricityState.AwaitingUnloadLeft:
				case EccentricityState.AwaitingUnloadRear:
				case EccentricityState.AwaitingUnloadRight:
				case EccentricityState.AwaitingUnloadFront:
				default:
					// The states listed here, and any others, take no action in a pass.
					return;
			}
		}

		protected virtual async Task GetStatusAtStart(CancellationToken cancellationToken)
		{
			// Both are stored for CreateRecord, which appends them before the end status.
			BalanceStartStatus = await Balance.GetBalanceStatusAtStartAsync(cancellationToken);
			AdjustmentStartStatus = await Balance.GetAdjustmentStatusAtStartAsync(cancellationToken);
		}

		/// <inheritdoc/>
		public override void ResetSettingsToDefault()
		{
			EccentricityBaseSettings.ResetToDefaults();
		}

		/// <inheritdoc/>
		protected override void ResetInternal()
		{
			// Settings are reset first so the result reset uses the default Tolerance and
			// NumberOfTestsRequested.
			ResetSettingsToDefault();
			ResetTestResultToDefault();
		}

		/// <summary>
		/// Clears pending issues, the test result, the executor result and the error state.
		/// </summary>
		protected virtual void ResetTestResultToDefault()
		{
			PendingIssueProvider.ClearIssues();
			// Reads Tolerance and NumberOfTestsRequested from the settings as they are now.
			EccentricityTestResult.Reset(Settings.Tolerance, Settings.NumberOfTestsRequested);
			Result = ExecutorResult.None;
			ErrorState = ErrorState.NoError;
		}

		/// <inheritdoc/>
		public override void TakeWeight()
		{
			// TakeWeight is only valid in a take-over state; otherwise it throws rather than queue
			// a request.
			if (State != EccentricityState.AwaitingWeightTakeoverRequestCenterReference &&
			    State != EccentricityState.AwaitingWeightTakeoverRequestLeftFront &&
				State != EccentricityState.AwaitingWeightTakeoverRequestLeftRear &&
				State != EccentricityState.AwaitingWeightTakeoverRequestRightRear &&
				State != EccentricityState.AwaitingWeightTakeoverRequestRightFront &&
				State != EccentricityState.AwaitingWeightTakeoverRequestCenter &&
				State != EccentricityState.AwaitingEmptyTakeoverRequest)
			{
				throw new InvalidOperationException();
			}
			// Acted on by the next pass of RunStateMachine.
			AsyncRequest = AsyncRequest.TakeWeight;
		}

		/// <summary>
		/// Creates a record entry.
		/// </summary>
		private async Task CreateRecord(CancellationToken cancellationToken)
		{
			// The activity's full type name identifies the record.
			RecordService.StartRecord(GetType().FullName);
			RecordService.AddConversionDictionary(RecordHelper.ConversionDictionary);
			RecordService.AppendPart(BalanceStartStatus);
			RecordService.AppendPart(AdjustmentStartStatus);
			RecordService.AppendPart(await Balance.GetBalanceStatusAtEndAsync(cancellationToken));
			RecordService.AppendPart(await Balance.GetAdjustmentStatusAtEndAsync(cancellationToken));
			var formattedResult = new FormattedResult();
			// Keys like this are localization keys, not display text.
			formattedResult.AppendTitle(new Title{Key = "Balance:TestSettingsTitle"});
			formattedResult.AppendParameter(new Parameter{Key = "Balance:TestWeightTitle", Value = FormatWeight(Settings.TestWeight)});
			formattedResult.AppendParameter(new Parameter{Key = "Balance:Tolerance", Value = FormatWeight(Settings.Tolerance)});
			formattedResult.AppendTitle(new Title { Key = "Balance:Measurement" });
			formattedResult.AppendTableHeader(new TableHeader3
			{
				Keys = new string[] { "Balance:Nr", "Balance:Weight", "Balance:Deviation", "Balance:Position", "Balance:Timestamp" }
			});
			// One table row for each measurement, in the order they were taken.
			foreach (var measurement in EccentricityTestResult.TestMeasurements)
			{
				// Positions 1 and 6 both read as center; any other unknown position leaves the
				// column empty.
				var formattedPosition = "Balance:";
				switch (measurement.Position)
				{
					case 1:
					case 6:
						formattedPosition += "Center";
						break;
					case 2:
						formattedPosition += "Leftfront";
						break;
					case 3:
						formattedPosition += "Leftrear";
						break;
					case 4:
						formattedPosition += "Rightrear";
						break;
					case 5:
						formattedPosition += "Rightfront";
						break;
					default:
						formattedPosition = string.Empty;
						break;
				}
				// A missing timestamp shows the NA key; otherwise the general date and time
				// pattern of the current culture is used.
				var formattedTimestamp = "Balance:NA";
				if (measurement.Timestamp != null)
				{
					formattedTimestamp = measurement.Timestamp?.ToString("G");
				}
				formattedResult.AppendTableRow(new TableRow3
				{
					Values = new[]
					{
						measurement.Position.ToString(),
						FormatWeight(measurement.MeasurementWeight),
						measurement.Deviation == null ? "Balance:NA" : FormatWeight(measurement.Deviation),
						formattedPosition,
						formattedTimestamp
					}
				});
			}
			formattedResult.AppendTitle(new Title { Key = "Balance:OverallResultsTitle" });
			formattedResult.AppendParameter(new Parameter { Key = "Balance:Tolerance", Value = FormatWeight(Settings.Tolerance) });
			formattedResult.AppendParameter(new Parameter { Key = "Balance:Deviation", Value = FormatWeight(EccentricityTestResult.EccentricityDeviation) });
			// A zeroing failure that set Result to Error is reported as Timeout instead of the
			// test verdict.
			formattedResult.AppendParameter(new TranslatableParameter { Key = "Balance:TestResult", Value = EnumToTranslatableKey.GetKey(Result == ExecutorResult.Error ? TestResult.Timeout : EccentricityTestResult.TestResult) });
			RecordService.AppendPart(formattedResult);
			RecordService.FinishRecord();
		}
	}
}
