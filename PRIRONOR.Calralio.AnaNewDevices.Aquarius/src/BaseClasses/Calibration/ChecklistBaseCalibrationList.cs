/*
 * Base for calibration checklists: derived classes fill TestList, and CreateOptions supplies the
 * result choices for checklist items.
 */
using System.Collections.Generic;
using PRIRONOR.Calralio.Activity.Checklist;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.ChecklistTest;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Data.ServiceTools.CalibrationTestTools;
using PRIRONOR.Calralio.Balance.Properties;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Properties;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Calibration
{
    public abstract class ChecklistBaseCalibrationList
    {
        public IEnumerable<IChecklistTestItem> TestList { get; protected set; }

        public IChecklistItemOption[] CreateOptions()
        {
            // A new array is built on every call, so each caller gets its own option objects; n/a
            // is the only one checked initially, and each option pairs a localized display name
            // with a fixed NameKey and the ExecutorResult it stands for.
            return new IChecklistItemOption[]
            {
                new AquariusChecklistItemOption
                {
                    Name = AquariusText.Performed,
                    NameKey = "Performed",
                    RelatedResult = ExecutorResult.Performed
                },
                new AquariusChecklistItemOption
                {
                    Name = Text.Canceled,
                    NameKey = "Canceled",
                    RelatedResult = ExecutorResult.Cancelled
                },
                new AquariusChecklistItemOption
                {
                    Name = Text.NA,
                    NameKey = "n/a",
                    RelatedResult = ExecutorResult.NotApplicable,
                    IsChecked = true
                }
            };
        }
    }
}
