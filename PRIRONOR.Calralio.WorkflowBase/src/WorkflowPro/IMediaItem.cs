/*
 * Describes a document entry in a media list: its name, key and path, its visibility and
 * availability flags, and two commands that open it, one of them by path.
 */
using Prism.Commands;
using PRIRONOR.Calralio.Workflow;
using System.Windows;

namespace PRIRONOR.Calralio.WorkflowBase.WorkflowPro
{
    public interface IMediaItem
    {
        string DocumentName { get; }
        string DocumentKey { get; }
        string DocumentPath { get; }
        bool IsVisible { get; }
        DelegateCommand OpenCommand { get; }
        DelegateCommand OpenWithPathCommand { get; }
        bool IsDocumentAvailable { get; }
        bool IsLinkAvailable { get; }
    }
}
