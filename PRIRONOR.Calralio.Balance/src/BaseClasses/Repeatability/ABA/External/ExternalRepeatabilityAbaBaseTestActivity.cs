/*
 * Runs an A-B-A repeatability test as a polled state machine and records its outcome. Each
 * RunStateMachine pass takes and clears the pending request, then reads the current weight (and,
 * for non-approved models, the load-cell temperature). It sorts that reading into an error state
 * and zero or load window flags, and then advances at most one state. Readings go into
 * RepAbaTestResult through SetNextMeasurement and SetMeasurement until IsMeasurementFinished,
 * which fixes Result. CreateRecord then writes status, settings, a measurement table and overall
 * figures to the record service, and adds a customer report section when a handler was given;
 * OnCancelAsync adds only the section header.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Balance.CustomerReportXmlGenerators.MassComparator;
using PRIRONOR.Calralio.Balance.Properties;
using PRIRONOR.Calralio.Balance.Record;
using PRIRONOR.Calralio.Balance.Specification;
using PRIRONOR.Calralio.Balance.Weighing;
using PRIRONOR.Calralio.Connector;
using PRIRONOR.Calralio.CustomerReportFunctions;
using PRIRONOR.Calralio.CustomerReportFunctions.CustomerReportItems;
using PRIRONOR.Calralio.Localization;
using PRIRONOR.Calralio.Logging;
using PRIRONOR.Calralio.Record;
using Text = PRIRONOR.Calralio.Balance.Properties.Text;
using Title = PRIRONOR.Calralio.Record.Title;
using ReportHelper = PRIRONOR.Calralio.CustomerReportFunctions.ReportHelper;

namespace PRIRONOR.Calralio.Balance.BaseClasses.Repeatability.ABA.External
{
  /// <summary>
  /// Handles repeatability Test ABA via a PC software. The main logic is inherited from <see cref="RepeatabilityAbaBaseTestActivity"/>.
  /// This class adds the recording of the result and measurements as well as the customer report entry.
  /// </summary>
  public abstract class ExternalRepeatabilityAbaBaseTestActivity : RepeatabilityAbaBaseTestActivity
  {
    /// <summary>
    /// Null when no handler was passed; it is only dereferenced behind _needsCustomerReportEntry.
    /// </summary>
    private readonly ICustomerReportFileHandler _customerReportFileHandler;
    /// <summary>
    /// True exactly when a handler was supplied; it gates the report section in both CreateRecord
    /// and OnCancelAsync.
    /// </summary>
    private readonly bool _needsCustomerReportEntry;
    /// <summary>
    /// Tri-state: true means mandatory, false means optional, and null means neither; it drives
    /// TestType and TestName.
    /// </summary>
    private readonly bool? _isMandatoryTest;
    private static readonly ILogger Logger = new Logger();

    public override string Name => Text.RepeatabilityABAextMCTestTitle;

    /// <summary>
    /// When _isMandatoryTest is null, both TestType and TestName are empty strings, and the report
    /// section is still built with them.
    /// </summary>
    protected virtual string TestType => _isMandatoryTest switch
    {
      true => MassComparatorTest.McExternalRepeatabilityAbaMandatory.ToString(),
      false => MassComparatorTest.McExternalRepeatabilityAbaOptional.ToString(),
      _ => string.Empty,
    };

    protected virtual string TestName => _isMandatoryTest switch
    {
      true => Text.RepeatabilityAbaMandatory,
      false => Text.RepeatabilityAbaOptional,
      _ => string.Empty,
    };

    /// <summary>
    /// Create a new executor for a ABA Test based on <see cref="RepeatabilityAbaBaseTestActivity"/>
    /// </summary>
    /// <param name="recordService">The record service.</param>
    /// <param name="balance">The balance.</param>
    /// <param name="balanceModeManager">The balance mode manager.</param>
    /// <param name="balanceInfo">The balance information.</param>
    /// <param name="core">The core service.</param>
    /// <param name="weightProvider">The weight provider.</param>
    /// <param name="testSpecificationProvider">The test specification provider.</param>
    /// <param name="customerReportFileHandler">The customer report file handler.</param>
    /// <param name="isMandatoryTest">The test should create a mandatory customer report, if not null.</param>
    public ExternalRepeatabilityAbaBaseTestActivity(
      IRecordService recordService,
      IBalance balance, 
      IBalanceModeManager balanceModeManager, 
      IBalanceInfo balanceInfo, 
      ICore core, 
      IWeightProvider weightProvider,
      ITestSpecificationProvider testSpecificationProvider,
      ICustomerReportFileHandler? customerReportFileHandler = null,
      bool? isMandatoryTest = null)
      : base(recordService, balance, balanceModeManager, balanceInfo, core, weightProvider, testSpecificationProvider)
    {
      _needsCustomerReportEntry = customerReportFileHandler is not null;
      _customerReportFileHandler = customerReportFileHandler;
      _isMandatoryTest = isMandatoryTest;
    }

    protected override async Task RunStateMachine(CancellationToken cancellationToken)
    {
      // Reading and clearing the request in one step means each request acts on at most one pass,
      // and a request the current state does not expect is dropped. Undo is handled before the new
      // weight is read.
      AsyncRequest asyncRequest = AsyncReq;
      AsyncReq = AsyncRequest.None;
      if (asyncRequest == AsyncRequest.Undo)
      {
        RunStateMachine_Undo();
      }

      IWeightSample? currentWeightSample = null;
      bool isInZeroRange = false;
      bool isInLoadRange = false;
      decimal? currentWeightTemperature = null;

      // In ReadyToFinish and SettingsConfirmed no weight is read, so currentWeightSample stays
      // null and both range flags stay false; those states must not use them.
      if ((State != RepeatabilityState.ReadyToFinish) && (State != RepeatabilityState.SettingsConfirmed))
      {
        currentWeightSample = await WeightProvider.GetCurrentWeight(cancellationToken);

        // The temperature is read only for non-approved models. A NullReferenceException leaves it
        // null, and the measurement is then stored without a temperature.
        if (!IsApprovedModel)
        {
          try
          {
            currentWeightTemperature = await Balance.GetLoadCellTemperature(cancellationToken);
          }
          catch (NullReferenceException)
          {
          }
        }

        // Unit.None counts as matching any unit. A unit mismatch takes priority over an invalid
        // reading, so a wrong-unit sample is never also flagged NoValidWeight.
        if ((currentWeightSample.DisplayUnit != Unit.None) && (currentWeightSample.DisplayUnit != RepeatTestSettings.MeasurementUnit))
        {
          ErrorState = ErrorState.WrongBalanceUnit;
        }
        else if (currentWeightSample.Reading == null || currentWeightSample.LoadRange != LoadRange.Normal)
        {
          // A missing reading or any load range other than Normal counts as no valid weight, and
          // both range flags stay false.
          ErrorState = ErrorState.NoValidWeight;
        }
        else
        {
          ErrorState = ErrorState.NoError;

          if (currentWeightSample.Reading is not null)
          { 
            // The tolerance passed is a tenth of the test weight; for example, a 200 g test weight
            // gives 20 g around zero.
            isInZeroRange = currentWeightSample.Reading.IsInRange(Weight.Zero, new Weight(RepeatTestSettings.TestWeight.Gram * 0.1M));
            isInLoadRange = IsWeightInLoadRange(currentWeightSample);
          }
        }
      }

      switch (State)
      {
        case RepeatabilityState.SettingsConfirmed:
          // On confirmation the result is reset from the current settings, the balance mode is
          // switched and the status record is started, all before the user is asked for an empty
          // pan.
          if (asyncRequest == AsyncRequest.ConfirmSettings)
          {
            // Start Repeatability A-B-A Test
            RepAbaTestResult.Reset(RepeatTestSettings.TestWeight, RepAbaTestSettings.ToleranceAba, RepeatTestSettings.MeasurementUnit, RepAbaTestSettings.NumberOfPretestsRequested, RepAbaTestSettings.NumberOfTestsRequested);

            await SwitchBalanceMode(cancellationToken);
            await StartStatusRecord(cancellationToken);
            State = RepeatabilityState.AwaitingPanEmptyConfirmation;
          }

          break;
          
        case RepeatabilityState.AwaitingPanEmptyConfirmation:
          if (asyncRequest == AsyncRequest.ConfirmPanEmpty)
          {
            // ConnectorException sets Error and ReadyToFinish and is then rethrown. A timeout also
            // ends with Error, and cancellation ends with Cancelled; neither of those is rethrown.
            try
            {
              // Zeroing runs on its own token source, so it can be cancelled separately; the
              // registration forwards outer cancellation to it and is disposed before the source.
              using (SubTaskCancellationToken = new CancellationTokenSource())
              {
                State = RepeatabilityState.Zeroing;
                using var registration = cancellationToken.Register(SubTaskCancellationToken.Cancel);
                await Balance.SetBalanceToZeroAsync(SubTaskCancellationToken.Token);
                State = RepeatabilityState.AwaitingEmptyStability;
                // The first measurement slot is opened only after zeroing has succeeded.
                RepAbaTestResult.SetNextMeasurement();
              }
            }
            catch (ConnectorException)
            {
              Result = ExecutorResult.Error;
              State = RepeatabilityState.ReadyToFinish;
              throw;
            }
            catch (TimeoutException)
            {
              Result = ExecutorResult.Error;
              State = RepeatabilityState.ReadyToFinish;
            }
            catch (OperationCanceledException)
            {
              Result = ExecutorResult.Cancelled;
              State = RepeatabilityState.ReadyToFinish;
            }
          }

          break;
          
        case RepeatabilityState.AwaitingEmptyStability:

          // Both conditions are needed: the reading must be inside the zero window and also
          // stable.
          if (isInZeroRange && currentWeightSample.IsStable)
          {
            State = RepeatabilityState.AwaitingTestWeightLoad;
          }

          break;
          
        case RepeatabilityState.AwaitingTestWeightLoad:
          // With auto-start active, the stabilization timer starts as soon as the weight enters
          // the load window. Otherwise the test waits in the second takeover state for a
          // TakeWeight request before starting the timer.
          if (isInLoadRange)
          {
            if (RepAbaTestSettings.AutoStartSelection == EAutoStart.Active)
            {
              // Start stabilization time processing
              StabilizationTimer.Initialize(RepAbaTestSettings.StabilizationTime, 1000);
              State = RepeatabilityState.AwaitingTestWeightTakeoverRequest;
            }
            else
            {
              State = RepeatabilityState.AwaitingTestWeightTakeoverRequest2;
            }
          }

          break;
          
        case RepeatabilityState.AwaitingTestWeightTakeoverRequest:
          // The checks run in order: an invalid weight parks the test, a weight leaving the window
          // sends it back to loading, and only then is a TakeWeight request accepted.
          if (ErrorState == ErrorState.NoValidWeight)
          {
            StabilizationTimer.Stop();
            State = RepeatabilityState.AwaitingTestWeightTakeoverRequestNoValidWeight;
          }
          else if (!isInLoadRange)
          {
            StabilizationTimer.Stop();
            State = RepeatabilityState.AwaitingTestWeightLoad;
          }
          else if (asyncRequest == AsyncRequest.TakeWeight)
          {
            // The value is stored on the next pass, using the sample read during that pass.
            State = RepeatabilityState.TakingMeasurement;
          }

          break;
          
        case RepeatabilityState.AwaitingTestWeightTakeoverRequest2:
          if (!isInLoadRange)
          {
            State = RepeatabilityState.AwaitingTestWeightLoad;
          }
          else if (asyncRequest == AsyncRequest.TakeWeight)
          {
            // Start stabilization time processing
            StabilizationTimer.Initialize(RepAbaTestSettings.StabilizationTime, 1000);
            State = RepeatabilityState.AwaitingTestWeightTakeoverRequest;
          }

          break;
          
        case RepeatabilityState.TakingMeasurement:
          // The stored sample and temperature are the ones read at the top of this pass.
          StabilizationTimer.End();
          RepAbaTestResult.SetMeasurement(currentWeightSample, currentWeightTemperature);
          // An audible signal of 1000 Hz for 500 ms confirms the reading.
          Console.Beep(1000, 500);
          State = RepAbaTestResult.IsMeasurementFinished() ? RepeatabilityState.ReadyToFinish : RepeatabilityState.AwaitingTestWeightUnload;
          if (State == RepeatabilityState.ReadyToFinish)
          {
            // InTolerance maps to Passed and OutOfTolerance maps to Failed; any other TestResult
            // leaves Result unchanged.
            switch (RepeatTestResult.TestResult)
            {
              case TestResult.Passed:
                Result = ExecutorResult.Passed;
                break;

              case TestResult.Failed:
                Result = ExecutorResult.Failed;
                break;

              case TestResult.InTolerance:
                Result = ExecutorResult.Passed;
                break;

              case TestResult.OutOfTolerance:
                Result = ExecutorResult.Failed;
                break;
            }
          }

          break;
          
        case RepeatabilityState.AwaitingTestWeightUnload:
          // The null-forgiving operator holds because this state is not excluded from the weight
          // read at the top of the method.
          if (IsWeightUnloaded(currentWeightSample!))
          {
            State = RepeatabilityState.AwaitingTestWeightLoad;
            RepAbaTestResult.SetNextMeasurement();
          }

          break;
          
        case RepeatabilityState.AwaitingTestWeightTakeoverRequestNoValidWeight:
          if (ErrorState == ErrorState.NoError)
          {
            // The full stabilization time is restarted only while Counter is still above zero;
            // otherwise the timer is left as it was.
            if (StabilizationTimer.Counter > 0)
            {
              // Start stabilization time processing
              StabilizationTimer.Initialize(RepAbaTestSettings.StabilizationTime, 1000);
            }

            State = RepeatabilityState.AwaitingTestWeightTakeoverRequest;
          }

          break;
          
        case RepeatabilityState.ReadyToFinish:
          if (asyncRequest == AsyncRequest.Finish)
          {
            State = RepeatabilityState.Finished;
          }

          break;
      }
    }

    protected virtual bool IsWeightUnloaded(IWeightSample currentWeightSample)
    {
      // The weight counts as unloaded when the reading is at most the test weight minus a tenth of
      // it (180 g for a 200 g test weight), with no error pending.
      return (ErrorState == ErrorState.NoError) && (currentWeightSample != null) && (currentWeightSample.Reading <= RepeatTestSettings.TestWeight - new Weight(RepeatTestSettings.TestWeight.Gram * 0.1M));
    }

    protected virtual bool IsWeightInLoadRange(IWeightSample currentWeightSample)
    {
      // The tolerance is a tenth of the test weight around the test weight, for example 20 g
      // around 200 g.
      return currentWeightSample.Reading.IsInRange(RepeatTestSettings.TestWeight, new Weight(RepeatTestSettings.TestWeight.Gram * 0.1M));
    }

    /// <summary>
    /// Creates the record.
    /// </summary>
    /// <param name="cancellationToken">The cancellation token.</param>
    protected override async Task CreateRecord(CancellationToken cancellationToken)
    {
      // Any failure while building the record is logged and skips the remaining parts.
      // FinishRecord still runs, and the customer report entry is still attempted.
      try
      {
        RecordService.StartRecord(GetType().FullName);
        RecordService.AddConversionDictionary(RecordHelper.ConversionDictionary);

        RecordService.AppendPart(BalanceStartStatus);
        RecordService.AppendPart(AdjustmentStartStatus);

        // The end status is read from the balance now, after the test, to pair with the start
        // status parts appended above.
        var balanceStatus = await RecordHelper.GetBalanceStatusAtEndAsync(Balance, cancellationToken);
        RecordService.AppendPart(balanceStatus);

        var adjustmentStatus = await RecordHelper.GetAdjustmentStatusAtEndAsync(Balance, cancellationToken);
        RecordService.AppendPart(adjustmentStatus);

        var formattedResult = new FormattedResult();

        formattedResult.AppendTitle(new Title() { Key = "Balance:TestSettingsTitle" });
        formattedResult.AppendParameter(new Parameter()
        {
          Key = "Balance:TestWeightTitle",
          Value = FormatWeight(RepeatTestSettings.TestWeight)
        });
        formattedResult.AppendParameter(new Parameter()
        {
          Key = "Balance:Tolerance",
          Value = FormatWeight(RepAbaTestSettings.ToleranceAba)
        });
        formattedResult.AppendParameter(new Parameter()
        {
          Key = "Balance:StabilizationTime",
          Value = RepAbaTestSettings.StabilizationTime + " " + Text.SecondUnit
        });

        formattedResult.AppendParameter(new Parameter()
        {
          Key = "Balance:NoOfNonReportedABAcycles",
          Value = RepAbaTestSettings.NumberOfPretestsRequested.ToString()
        });

        formattedResult.AppendParameter(new Parameter()
        {
          Key = "Balance:NumberOfABAcycles",
          Value = RepAbaTestSettings.NumberOfTestsRequested.ToString()
        });

        formattedResult.AppendParameter(new TranslatableParameter()
        {
          Key = "Balance:Method_",
          Value = EnumToTranslatableKey.GetKey(RepAbaTestSettings.MethodSelection)
        });

        // Virtual hook, so a subclass can change or omit the auto-start row.
        this.AddAutoStartSelectionForRecord(formattedResult);


        formattedResult.AppendTitle(new Title() { Key = "Balance:MeasurementResults" });
        // The seven header keys match the seven values built for each row below.
        formattedResult.AppendTableHeader(new TableHeaderRptAba()
        {
          Keys = new string[] 
          {
            "Balance:Nr",
            "Balance:AReading",
            "Balance:BReading",
            "Balance:Difference",
            "Balance:ActualStdDeviation",
            "Balance:Timestamp",
            "Balance:CellTemperature"

          }
        });

        // Each measurement is cast to RepeatabilityAbaTestMeasurement; any other type throws, and
        // the outer catch then logs it.
        foreach (var measurement in RepeatTestResult.ReadOnlyTestMeasurements)
        {
          var abaMeasurementEntry = (RepeatabilityAbaTestMeasurement)measurement;

          // Missing readings or differences become empty cells. The NA flags put the "Balance:NA"
          // key in place of a value, and the temperature is formatted with two decimals.
          formattedResult.AppendTableRow(new TableRowRptAba()
          {
            Values = new string[]
            {
              measurement.SampleId,
              abaMeasurementEntry.AReading is not null ? FormatWeight(abaMeasurementEntry.AReading?.Reading) : "",
              abaMeasurementEntry.BReading is not null ? FormatWeight(abaMeasurementEntry.BReading?.Reading) : "",
              abaMeasurementEntry.Difference != null ? FormatWeight(abaMeasurementEntry.Difference) : "",
              abaMeasurementEntry.IsActualStdDeviationNa ? "Balance:NA" : abaMeasurementEntry.ActualStdDeviation == null ? "" : FormatWeight(abaMeasurementEntry.ActualStdDeviation),
              measurement.Timestamp?.ToString("T"),
              abaMeasurementEntry.IsTemperatureNa ? "Balance:NA" : string.Format("{0:#.00}°C", abaMeasurementEntry.Temperature)
            }
          });
        }

        formattedResult.AppendTitle(new Title() { Key = "Balance:OverallResultsTitle" });
        formattedResult.AppendParameter(new Parameter()
        {
          Key = "Balance:MeanOfDifferences",
          Value = FormatWeight(RepAbaTestResult.MeanDifference)
        });
        formattedResult.AppendParameter(new Parameter()
        {
          Key = "Balance:MinOfDifferences",
          Value = FormatWeight(RepAbaTestResult.MinDifference)
        });
        formattedResult.AppendParameter(new Parameter()
        {
          Key = "Balance:MaxOfDifferences",
          Value = FormatWeight(RepAbaTestResult.MaxDifference)
        });
        formattedResult.AppendParameter(new Parameter()
        {
          Key = "Balance:StandardDeviation",
          Value = FormatWeight(RepeatTestResult.StandardDeviation)
        });
        formattedResult.AppendParameter(new Parameter()
        {
          Key = "Balance:Tolerance",
          Value = FormatWeight(RepAbaTestResult.ToleranceAba)
        });
        // An Error result is recorded as Timeout, whatever the test result was.
        formattedResult.AppendParameter(new TranslatableParameter()
        {
          Key = "Balance:TestResult",
          Value = EnumToTranslatableKey.GetKey(Result == ExecutorResult.Error ? TestResult.Timeout : RepeatTestResult.TestResult)
        });
        RecordService.AppendPart(formattedResult);
      }
      catch (Exception e)
      {
        Logger.Error(e);
      }

      RecordService.FinishRecord();

      // Failures while writing the customer report are swallowed, so they never affect the
      // finished record.
      if (_needsCustomerReportEntry)
      {
        try
        {
          CreateCustomerReportEntry();
        }
        catch (Exception)
        {
          // ignored
        }
      }
    }

    /// <summary>
    /// Appends the auto-start setting as a translatable parameter; CreateRecord calls it between
    /// the method row and the measurement table.
    /// </summary>
    protected virtual void AddAutoStartSelectionForRecord(FormattedResult formattedResult)
    {
      formattedResult.AppendParameter(new TranslatableParameter()
      {
        Key = "Balance:StartTimerOnWeightDetection",
        Value = EnumToTranslatableKey.GetKey(RepAbaTestSettings.AutoStartSelection)
      });
    }

    private void CreateCustomerReportEntry()
    {
      // The section header carries TestType, TestName and the current Result.
      var report = CreateReportSection();

      var settingsTable = ReportHelper.TableBuilder.createTable(ReportItemId.Settings.ToString(), Text.TestSettingsTitle, Text.Values);
      ReportHelper.TableBuilder.addDataRowToTable((Table)settingsTable, "", Text.Testload, FormatWeight(RepeatTestSettings.TestWeight));
      ReportHelper.TableBuilder.addDataRowToTable((Table)settingsTable, "", Text.StabilizationTime, RepAbaTestSettings.StabilizationTime + " " + Text.SecondUnit);
      report.addChild(ref settingsTable);

      var measurementsTable = ReportHelper.TableBuilder.createTable(ReportItemId.Measurements.ToString(), Text.Measurements, Text.Values, Text.Values);
      // The metadata is twice the number of pretests; for example, 3 pretests give "6".
      measurementsTable.addMetaData("AddtionalPreWeighingRows", (RepAbaTestSettings.NumberOfPretestsRequested * 2).ToString());

      foreach (var measurement in RepeatTestResult.ReadOnlyTestMeasurements)
      {
        var abaMeasurementEntry = (RepeatabilityAbaTestMeasurement)measurement;

        // Each row shows the A reading if present, else the B reading, else an empty string,
        // followed by the difference.
        ReportHelper.TableBuilder.addDataRowToTable((Table)measurementsTable, "", abaMeasurementEntry.SampleId,
           abaMeasurementEntry.AReading is not null ? FormatWeight(abaMeasurementEntry.AReading?.Reading) : (abaMeasurementEntry.BReading is not null ? FormatWeight(abaMeasurementEntry.BReading?.Reading) : string.Empty),
          abaMeasurementEntry.Difference != null ? FormatWeight(abaMeasurementEntry.Difference) : string.Empty);
      }

      report.addChild(ref measurementsTable);

      var resultsTable = ReportHelper.TableBuilder.createTable(ReportItemId.OverallResults.ToString(), Text.OverallResultsTitle, Text.Values);
      ReportHelper.TableBuilder.addDataRowToTable((Table)resultsTable, "", Text.StdDeviationAba, FormatWeight(RepeatTestResult.StandardDeviation));
      ReportHelper.TableBuilder.addDataRowToTable((Table)resultsTable, "", Text.ManufacturerSpecification, FormatWeight(RepAbaTestResult.ToleranceAba));
      // Only Passed is reported as Yes; every other result, including InTolerance, is reported as
      // No.
      ReportHelper.TableBuilder.addDataRowToTable((Table)resultsTable, "", Text.SpecificationMet, RepeatTestResult.TestResult == TestResult.Passed ? Text.Yes : Text.No);
      report.addChild(ref resultsTable);

      _customerReportFileHandler.AddDataToFile(report);
    }

    /// <summary>
    /// On cancel, the report gets a section holding only the header and current Result, with no
    /// tables.
    /// </summary>
    protected override Task OnCancelAsync()
    {
      if (_needsCustomerReportEntry)
      {
        var report = CreateReportSection();
        _customerReportFileHandler.AddDataToFile(report);
      }
      
      // Returns an already completed task, because the work above is synchronous.
      return Task.FromResult(0);
    }

    private Section CreateReportSection()
    {
      return new Section(TestType, TestName, Result.ToString());
    }
  }
}
