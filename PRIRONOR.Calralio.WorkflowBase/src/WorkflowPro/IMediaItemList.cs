/*
 * Groups media items under a title, with a flag for whether the whole list is visible.
 */
using System.Collections.Generic;
using PRIRONOR.Calralio.Localization;

namespace PRIRONOR.Calralio.WorkflowBase.WorkflowPro
{
    public interface IMediaItemList
    {
        string Title { get; }
        IReadOnlyList<IMediaItem> MediaItems { get; }
        bool IsVisibleList { get; }
    }
}
