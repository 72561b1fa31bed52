/*
 * Pairs a sequence of checklist items with one shared array of options, both using the select-all
 * aware types.
 */
using System.Collections.Generic;

namespace PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.BaseClasses.Checklist
{
  public interface IChecklistItems
  {
    IEnumerable<IChecklistItemWithCheckAllVisibility> Checklist { get; }

    IChecklistItemOptionWithCheckAllVisibility[] Options { get; }
  }
}
