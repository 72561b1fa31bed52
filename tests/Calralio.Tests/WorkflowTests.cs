/*
 * Tests WorkflowExecutable using a ServiceWorkflow of two chapters: Preparation, with one
 * mandatory step, and Test, with mandatory Leveling and optional Calibration. A Steps factory
 * turns each marker type into a Step named after it and keeps the steps it creates. Tests drive
 * the workflow with StartItem, then finish the running step by hand through
 * Created.Last().Complete. The assertions cover which step is marked next, the current path,
 * chapter and workflow results, Back, and the single record written on Finish.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Activity;
using PRIRONOR.Calralio.Workflow;
using Xunit;

namespace PRIRONOR.Calralio.Tests
{
    public class WorkflowTests
    {
        private class Step : BaseActivity
        {
            public Step(string name)
            {
                Name = name;
            }

            public override string Name { get; }

            /// <summary>
            /// Result is set before RaiseCompleted, so whatever handles completion reads the final
            /// result.
            /// </summary>
            public void Complete(ExecutorResult result)
            {
                Result = result;
                RaiseCompleted();
            }
        }

        private class Steps : IActivityFactory
        {
            public List<Step> Created { get; } = new List<Step>();

            /// <summary>
            /// Each created step is kept, so a test can complete the one the workflow just started
            /// through Created.Last().
            /// </summary>
            public IActivity CreateActivity(Type type)
            {
                var step = new Step(type.Name);
                Created.Add(step);
                return step;
            }

            public string GetActivityDisplayName(Type type) => type.Name;
        }

        /// <summary>
        /// Empty marker types; the factory only uses their names as step names.
        /// </summary>
        private class Preparation { }
        private class Leveling { }
        private class Calibration { }

        /// <summary>
        /// A step can start once every mandatory step of the chapters before it has passed.
        /// </summary>
        private class ServiceWorkflow : WorkflowExecutable
        {
            public ServiceWorkflow(IActivityFactory factory, RecordServiceSpy records) : base(records)
            {
                var preparation = new Chapter { Name = "Preparation" };
                preparation.AddItem(new ActivityWorkflowItem(factory, typeof(Preparation), preparation) { IsMandatory = true });
                var test = new Chapter { Name = "Test" };
                test.AddItem(new ActivityWorkflowItem(factory, typeof(Leveling), test) { IsMandatory = true });
                test.AddItem(new ActivityWorkflowItem(factory, typeof(Calibration), test, "Optional calibration"));
                Chapters = new ObservableCollection<Chapter> { preparation, test };
                DashBoard = new Step("Dashboard");
            }

            public override string Name => "Service";

            public override bool HasUnsavedData => false;

            /// <summary>
            /// Finishing needs every chapter Passed; the setter ignores writes, so the value always
            /// comes from the chapters.
            /// </summary>
            public override bool CanFinish { get => Chapters.All(c => c.Result == ExecutorResult.Passed); protected set { } }

            public override bool CanStartItem(IWorkflowItem item)
            {
                // For Leveling, TakeWhile yields Preparation only, so it can start once
                // Preparation's mandatory step has passed. For Preparation itself the sequence is
                // empty and All returns true.
                return Chapters.TakeWhile(c => c != item.Chapter).All(c => c.MandatoryItems.All(i => i.Result == ExecutorResult.Passed));
            }
        }

        [Fact]
        public async Task WorkflowWalksItsChaptersStepByStep()
        {
            var factory = new Steps();
            var records = new RecordServiceSpy();
            var workflow = new ServiceWorkflow(factory, records);
            await workflow.InitializeAsync();
            var preparation = workflow.Chapters[0].Items[0];
            var leveling = workflow.Chapters[1].Items[0];
            var calibration = workflow.Chapters[1].Items[1];

            Assert.True(preparation.IsNext);
            // The path joins the workflow name and the current activity's name with " / ".
            Assert.Equal("Service / Dashboard", workflow.CurrentPath);
            Assert.False(workflow.CanBack);

            workflow.StartItem(preparation);
            Assert.Equal("Service / Preparation", workflow.CurrentPath);
            factory.Created.Last().Complete(ExecutorResult.Passed);

            // Back on the dashboard; the second chapter is open now and its last step is marked.
            Assert.Equal("Dashboard", workflow.CurrentActivity.Name);
            Assert.Equal(ExecutorResult.Passed, workflow.Chapters[0].Result);
            Assert.Equal(new[] { false, false, true }, new[] { preparation.IsNext, leveling.IsNext, calibration.IsNext });
            Assert.Equal("Optional calibration", calibration.Name);

            workflow.StartItem(leveling);
            factory.Created.Last().Complete(ExecutorResult.Passed);
            Assert.Equal(ExecutorResult.Passed, workflow.Chapters[1].Result);
            // Both chapters are now Passed, which is the only condition CanFinish checks.
            Assert.True(workflow.CanFinish);

            workflow.Finish();
            Assert.Equal(ExecutorResult.Passed, workflow.Result);
            // Finishing is expected to start exactly one record, typed with the workflow's full
            // type name.
            Assert.Equal(typeof(ServiceWorkflow).FullName, records.Types.Single());
        }

        [Fact]
        public async Task ChapterResultsFollowTheirStepsAndBackCancelsTheRunningStep()
        {
            var factory = new Steps();
            var workflow = new ServiceWorkflow(factory, new RecordServiceSpy());
            await workflow.InitializeAsync();
            var test = workflow.Chapters[1];

            // A chapter whose steps have not run is expected to report NotAvailable.
            Assert.Equal(ExecutorResult.NotAvailable, test.Result);
            workflow.StartItem(test.Items[1]);
            factory.Created.Last().Complete(ExecutorResult.Passed);
            // The optional step passed, the mandatory one has not run.
            Assert.Equal(ExecutorResult.NotAvailable, test.Result);
            workflow.StartItem(test.Items[0]);
            // A failed mandatory step is expected to make the chapter Failed.
            factory.Created.Last().Complete(ExecutorResult.Failed);
            Assert.Equal(ExecutorResult.Failed, test.Result);

            workflow.StartItem(test.Items[0]);
            Assert.True(workflow.CanBack);
            // Back is expected to cancel the step just started and return to the dashboard.
            await workflow.BackAsync();
            Assert.Equal("Dashboard", workflow.CurrentActivity.Name);
            // StartItem is expected to reject a CertificateWorkflowItem with
            // NotSupportedException.
            Assert.Throws<NotSupportedException>(() => workflow.StartItem(new CertificateWorkflowItem(test)));
        }
    }
}
