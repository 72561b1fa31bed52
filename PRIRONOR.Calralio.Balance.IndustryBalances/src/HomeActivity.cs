/*
 * Home screen activity for industry balances. On activation it requires the core to be in the Busy
 * state, then reads instrument type, TDNR, software version, model name and serial number from
 * IndustryBalancesState one after another. It stores each in a property, and base activation runs
 * last. Every property setter except ModelName raises PropertyChanged, which HomeActivityViewModel
 * relays to the view. The same IndustryBalancesState instance is given to the base class and kept
 * locally for these reads.
 */
namespace PRIRONOR.Calralio.Balance.IndustryBalances
{
    using System.Threading;
    using System.Threading.Tasks;

    using Home;

    public class HomeActivity : Balance.Home.HomeActivity
    {
        #region Constructor

        public HomeActivity(ICore core, IndustryBalancesState industryBalancesState)
            : base(core, industryBalancesState)
        {
            _core = core;
            _industryBalancesState = industryBalancesState;
        }

        #endregion

        #region Public Properties

        public override string Name
        {
            // Always an empty string, whatever the base class would return.
            get { return ""; }
        }

        public string SerialNumber
        {
            get { return _serialNumber; }
            set
            {
                _serialNumber = value;
                RaisePropertyChanged("SerialNumber");
            }
        }

        public string InstrumentType
        {
            get { return _instrumentType; }
            set
            {
                _instrumentType = value;
                RaisePropertyChanged("InstrumentType");
            }
        }

        public string Tdnr
        {
            get { return _tdnr; }
            set
            {
                _tdnr = value;
                RaisePropertyChanged("Tdnr");
            }
        }

        public string SwVersion
        {
            get { return _swVersion; }
            set
            {
                _swVersion = value;
                RaisePropertyChanged("SwVersion");
            }
        }

        /// <summary>
        /// Unlike the other properties, setting this raises no PropertyChanged. A change here alone
        /// does not reach HomeActivityViewModel.
        /// </summary>
        public string ModelName
        {
            get { return _modelName; }
            set
            {
                _modelName = value;
            }
        }

        #endregion


        #region Protected Methods

        /// <summary>
        /// The reads run in sequence, each awaited before the next. A failure or cancellation in
        /// any read stops activation before base.OnActivateAsync runs, and only the properties
        /// assigned so far keep their new values.
        /// </summary>
        protected override async Task OnActivateAsync(CancellationToken cancellationToken)
        {
            // Any core state other than Busy ends activation with ConnectionRequiredException
            // before any instrument command is sent.
            if (_core.CoreState != CoreState.Busy)
                throw new ConnectionRequiredException();

            InstrumentType = await _industryBalancesState.GetInstrumentType(cancellationToken);
            Tdnr = await _industryBalancesState.GetTdnr(cancellationToken);
            SwVersion = await _industryBalancesState.GetSwVersion(cancellationToken);
            ModelName = await _industryBalancesState.GetModelNameAsync(cancellationToken);
            SerialNumber = await _industryBalancesState.GetSerialNumberAsync(cancellationToken);

            // Base activation runs only after all five values are set.
            await base.OnActivateAsync(cancellationToken);
        }


        #endregion

        #region Private Fields

        private readonly ICore _core;
        private readonly IndustryBalancesState _industryBalancesState;
        private string _serialNumber;
        private string _instrumentType;
        private string _tdnr;
        private string _swVersion;
        private string _modelName;

        #endregion
    }
}
