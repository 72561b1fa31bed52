/*
 * Exposes a read-only observable collection of issues together with two flags, one for warnings
 * and one for errors.
 */
using System.Collections.ObjectModel;

namespace PRIRONOR.Calralio.Activity
{
    /// <summary>
    /// Summary description for IPendingIssueProvider.
    /// </summary>
    public interface IPendingIssueProvider
    {
        ReadOnlyObservableCollection<Issue> Issues { get; }
        bool HasWarnings { get; }
        bool HasErrors { get; }
    }
}
