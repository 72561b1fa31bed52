/*
 * Holds one counter's name, value and clear mark; only Clear raises change notification, which the
 * clear-counter view model listens to.
 */
namespace PRIRONOR.Calralio.Balance.MoistureAnalyzer.Inspections.ClearCounter
{
    public class Counter : ObservableObject
    {
        #region Properties

        public string Name { get; set; }

        public string Value { get; set; }

        private bool _clear;
        public bool Clear
        {
            get => _clear;
            set
            {
                _clear = value;
                 RaisePropertyChanged(nameof(Clear));
            }
        }
        #endregion Properties
    }
}
