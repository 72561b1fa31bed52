using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Activity.Checklist;
using PRIRONOR.Calralio.Balance.MoistureAnalyzer.Properties;
using PRIRONOR.Calralio.Record;

namespace PRIRONOR.Calralio.Balance.MoistureAnalyzer.DryerUnit.CoolDownDryerUnit
{
    /// <summary>
    /// Lets the dryer unit cool down before the temperature tests: once started, the heating unit temperature is read
    /// every second (CurrentTemperature) until it has come down to the ambient range of the reference resistor
    /// adjustment (50 °C at most); then the technician confirms the cool down.
    /// </summary>
    public class CoolDownDryerUnitActivity : ChecklistActivity
    {
        /// <summary>
        /// The heating unit counts as cooled down at this temperature or below, in degrees Celsius.
        /// </summary>
        public const decimal CooledDownTemperature = 50M;

        private readonly IBalance _balance;
        private ChecklistItem[] _items;
        private decimal? _currentTemperature;

        public CoolDownDryerUnitActivity(IBalance balance, IRecordService recordService)
            : base(ChecklistActivityState.AwaitingStart, recordService)
        {
            _balance = balance ?? throw new ArgumentNullException(nameof(balance));
        }

        public override string Name => MoistureAnalyzerText.CoolDownDryerUnitActivityTitle;

        public override IEnumerable<IChecklistItem> Checklist => _items;

        /// <summary>
        /// The instructions to follow while the unit cools down (no result to tick).
        /// </summary>
        public IEnumerable<IChecklistItem> ChecklistAux { get; } = new[]
        {
            new ChecklistItem("A)", "LetDryerUnitToCoolDown", "MoistureAnalyzer:LetDryerUnitToCoolDown", Array.Empty<IChecklistItemOption>(), false),
            new ChecklistItem("B)", "EnsureDryerUnitIsCooledDown", "MoistureAnalyzer:EnsureDryerUnitIsCooledDown", Array.Empty<IChecklistItemOption>(), false)
        };

        public override IEnumerable<IChecklistItemOption> ChecklistOptions => CreateOptions();

        public decimal? CurrentTemperature
        {
            get => _currentTemperature;
            private set
            {
                _currentTemperature = value;
                RaisePropertyChanged(nameof(CurrentTemperature));
            }
        }

        private static IChecklistItemOption[] CreateOptions()
        {
            return new IChecklistItemOption[]
            {
                new ChecklistItemOption { Name = "Balance:ChecklistResultPass", RelatedResult = ExecutorResult.Pass },
                new ChecklistItemOption { Name = "Balance:ChecklistResultFail", RelatedResult = ExecutorResult.Fail }
            };
        }

        protected override void OnReset()
        {
            _items = new[] { new ChecklistItem("A)", "CoolDownDryerUnitResult", "MoistureAnalyzer:CoolDownDryerUnitResult", CreateOptions(), true) };
            CurrentTemperature = null;
        }

        protected override async Task OnStartAsync(CancellationToken cancellationToken)
        {
            while (true)
            {
                CurrentTemperature = await ((Balance)_balance).GetHeatingUnitTemperature(cancellationToken);
                if (CurrentTemperature <= CooledDownTemperature)
                {
                    return;
                }

                await Task.Delay(1000, cancellationToken);
            }
        }
    }
}
