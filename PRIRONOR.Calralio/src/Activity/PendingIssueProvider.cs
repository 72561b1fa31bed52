/*
 * Holds a list of pending issues and reports whether any are warnings or errors. Issues are
 * exposed through a read-only observable wrapper over the same collection, so observers see
 * additions, removals and clears.
 */
using System.Collections.ObjectModel;
using System.Linq;

namespace PRIRONOR.Calralio.Activity
{
    public class PendingIssueProvider : IPendingIssueProvider
    {
        private readonly ObservableCollection<Issue> _issues = new ObservableCollection<Issue>();

        private ReadOnlyObservableCollection<Issue> _readOnlyIssues;

        public ReadOnlyObservableCollection<Issue> Issues
        {
            get
            {
                if (_readOnlyIssues == null)
                {
                    // Created on first access and reused afterwards.
                    _readOnlyIssues = new ReadOnlyObservableCollection<Issue>(_issues);
                }

                return _readOnlyIssues;
            }
        }

        public bool HasWarnings => _issues.Any(i => i.IssueCategory == IssueCategory.Warning);

        public bool HasErrors => _issues.Any(i => i.IssueCategory == IssueCategory.Error);

        public void ClearIssues()
        {
            _issues.Clear();
        }

        public void AddIssue(Issue issue)
        {
            // Issue does not override Equals, so Contains compares references: adding the same
            // object twice is ignored, but two separate Issue objects with identical text are both
            // added.
            if (!_issues.Contains(issue))
            {
                _issues.Add(issue);
            }
        }

        public void RemoveIssue(Issue issue)
        {
            _issues.Remove(issue);
        }
    }
}
