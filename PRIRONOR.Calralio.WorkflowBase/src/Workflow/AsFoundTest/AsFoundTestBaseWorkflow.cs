/*
 * Runs an as-found test as one chapter built by the injected chapter factory and tracks whether
 * the operator may finish. InitializeAsync must run first. It creates the QuickTest chapter and
 * subscribes Test_Completed to each item's Completed event. It also caches the chapter's first
 * item as the certificate when that item is a CertificateWorkflowItem. Each completed item
 * re-evaluates the certificate's IsFinal flag and CanFinish, then raises the HasUnsavedData change
 * and the workflow's own Completed event, while CanStartItem uses the same cached certificate to
 * limit which items may start.
 */
using PRIRONOR.Calralio.Workflow;
using PRIRONOR.Calralio.WorkflowBase.Properties;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;

namespace PRIRONOR.Calralio.WorkflowBase.Workflow.AsFoundTest
{
    public abstract class AsFoundTestBaseWorkflow : ObservableObject, IWorkflow
    {
        private readonly IWorkflowTestChapterBaseFactory _testChapterFactory;
        /// <summary>
        /// Null when the first item is not a certificate, and then every certificate branch below
        /// is skipped.
        /// </summary>
        private CertificateWorkflowItem _certificateWorkflowItem;

        #region IWorkflow
        public virtual string Name => WorkflowBaseText.AsFoundTestWorkflowTitle;
        public ObservableCollection<Chapter> Chapters { get; } = new ObservableCollection<Chapter>();
        #endregion

        #region Constructors
        protected AsFoundTestBaseWorkflow(IWorkflowTestChapterBaseFactory testChapterFactory)
        {
            _testChapterFactory = testChapterFactory;
        }
        #endregion

        #region InitializeAsync
        public virtual Task InitializeAsync()
        {
            var aChapter = _testChapterFactory.CreateTestChapter(TestChapterType.QuickTest);

            foreach (var item in aChapter.Items)
            {
                item.Completed += Test_Completed;
            }

            aChapter.Name = Name;
            Chapters.Add(aChapter);

            _certificateWorkflowItem = Chapters.First().Items.First() as CertificateWorkflowItem;

            return Task.FromResult(0);
        }

        protected void Test_Completed(object sender, EventArgs e)
        {
            CanFinish = false;

            if (_certificateWorkflowItem != null)
            {

                // Walks from the last item down to index 1, leaving out the certificate at index
                // 0. IsFinal turns true at the first item with a real result (not None, Cancelled
                // or Skipped) and otherwise ends false. For example, items [certificate, A, B]
                // with B Success stop at i=2 with true. With only the certificate present the loop
                // never runs and IsFinal keeps its value.
                for (int i = Chapters.First().Items.Count - 1; i > 0; i--)
                {
                    if (Chapters.First().Items[i].Result != ExecutorResult.None
               && Chapters.First().Items[i].Result != ExecutorResult.Cancelled
               && Chapters.First().Items[i].Result != ExecutorResult.Skipped)
                    {
                        _certificateWorkflowItem.IsFinal = true;
                        break;
                    }

                    _certificateWorkflowItem.IsFinal = false;
                }

            }

            if (_certificateWorkflowItem != null && _certificateWorkflowItem.CertificatePerformed == true)
            {
                CanFinish = true;
            }
            else
            {
                TestCompletedAdditionalTasks();
            }

            base.RaisePropertyChanged(nameof(HasUnsavedData));
            RaiseCompleted();
        }
        #endregion

        #region ICompletable
        public event EventHandler Completed;

        #region CanFinish
        private bool _canFinish= false;
        public bool CanFinish
        {
            get => _canFinish;
            set
            {
                if (value != _canFinish)
                {
                    _canFinish = value;
                    base.RaisePropertyChanged(nameof(CanFinish));
                }
            }
        }
        #endregion

        #region CanStartItem
        public virtual bool CanStartItem(IWorkflowItem item)
        {
            if (!Chapters.Any(x => x.Items.Contains(item)))
            {
                throw new InvalidOperationException();
            }

            // CertificatePerformed is nullable, so only the certificate item may start while it is
            // true or null, and only an explicit false lets every item start.
            if (_certificateWorkflowItem != null && _certificateWorkflowItem.CertificatePerformed != false)
                return item == _certificateWorkflowItem;
            return true;
        }
        #endregion

        #region RaiseCompleted
        protected void RaiseCompleted()
        {
            Completed?.Invoke(this, EventArgs.Empty);
        }
        #endregion
        #endregion

        #region HasUnsavedData
        public virtual System.Boolean HasUnsavedData => Chapters.Any(chapter => chapter.Items.Any(item => item.HasUnsavedData));
        #endregion

        #region Additional methods
        protected virtual void TestCompletedAdditionalTasks()
        {
            // Optional items never block finishing, while mandatory items need a result other than
            // None, Cancelled or Skipped.
            if (Chapters.First().Items.All(test => !test.IsMandatory || (test.Result != ExecutorResult.None && test.Result != ExecutorResult.Cancelled && test.Result != ExecutorResult.Skipped)))
            {
                CanFinish = true;
            }
        }
        #endregion
    }
}
