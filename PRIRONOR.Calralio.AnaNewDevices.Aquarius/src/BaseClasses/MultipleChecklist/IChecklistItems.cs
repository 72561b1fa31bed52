/*
 * Groups a set of checklist items and their shared options under a resource title key, with a flag
 * for whether that title is shown.
 */
using PRIRONOR.Calralio.Activity.Checklist;
using System.Collections.Generic;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.MultipleChecklist
{
    public interface IChecklistItems : IUniqueExtension
    {
        string TitleNameKey { get; }
        bool ShowTitle { get; }
        IEnumerable<IChecklistItem> Checklist { get; }
        IChecklistItemOption[] Options { get; }
    }
}
