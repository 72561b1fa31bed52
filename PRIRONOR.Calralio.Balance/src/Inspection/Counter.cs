/*
 * A named value shown as a counter. Only Clear raises a change notification; Name and Value are
 * plain auto-properties, so bindings are not told when they change.
 */
using PRIRONOR.Calralio.Balance.MinWeigh;

namespace PRIRONOR.Calralio.Balance.Inspection
{
    public class Counter : ObservableObject
    {
        public string Name { get; set; }
        public string Value { get; set; }
        private bool _clear;
        public bool Clear
        {
            get
            {
                return _clear;
            }
            set
            {
                _clear = value;
                RaisePropertyChanged("Clear");
            }
        }
    }
}
