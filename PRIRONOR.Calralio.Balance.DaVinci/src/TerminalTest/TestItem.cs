/*
 * One row of the terminal test list: a fixed label and test type plus a status that starts
 * NotStarted, can be set only within this assembly, and raises PropertyChanged only on an actual
 * change.
 */
using PRIRONOR.Calralio.Sics;
using PRIRONOR.Calralio.Style.Controls;

namespace PRIRONOR.Calralio.Balance.DaVinci.TerminalTest
{ 
    public class TestItem : ObservableObject
    {
        private ItemStatus _status = ItemStatus.NotStarted;

        public TestItem(string label, TestType type)
        {
            Label = label;
            Type = type;
        }

        public string Label { get; }

        public ItemStatus Status
        {
            get { return _status; }
            internal set
            {
                if (value != _status)
                {
                    _status = value;
                    RaisePropertyChanged("Status");
                }
            }
        }

        public TestType Type { get; }
    }
}
