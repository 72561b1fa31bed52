/*
 * Observable entry for one terminal test: a fixed label and test type, plus a status that starts
 * as NotRun, can only be set within the assembly, and notifies only when it actually changes.
 */
using PRIRONOR.Calralio.Style.Controls;

namespace PRIRONOR.Calralio.Balance.MoistureAnalyzer.TerminalTest
{
    public class TestItem : ObservableObject
    {
        private ItemStatus _status = ItemStatus.NotRun;

        public TestItem(string label, TestType type)
        {
            Label = label;
            Type = type;
        }

        public string Label { get; }

        public ItemStatus Status
        {
            get => _status;
            internal set
            {
                if (value == _status)
                {
                    return;
                }

                _status = value;
                RaisePropertyChanged(nameof(Status));
            }
        }

        public TestType Type { get; }
    }
}
