using System;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Balance.BaseClasses.Workflow.AsLeftTest;
using PRIRONOR.Calralio.Balance.Workflow;
using PRIRONOR.Calralio.Balance.Workflow.AsLeftTest;
using PRIRONOR.Calralio.Logging;
using PRIRONOR.Calralio.Balance.Properties;


namespace PRIRONOR.Calralio.Balance.MarcoPolo.Workflow.AsLeftTest
{
    /// <summary>
    /// Workflow containing logic for the As Left Test procedure.
    /// </summary>
    /// <seealso cref="AsLeftTestBaseWorkflow" />
    public class AsLeftTestWorkflow : Calralio.Balance.Workflow.AsLeftTest.AsLeftTestWorkflow
    {
        private readonly ICore _core;


        /// <summary>
        /// Initializes a new instance of the <see cref="AsLeftTestWorkflow"/> class.
        /// </summary>
        /// <param name="balance">The balance.</param>
        /// <param name="builtInWeights">The built in weights.</param>
        /// <param name="testChapterFactory">The test chapter factory.</param>
        /// <param name="core">Core for application</param>
        /// <exception cref="ArgumentNullException">
        /// core
        /// </exception>
        public AsLeftTestWorkflow(IBalance balance, IBuiltInWeights builtInWeights, ITestChapterFactory testChapterFactory, ICore core)
            : base(balance, builtInWeights, testChapterFactory, core)
        {
            // The base constructor has already received core before this check runs.
            if (core == null)
                throw new ArgumentNullException(nameof(core));

            _core = core;
        }
        

        /// <summary>
        /// Called when the procedure is about to be filled with chapters. User may have
        /// returned to main menu already, but before the procedure is about to start.
        /// </summary>
        /// <returns>A task that represents the asynchronous operation.</returns>
        public override async Task InitializeAsync()
        {
            try
            {
                // Passes CancellationToken.None, so this read cannot be cancelled from here.
                int deviceConfiguration = await Balance.GetSelectableAdjustmentConfiguration(CancellationToken.None);

                // For any nonzero value the exclusion list is left untouched; for 0 the list is
                // cleared first, so only this one exclusion remains.
                if (deviceConfiguration == 0)
                {
                    // if the DeviceConfiguration is not external, external user sensitivity Adjustment function wont be available,
                    // so Chapter 2.20.3 External User Sensitivity Adjustment should be removed       
                    _core.Context.DeviceInfoExclusionList.ClearAllExclusions();
                    // The exclusion is keyed by the localized title text.
                    _core.Context.DeviceInfoExclusionList.AddExclusion(Text.ExternalUserSensitivityAdjustmentTitle);
                }
            }
            catch (Exception ex)
            {
                // If the read fails, the error is logged and swallowed, the exclusion list keeps
                // its previous content, and base initialization still runs.
                new Logger().Error(ex);
            }

            // Runs last, after the exclusion list has been updated.
            await base.InitializeAsync();
        }
    }
}
