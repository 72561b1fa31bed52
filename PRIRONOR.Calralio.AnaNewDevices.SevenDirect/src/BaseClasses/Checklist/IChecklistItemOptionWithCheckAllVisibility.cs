/*
 * Checklist option that also raises property change notifications and tells whether a select-all
 * action applies to it.
 */
using System.ComponentModel;
using PRIRONOR.Calralio.Activity.Checklist;

namespace PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.BaseClasses.Checklist
{
  public interface IChecklistItemOptionWithCheckAllVisibility : IChecklistItemOption, INotifyPropertyChanged
  {
    bool CanSelectAll { get; }
  }
}
