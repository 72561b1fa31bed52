/*
 * Has the same shape as the select-all checklist collection, but is built on the plain checklist
 * item and option types from Activity.Checklist.
 */
using System.Collections.Generic;
using PRIRONOR.Calralio.Activity.Checklist;

namespace PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.BaseClasses.Checklist.VisualChecksAndCleaning
{
  public interface IVisualChecksAndCleaningList
  {
    IEnumerable<IChecklistItem> Checklist { get; }

    IChecklistItemOption[] Options { get; }
  }
}
