using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Activity;
using PRIRONOR.Calralio.Balance.Properties;

namespace PRIRONOR.Calralio.Balance.BaseClasses.Inspection.Temperature
{
    /// <summary>
    /// Shows the temperatures the balance measures; Update reads them again from the balance
    /// condition.
    /// </summary>
    public abstract class TemperatureBaseActivity : BaseActivity
    {
        private IReadOnlyList<decimal> _temperatures;

        protected TemperatureBaseActivity(IBalance balance, IEventNotifier eventNotifier)
        {
            Balance = balance;
            EventNotifier = eventNotifier;
        }

        public override string Name => Text.DeviceTemperatureTitle;

        protected IBalance Balance { get; }

        protected IEventNotifier EventNotifier { get; }

        public IReadOnlyList<decimal> Temperatures
        {
            get { return _temperatures; }
            private set
            {
                _temperatures = value;
                RaisePropertyChanged();
            }
        }

        public async Task Update()
        {
            var condition = await Balance.GetBalanceCondition(CancellationTokenSource.Token);
            // A balance that measures no temperature (e.g. a compact one) gives none.
            Temperatures = condition.Temperatures?.ToList() ?? new List<decimal>();
        }

        /// <summary>
        /// Reads the temperatures once unless a derived activity already did on activation.
        /// </summary>
        protected override async Task OnActivatedAsync(CancellationToken cancellationToken)
        {
            if (Temperatures == null)
            {
                await Update();
            }
        }

        public void Finish()
        {
            Result = ExecutorResult.Passed;
            RaiseCompleted();
        }
    }
}
