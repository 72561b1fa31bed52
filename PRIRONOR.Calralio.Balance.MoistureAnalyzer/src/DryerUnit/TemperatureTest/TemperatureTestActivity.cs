using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Activity.Checklist;
using PRIRONOR.Calralio.Balance.MoistureAnalyzer.Properties;
using PRIRONOR.Calralio.Record;

namespace PRIRONOR.Calralio.Balance.MoistureAnalyzer.DryerUnit.TemperatureTest
{
    /// <summary>
    /// Temperature test of the dryer unit in two sub-tests, at 60 °C and at 230 °C: once started, the heater is
    /// switched on to each target in turn and the heating unit temperature read every second until it is within
    /// ±8 °C of the target (that sub-test passes) or the heating time is over (it fails, and the test ends). The
    /// heater is switched off afterwards in any case. The test passes when both sub-tests pass; the record lists each
    /// target with the temperature read.
    /// </summary>
    public class TemperatureTestActivity : ChecklistActivity
    {
        public static readonly decimal[] Targets = { 60M, 230M };

        public const decimal Tolerance = 8M;

        private readonly IBalance _balance;

        public TemperatureTestActivity(IBalance balance, IRecordService recordService)
            : base(ChecklistActivityState.AwaitingStart, recordService)
        {
            _balance = balance ?? throw new ArgumentNullException(nameof(balance));
        }

        public override string Name => MoistureAnalyzerText.TemperatureTestActivityTitle;

        public override IEnumerable<IChecklistItem> Checklist { get; } = Array.Empty<IChecklistItem>();

        /// <summary>
        /// The result is measured, not ticked.
        /// </summary>
        public override IEnumerable<IChecklistItemOption> ChecklistOptions { get; } = Array.Empty<IChecklistItemOption>();

        /// <summary>
        /// The longest time the heater may take to reach a target.
        /// </summary>
        public TimeSpan HeatingTimeout { get; set; } = TimeSpan.FromMinutes(10);

        /// <summary>
        /// The last heating unit temperature of each target (null until read).
        /// </summary>
        public decimal?[] Readings { get; private set; } = new decimal?[Targets.Length];

        protected override void OnReset()
        {
            Readings = new decimal?[Targets.Length];
            RaisePropertyChanged(nameof(Readings));
        }

        protected override async Task OnStartAsync(CancellationToken cancellationToken)
        {
            var balance = (Balance)_balance;
            try
            {
                for (int i = 0; i < Targets.Length && (i == 0 || IsWithinTolerance(i - 1)); i++)
                {
                    await balance.StartHeaterTemperature(Targets[i], cancellationToken);
                    await HeatUpAsync(balance, i, cancellationToken);
                }
            }
            finally
            {
                await balance.StopHeaterTemperature(CancellationToken.None);
            }
        }

        private async Task HeatUpAsync(Balance balance, int index, CancellationToken cancellationToken)
        {
            var end = DateTime.UtcNow + HeatingTimeout;
            while (true)
            {
                Readings[index] = await balance.GetHeatingUnitTemperature(cancellationToken);
                RaisePropertyChanged(nameof(Readings));
                if (IsWithinTolerance(index) || DateTime.UtcNow >= end)
                {
                    return;
                }

                await Task.Delay(1000, cancellationToken);
            }
        }

        private bool IsWithinTolerance(int index)
        {
            return Readings[index].HasValue && Math.Abs(Readings[index].Value - Targets[index]) <= Tolerance;
        }

        protected override ExecutorResult GetExecutorResult()
        {
            return Enumerable.Range(0, Targets.Length).All(IsWithinTolerance) ? ExecutorResult.Passed : ExecutorResult.Failed;
        }

        protected override void AppendChecklistTable(FormattedResult formattedResult)
        {
            for (int i = 0; i < Targets.Length; i++)
            {
                formattedResult.AppendParameter(new Parameter { Key = "MoistureAnalyzer:Target" + (i + 1), Value = Targets[i].ToString(CultureInfo.CurrentCulture) });
                formattedResult.AppendParameter(new Parameter { Key = "MoistureAnalyzer:Sensor" + (i + 1), Value = Readings[i]?.ToString(CultureInfo.CurrentCulture) });
            }

            formattedResult.AppendParameter(new TranslatableParameter { Key = "Balance:Result", Value = GetExecutorResult() == ExecutorResult.Passed ? "MoistureAnalyzer:TemperatureTestResult" : "Balance:ChecklistResultFail" });
        }
    }
}
