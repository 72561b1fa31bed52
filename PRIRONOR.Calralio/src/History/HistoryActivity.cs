/*
 * Base for history activities: it holds the history provider, exposes the provider's item
 * collection and, on activation, has the provider read its history. A ConnectorException during
 * that read becomes ConnectionRequiredException, and Finish signals completion through the base
 * activity.
 */
using System;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Connector;

namespace PRIRONOR.Calralio.History
{
    public abstract class HistoryActivity : Activity.BaseActivity
    {
        private readonly IHistoryProvider _historyProvider;

        public abstract override string Name { get; }

        protected IHistoryProvider HistoryProvider
        {
            get { return _historyProvider; }
        }

        [SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors", Justification = "Property Name is only a string litteral used for localization.")]
        public HistoryActivity(IHistoryProvider historyProvider)
        {
            // A null provider is rejected here so every member can use it without further checks.
            if (historyProvider == null)
            {
                throw new ArgumentNullException("historyProvider");
            }

            _historyProvider = historyProvider;
        }

        public ObservableCollection<IHistoryItem> HistoryItems
        {
            // Returns the provider's collection reference itself, not a copy, so what the provider
            // adds or clears shows up here.
            get { return _historyProvider.HistoryItems; }
        }

        [SuppressMessage("Microsoft.DokuCop.CodeProject", "D4203AsyncMethods", Justification = "Used from base class."), SuppressMessage("Microsoft.Usage", "CA2201:DoNotRaiseReservedExceptionTypes", MessageId = "PRIRONOR.Calralio.Connector.ConnectionRequiredException", Justification = "ConnectionRequiredException is actually thrown.")]
        protected override async Task OnActivateAsync(CancellationToken cancellationToken)
        {
            try
            {
                await _historyProvider.ReadHistoryAsync(cancellationToken);
            }
            catch (ConnectorException)
            {
                // The original exception is not passed on; only its type decides the outcome, and
                // other exceptions propagate unchanged.
                throw new ConnectionRequiredException();
            }
        }

        public void Finish()
        {
            RaiseCompleted();
        }
    }
}
