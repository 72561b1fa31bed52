/*
 * Shared MEF factory that builds the chapter for the DPump set-counters workflow. For any
 * testChapterType it makes an AquariusChapter titled with the set/reset counters text. The chapter
 * holds two workflow items in this order: this feature's module-definition activity, then
 * SetCountersActivity from the Aquarius data namespace. Each item comes from the base class's
 * GetWorkflowItem, which also receives the new chapter. The overload that takes finished results
 * returns a new chapter on which nothing is set here.
 */
using System.Collections.Generic;
using System.ComponentModel.Composition;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Workflow;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Data.DPump.SetCounters;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Properties;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.Data.DPump.SetCounters.DefineModules;
using PRIRONOR.Calralio.Workflow;
using PRIRONOR.Calralio.WorkflowBase.Workflow;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.Data.DPump.SetCounters.Data
{
    // Interface is only for MEF
    public interface IDPumpSetCountersTestChapterFactory : IAquariusBaseTestChapterFactory
    {
    }

    [Export(typeof(IAquariusBaseTestChapterFactory))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class DPumpSetCountersTestChapterFactory : AquariusBaseTestChapterFactory, IDPumpSetCountersTestChapterFactory
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="DPumpSetCountersTestChapterFactory"/> class.
        /// </summary>
        /// <param name="activityFactory">The factory for creating workflow activities based on their types.</param>
        [ImportingConstructor]
        public DPumpSetCountersTestChapterFactory(IActivityFactory activityFactory)
            : base(activityFactory)
        {
        }

        #endregion

        #region Methods
        /// <summary>
        /// testChapterType is never read, so every chapter type yields the same two-item chapter.
        /// </summary>
        public override Chapter CreateTestChapter(TestChapterType testChapterType)
        {
            AquariusChapter newChapter = new AquariusChapter();
            newChapter.Name = AquariusText.SetResetCountersTitle;

            // DefineModulesActivity here is the class from the DPump DefineModules namespace, and
            // it is added before the counter step.
            newChapter.AddItem(GetWorkflowItem(typeof(DefineModulesActivity), newChapter));
            newChapter.AddItem(GetWorkflowItem(typeof(SetCountersActivity), newChapter));

            return newChapter;
        }

        public override Chapter CreateTestChapter(Dictionary<object, ExecutorResult> finishedResults)
        {
            return new AquariusChapter();
        }
        #endregion
    }
}
