/*
 * Exposes the two checklist halves of the moisture analyzer inspection to the view and offers one
 * command per half that sets the same option on every editable item of that half. Both commands
 * are re-queried whenever the activity reports a State change, so bound controls can follow the
 * activity's state.
 */
using System.ComponentModel;
using System.Collections.Generic;
using System.Linq;
using PRIRONOR.Calralio.Activity.Checklist;
using Prism.Commands;

namespace PRIRONOR.Calralio.Balance.MoistureAnalyzer.Checklist.Inspection
{
    public class InspectionActivityViewModel : PRIRONOR.Calralio.Balance.Checklist.Inspection.InspectionActivityViewModel
    {
        public DelegateCommand<IChecklistItemOption> VisualInspectionCheckAllCommand { get; }
        public DelegateCommand<IChecklistItemOption> InternalInspectionCheckAllCommand { get; }

        public InspectionActivityViewModel(InspectionActivity activity) : base(activity)
        {
            VisualInspectionCheckAllCommand = new DelegateCommand<IChecklistItemOption>(VisualInspectionCheckAll);
            InternalInspectionCheckAllCommand = new DelegateCommand<IChecklistItemOption>(InternalInspectionCheckAll);
            activity.PropertyChanged += _activity_PropertyChanged;
        }

        private void _activity_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(Activity.State) || e.PropertyName == "")
            {
                VisualInspectionCheckAllCommand.RaiseCanExecuteChanged();
                InternalInspectionCheckAllCommand.RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// The cast needs Activity to be the InspectionActivity of this namespace, the type the
        /// constructor takes.
        /// </summary>
        public IEnumerable<IChecklistItem> VisualInspectionChecklist => ((InspectionActivity) Activity).VisualInspectionChecklist;

        public IEnumerable<IChecklistItem> InternalInspectionChecklist => ((InspectionActivity) Activity).InternalInspectionChecklist;

        /// <summary>
        /// Matches by option Name, not by instance, so the option passed from the view may come
        /// from any item; Single throws if an editable item has no option with that name or more
        /// than one. Items that are not editable keep their choice.
        /// </summary>
        public void VisualInspectionCheckAll(IChecklistItemOption option)
        {
            foreach (var item in VisualInspectionChecklist)
            {
                if (item.IsEditable)
                {
                    item.Options.Single(o => o.Name == option.Name).IsChecked = true;
                }
            }
        }

        public void InternalInspectionCheckAll(IChecklistItemOption option)
        {
            foreach (var item in InternalInspectionChecklist)
            {
                if (item.IsEditable)
                {
                    item.Options.Single(o => o.Name == option.Name).IsChecked = true;
                }
            }
        }
    }
}
