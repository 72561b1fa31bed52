/*
 * Runs a sensitivity adjustment with user-supplied external weights on AxWindowMC balances.
 * RunAsync sets the balance mode, copies the conventional weight into the adjustment, records
 * start status and executes the adjustment. It then waits on a semaphore until Reset releases it
 * or the run is cancelled, and writes a record if the run completed or saving was requested. Reset
 * shares the semaphore, the sub-task token source and State with RunAsync, and uses State to
 * decide whether to cancel the run or let it finish.
 */
using System;
using System.Globalization;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Balance.Adjustment.Sensitivity.ExternalUserSensitivity;
using PRIRONOR.Calralio.Balance.BaseClasses.Sensitivity.Adjustment;
using PRIRONOR.Calralio.Balance.BaseClasses.Sensitivity.Adjustment.ExternalSensitivity;
using PRIRONOR.Calralio.Balance.Record;
using PRIRONOR.Calralio.Balance.Specification;
using PRIRONOR.Calralio.Balance.Weighing;
using PRIRONOR.Calralio.Connector;
using PRIRONOR.Calralio.Logging;
using PRIRONOR.Calralio.Record;
using PRIRONOR.Calralio.Style.Controls;

namespace PRIRONOR.Calralio.Balance.TigrisBalances.AxWindowMC.Adjustment.Sensitivity.ExternalUser
{
  public class ExternalUserSensitivityAdjustmentActivity : PRIRONOR.Calralio.Balance.Adjustment.Sensitivity.ExternalUserSensitivity.ExternalUserSensitivityAdjustmentActivity
  {
    /// <summary>
    /// Created on first access and kept in _settings, so every later call returns the same
    /// range-checked AxWindowMC settings.
    /// </summary>
    public override PRIRONOR.Calralio.Balance.BaseClasses.Sensitivity.Adjustment.ExternalSensitivity.ExternalSensitivityAdjustmentSettings Settings => this._settings ??= new ExternalService.ExternalSensitivityAdjustmentSettings();
    
    public ExternalUserSensitivityAdjustmentActivity(IBalance balance, IExtUserSensitivityAdjustment adjustment,
      IBalanceModeManager balanceModeManager, ITestSpecificationProvider testSpecificationProvider,
      IRecordService recordService, ICore core)
      : base(balance, adjustment, balanceModeManager, testSpecificationProvider, recordService, core)
    {

    }

    protected override async Task RunAsync(CancellationToken cancellationToken)
    {
      this.State = SensitivityAdjustmentState.ExecutorBusy;
      try
      {
        await this.Adjustment.EnsureModeAsync(cancellationToken);
      }
      catch (ConnectorException e)
      {
        var l = new Logger();
        l.Debug(e);
        // A run still in ExecutorBusy is rolled back to NotStarted; other states are left as
        // they are.
        if(this.State == SensitivityAdjustmentState.ExecutorBusy)
        {
          this.State = SensitivityAdjustmentState.NotStarted;
          this.ErrorState = Calralio.Balance.BaseClasses.Sensitivity.Adjustment.ErrorState.BalanceControlFailed;
        }
        throw;
      }
      catch (Exception ex)
      {
        var l = new Logger();
        l.Debug(ex);
        // Any other failure, cancellation included, returns the activity to Idle; a cancellation
        // leaves ErrorState untouched.
        this.State = SensitivityAdjustmentState.Idle;
        if (!(ex is OperationCanceledException))
        {
          this.ErrorState = Calralio.Balance.BaseClasses.Sensitivity.Adjustment.ErrorState.BalanceControlFailed;
        }

        throw;
      }

      // The adjustment is driven by the conventional weight, not by the ReferenceWeight setting.
      this.Adjustment.ReferenceWeight = this.Settings.ConventionalWeight;

      _asyncRequest = AsyncRequest.None;
      this.Result = ExecutorResult.None;
      this.ResultString = string.Empty;
      this.ErrorState = Calralio.Balance.BaseClasses.Sensitivity.Adjustment.ErrorState.None;
      this.StepLogs.Clear();
      _semaphore = new SemaphoreSlim(0);
      try
      {
        // The nested token source lets Reset cancel this run alone, while the registration
        // forwards a cancellation of the outer token to it.
        using (this._subTaskCancellationToken = new CancellationTokenSource())
        using (cancellationToken.Register(this._subTaskCancellationToken.Cancel))
        {
          this._startCondition = await RecordHelper.GetBalanceStatusAtStartAsync(this._balance, cancellationToken);
          this._startAdjustmentCondition = await RecordHelper.GetAdjustmentStatusAtStartAsync(this._balance, cancellationToken);
          // Returning here still disposes the semaphore in finally but skips the record step at
          // the end.
          if (_subTaskCancellationToken.IsCancellationRequested)
            return;
          await this.Adjustment.Execute(this._subTaskCancellationToken.Token);
          if (!string.IsNullOrWhiteSpace(this.Adjustment.ResultString))
          {
            var numberDecimalSeparator = CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;
            // Replaces the point with the current culture's decimal separator and appends a
            // percent sign; for example, 0.05 becomes 0,05 % under a comma culture.
            this.ResultString = this.Adjustment.ResultString.Replace(".", numberDecimalSeparator) + " %";
          }
          this.Result = this.Adjustment.Result;
          // Success, Warning, Interrupted and specification failures go through NewStateHandler;
          // any other result sets RemoveWeight directly.
          if (this.Result == ExecutorResult.Success
              || this.Result == ExecutorResult.Warning
              || this.Result == ExecutorResult.Interrupted
              || (this.Result == ExecutorResult.Error
                  && this.Adjustment.ErrorType() == Calralio.Balance.BaseClasses.Sensitivity.Adjustment.EErrorType.SpecificationFailed))
          {
            NewStateHandler(SensitivityAdjustmentState.RemoveWeight);
          }
          else
          {
            this.State = SensitivityAdjustmentState.RemoveWeight;
          }
          // The semaphore starts at zero, so the run is held here until Reset releases it or the
          // sub-token is cancelled.
          await _semaphore.WaitAsync(this._subTaskCancellationToken.Token);
        }
      }
      catch (OperationCanceledException)
      {
        // Only an outer cancellation counts as Interrupted and Completed. A sub-token cancelled by
        // Reset marks an Error instead, and in both cases the exception is swallowed.
        if (cancellationToken.IsCancellationRequested)
        {
          this.Result = ExecutorResult.Interrupted;
          this.State = SensitivityAdjustmentState.Completed;
        }
        else
        {
          this.Result = ExecutorResult.Error;
        }
      }
      catch (Exception)
      {
        if (cancellationToken.IsCancellationRequested)
        {
          this.Result = ExecutorResult.Interrupted;
          this.State = SensitivityAdjustmentState.Completed;
        }
        else
        {
          this.Result = ExecutorResult.None;
          this.State = SensitivityAdjustmentState.NotStarted;
          this.ErrorState = Calralio.Balance.BaseClasses.Sensitivity.Adjustment.ErrorState.BalanceControlFailed;
        }
        throw;
      }
      finally
      {
        _semaphore?.Dispose();
        this._semaphore = null;
      }

      // Completed also covers an outer cancellation, so an interrupted run is recorded and
      // reported too.
      if (this.State == SensitivityAdjustmentState.Completed)
      {
        await this.CreateRecord(cancellationToken);
        this.RaiseCompleted();
      }
      else if (_asyncRequest == AsyncRequest.SaveInformation)
      {
        await this.CreateRecord(cancellationToken);
      }
    }

    public override void Reset()
    {
      if (this.State == SensitivityAdjustmentState.NotStarted)
      {
        this._pendingIssueProvider.ClearIssues();
        this.Settings.ResetToDefaults();
        return;
      }

      // In RemoveWeight the run is only waiting, so the semaphore release below ends it normally
      // instead of cancelling it.
      if (this.State != SensitivityAdjustmentState.RemoveWeight)
      {
        try
        {
          // Cancel can throw, for example ObjectDisposedException once the run's using block has
          // disposed the source; such errors are only logged.
          this._subTaskCancellationToken?.Cancel();
        }
        catch (Exception e)
        {
          Logger l = new Logger();
          l.Debug(e.Message);
        }
      }

      this.State = SensitivityAdjustmentState.Idle;
      this._semaphore?.Release();

      // State is checked again after the release, which can resume the waiting run; only an
      // activity that is still Idle goes back to NotStarted with default settings.
      if (this.State == SensitivityAdjustmentState.Idle)
      {
        this.State = SensitivityAdjustmentState.NotStarted;
        this.Settings.ResetToDefaults();
      }
    }
  }
}
