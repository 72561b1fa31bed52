/*
 * Supplies the manual checklist for the DDrive test: a single noise check answered by pass, fail
 * or not-applicable options that map to executor results. Both properties rebuild their arrays on
 * every read through CreateOptions, so items and callers never share option objects.
 */
using System.Collections.Generic;
using PRIRONOR.Calralio.Activity.Checklist;
using PRIRONOR.Calralio.Activity.MultipleChecklist;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Test.DDrive
{
    /// <summary>
    /// Defines the checklist to use.
    /// </summary>
    public class DDriveChecklist : IDDriveChecklist
    {
        #region Properties

        public string TitleNameKey => "Aquarius:Instrument";

        public bool ShowTitle => false;

        /// <summary>
        /// A new array is built per read, separate from the one the checklist item holds.
        /// </summary>
        public IChecklistItemOption[] Options => CreateOptions();

        #endregion Properties

        /// <summary>
        /// The manual checks of the test, in the order they are done.
        /// </summary>
        public IEnumerable<IChecklistItem> Checklist => new IChecklistItem[]
        {
            new ChecklistItem("A)", "NoExcessiveNoise", "Aquarius:NoExcessiveNoise", CreateOptions())
        };

        /// <summary>
        /// Pass maps to Passed, fail to Failed and not applicable to Cancelled. The Burette
        /// checklist uses the same mapping.
        /// </summary>
        private static IChecklistItemOption[] CreateOptions()
        {
            return new IChecklistItemOption[]
            {
                new ChecklistItemOption()
                {
                    Name = "Balance:ChecklistResultPass",
                    RelatedResult = ExecutorResult.Passed
                },
                new ChecklistItemOption()
                {
                    Name = "Balance:ChecklistResultFail",
                    RelatedResult = ExecutorResult.Failed
                },
                new ChecklistItemOption()
                {
                    Name = "Balance:NA",
                    RelatedResult = ExecutorResult.Cancelled
                },
            };
        }
    }
}
