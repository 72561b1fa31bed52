/*
 * Gathers checklist test items under a title and builds the option set offered for the checklist.
 */
using PRIRONOR.Calralio.Activity.Checklist;
using System.Collections.Generic;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.ChecklistTest
{
    public interface ITestList : IUniqueExtension
    {
        string Title { get; }
        IEnumerable<IChecklistTestItem> TestList { get; }
        IChecklistItemOption[] CreateOptions();
    }
}
