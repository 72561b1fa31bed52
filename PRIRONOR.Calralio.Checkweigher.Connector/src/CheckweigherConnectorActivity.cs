using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Activity;
using PRIRONOR.Calralio.Checkweigher.Properties;
using PRIRONOR.Calralio.Connector;

namespace PRIRONOR.Calralio.Checkweigher
{
    /// <summary>
    /// An activity for connecting to a checkweigher.
    /// </summary>
    public class CheckweigherConnectorActivity : BaseActivity
    {
        private readonly ICore _core;
        private readonly CheckweigherConnector _connector;

        /// <summary>
        /// Creates an instance of the <see cref="CheckweigherConnectorActivity"/>.
        /// </summary>
        /// <param name="core">The <see cref="ICore"/> app.</param>
        public CheckweigherConnectorActivity(ICore core)
        {
            _core = core;
            _connector = core.Connectors.Single(c => c.GetType().Name == nameof(CheckweigherConnector)) as CheckweigherConnector;
            if (_connector == null)
            {
                throw new InvalidOperationException();
            }
        }

        /// <inheritdoc />
        public override string Name => string.Format(CheckweigherConnectorText.ConnectToCheckweigher, "checkweigher");

        /// <summary>
        /// Gets the <see cref="CoreState"/>.
        /// </summary>
        public CoreState CoreState => _core.CoreState;

        /// <summary>
        /// Gets the configuration.
        /// </summary>
        public LanConfiguration Configuration => _connector.Configuration as LanConfiguration;

        /// <inheritdoc />
        protected override Task OnActivateAsync(CancellationToken cancellationToken)
        {
            _core.CoreStateChanged += _core_CoreStateChanged;
            return base.OnActivateAsync(cancellationToken);
        }

        /// <inheritdoc />
        protected override void OnDeactivate()
        {
            _core.CoreStateChanged -= _core_CoreStateChanged;
            base.OnDeactivate();
        }

        private void _core_CoreStateChanged(object sender, EventArgs e)
        {
            if (_core.CoreState == CoreState.Connected)
            {
                RaiseCompleted();
            }

            RaisePropertyChanged(nameof(CoreState));
        }

        /// <summary>
        /// Saves the configuration and connects to the device.
        /// </summary>
        public async Task Connect()
        {
            Configuration.Save();
            await _core.ConnectAsync(CancellationToken.None, _connector);
        }
    }
}
