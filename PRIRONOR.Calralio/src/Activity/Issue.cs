/*
 * Immutable pairing of an issue category with a description, stored and counted by
 * PendingIssueProvider.
 */
namespace PRIRONOR.Calralio.Activity
{
    public class Issue
    {
        public Issue(IssueCategory issueCategory, string description)
        {
            this.IssueCategory = issueCategory;
            this.Description = description;
        }

        public IssueCategory IssueCategory { get; }

        public string Description { get; }
    }
}
