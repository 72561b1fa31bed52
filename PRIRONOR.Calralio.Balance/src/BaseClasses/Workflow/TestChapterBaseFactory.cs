/*
 * Builds the chapters of the balance workflows. The test chapter holds four external tests. An
 * adjustment chapter is built either from a set of test results or from the balance's reported
 * adjustment states. Every item is made through GetWorkflowItem from an activity type, the chapter
 * it joins and a mandatory flag. Results are matched to activity types by comparing each item's
 * Name with the activity factory's display name. The adjustments follow one fixed chain:
 * eccentricity, then linearity, then the sensitivity adjustments, which are internal or external
 * depending on the built-in weights. Families swap single activities by overriding the virtual
 * getters.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PRIRONOR.Calralio.Balance.Adjustment.Eccentricity;
using PRIRONOR.Calralio.Balance.Adjustment.Linearity;
using PRIRONOR.Calralio.Balance.Adjustment.Sensitivity.ExternalServiceSensitivity;
using PRIRONOR.Calralio.Balance.Adjustment.Sensitivity.ExternalUserSensitivity;
using PRIRONOR.Calralio.Balance.Adjustment.Sensitivity.InternalServiceSensitivity;
using PRIRONOR.Calralio.Balance.Adjustment.Sensitivity.InternalUserSensitivity;
using PRIRONOR.Calralio.Balance.Adjustment.Standard.StandardAdjustment;
using PRIRONOR.Calralio.Balance.Test.Eccentricity;
using PRIRONOR.Calralio.Balance.Test.Linearity.Differential;
using PRIRONOR.Calralio.Balance.Test.Repeatability.External;
using PRIRONOR.Calralio.Balance.Test.Sensitivity;
using PRIRONOR.Calralio.Workflow;
using PRIRONOR.Calralio.WorkflowBase.Workflow;

namespace PRIRONOR.Calralio.Balance.BaseClasses.Workflow
{
    /// <summary>
    /// Chapters of the balance workflows built from the generic balance activities: the external
    /// tests, and the adjustments that a failed test or a missing adjustment calls for. The
    /// families replace the activities through the Get...WorkflowItem methods and the chapters
    /// through the Create... methods.
    /// </summary>
    public class TestChapterBaseFactory : WorkflowTestChapterBaseFactory, ITestChapterBaseFactory
    {
        /// <summary>
        /// Kept alongside the base class so that display names can be resolved.
        /// CreateAdjustmentChapter compares these names with item names.
        /// </summary>
        private readonly IActivityFactory _activityFactory;

        public TestChapterBaseFactory(IActivityFactory activityFactory, IBuiltInWeights builtInWeights, ICore core)
            : base(activityFactory)
        {
            _activityFactory = activityFactory;
            BuiltInWeights = builtInWeights;
            Core = core;
        }

        /// <summary>
        /// HasBuiltInWeights is read on each call to AddSensitivityAdjustments, not once at
        /// construction.
        /// </summary>
        protected IBuiltInWeights BuiltInWeights { get; }

        protected ICore Core { get; }

        /// <summary>
        /// Display names are the only link between a result item and its activity type. Two types
        /// that share a display name cannot be told apart.
        /// </summary>
        public string GetActivityDisplayName(Type type) => _activityFactory.GetActivityDisplayName(type);

        /// <summary>
        /// Items created through this overload are not mandatory.
        /// </summary>
        public IWorkflowItem GetWorkflowItem(Type type, Chapter chapter) => GetWorkflowItem(type, chapter, false);

        /// <summary>
        /// The external repeatability, eccentricity, linearity and sensitivity tests; the
        /// sensitivity test is mandatory, the others only in an additional test chapter.
        /// </summary>
        public override Chapter CreateTestChapter(TestChapterType testChapterType)
        {
            var chapter = new Chapter();
            // Sensitivity is mandatory in every chapter type. The other three tests are mandatory
            // only when the type is AdditionalTest, and optional otherwise.
            bool mandatory = testChapterType == TestChapterType.AdditionalTest;
            // Items are added in this order, and the adjustment chain later depends on it.
            chapter.AddItem(GetWorkflowItem(typeof(ExternalRepeatabilityTestActivity), chapter, mandatory));
            chapter.AddItem(GetWorkflowItem(typeof(ExternalEccentricityTestActivity), chapter, mandatory));
            chapter.AddItem(GetWorkflowItem(typeof(LinearityDifferentialTestActivity), chapter, mandatory));
            chapter.AddItem(GetWorkflowItem(typeof(ExternalSensitivityTestActivity), chapter, true));
            return chapter;
        }

        /// <summary>
        /// The first failed test decides where the chain of adjustments starts: eccentricity, then
        /// linearity, then the sensitivity adjustments, internal ones when the balance has built-in
        /// weights, external ones otherwise. A failed repeatability test needs no adjustment.
        /// </summary>
        public virtual Chapter CreateAdjustmentChapter(IReadOnlyList<IWorkflowItem> testSet)
        {
            var chapter = new Chapter { Name = Properties.Text.Adjustments };
            // Takes the first failed item in list order, skipping repeatability. For example, with
            // [Repeatability Failed, Linearity Failed, Sensitivity Failed] the first failed test
            // is Linearity.
            var firstFailedTest = testSet.FirstOrDefault(x => x.Result == ExecutorResult.Failed &&
                                                              x.Name != GetActivityDisplayName(typeof(ExternalRepeatabilityTestActivity)));
            // An empty set, no failures, or only a failed repeatability test gives a chapter that
            // has its name and no items.
            if (firstFailedTest == null)
            {
                return chapter;
            }

            // chainStarted only ever turns on: once eccentricity matches, the |= below keeps it
            // true, so the later steps are added as well.
            bool chainStarted = firstFailedTest.Name == GetActivityDisplayName(typeof(ExternalEccentricityTestActivity));
            if (chainStarted)
            {
                chapter.AddItem(GetEccentricityAdjustmentWorkflowItem(chapter, true));
            }

            // If linearity failed first, the flag is false after the eccentricity check and true
            // here. The chapter then holds the linearity adjustment and the sensitivity
            // adjustments. If eccentricity failed first, the linearity adjustment is also added.
            chainStarted |= firstFailedTest.Name == GetActivityDisplayName(typeof(LinearityDifferentialTestActivity));
            if (chainStarted)
            {
                chapter.AddItem(GetLinearityAdjustmentWorkflowItem(chapter, true));
            }

            // Any counted failure reaches this line, whether sensitivity or a name that matches
            // neither check above, so it gets the sensitivity adjustments.
            AddSensitivityAdjustments(chapter);
            return chapter;
        }

        /// <summary>
        /// Adds each adjustment the balance reports as not done, and every later one once an
        /// earlier one is added.
        /// </summary>
        public virtual Chapter CreateAdjustmentChapter(IAdjustmentInfo adjustmentInfo)
        {
            var chapter = new Chapter { Name = Properties.Text.Adjustments };
            // A missing production linearization adds the linearity adjustment. Through
            // chapter.Items.Any() below, it also pulls in the sensitivity adjustments.
            if (adjustmentInfo.ProductionLinearization == AdjustmentState.NotAdjusted)
            {
                chapter.AddItem(GetLinearityAdjustmentWorkflowItem(chapter, true));
            }

            // Only NotAdjusted counts. For example, if only UserCalibration is NotAdjusted, no
            // linearity step is added but the sensitivity set is. If no state is NotAdjusted, the
            // chapter stays empty.
            if (chapter.Items.Any() || adjustmentInfo.StandardCalibration == AdjustmentState.NotAdjusted ||
                adjustmentInfo.ProductionCalibration == AdjustmentState.NotAdjusted ||
                adjustmentInfo.UserCalibration == AdjustmentState.NotAdjusted)
            {
                AddSensitivityAdjustments(chapter);
            }

            return chapter;
        }

        /// <summary>
        /// Appends mandatory items in a fixed order. With built-in weights these are standard,
        /// internal service and internal user. Without them they are external service and external
        /// user.
        /// </summary>
        private void AddSensitivityAdjustments(Chapter chapter)
        {
            if (BuiltInWeights.HasBuiltInWeights)
            {
                chapter.AddItem(GetStandardAdjustmentWorkflowItem(chapter, true));
                chapter.AddItem(GetInternalServiceSensitivityAdjustmentWorkflowItem(chapter, true));
                chapter.AddItem(GetInternalUserSensitivityAdjustmentWorkflowItem(chapter, true));
            }
            else
            {
                chapter.AddItem(GetExternalServiceSensitivityAdjustmentWorkflowItem(chapter, true));
                chapter.AddItem(GetExternalUserSensitivityAdjustmentWorkflowItem(chapter, true));
            }
        }

        public virtual IWorkflowItem GetEccentricityAdjustmentWorkflowItem(Chapter chapter, bool isMandatory) =>
            GetWorkflowItem(typeof(EccentricityAdjustmentActivity), chapter, isMandatory);

        /// <summary>
        /// The type goes through GetLinearityAdjustmentActivityType, so a family can change just
        /// the activity type without overriding this method.
        /// </summary>
        public virtual IWorkflowItem GetLinearityAdjustmentWorkflowItem(Chapter chapter, bool isMandatory) =>
            GetWorkflowItem(GetLinearityAdjustmentActivityType(), chapter, isMandatory);

        /// <summary>
        /// The linearity adjustment activity of the family's linearity step.
        /// </summary>
        protected virtual Type GetLinearityAdjustmentActivityType() => typeof(LinearityAdjustmentActivity);

        public virtual IWorkflowItem GetStandardAdjustmentWorkflowItem(Chapter chapter, bool isMandatory) =>
            GetWorkflowItem(typeof(StandardAdjustmentActivity), chapter, isMandatory);

        public virtual IWorkflowItem GetInternalServiceSensitivityAdjustmentWorkflowItem(Chapter chapter, bool isMandatory) =>
            GetWorkflowItem(typeof(InternalServiceSensitivityAdjustmentActivity), chapter, isMandatory);

        public virtual IWorkflowItem GetInternalUserSensitivityAdjustmentWorkflowItem(Chapter chapter, bool isMandatory) =>
            GetWorkflowItem(typeof(InternalUserSensitivityAdjustmentActivity), chapter, isMandatory);

        public virtual IWorkflowItem GetExternalServiceSensitivityAdjustmentWorkflowItem(Chapter chapter, bool isMandatory) =>
            GetWorkflowItem(typeof(ExternalServiceSensitivityAdjustmentActivity), chapter, isMandatory);

        public virtual IWorkflowItem GetExternalUserSensitivityAdjustmentWorkflowItem(Chapter chapter, bool isMandatory) =>
            GetWorkflowItem(typeof(ExternalUserSensitivityAdjustmentActivity), chapter, isMandatory);
    }
}
