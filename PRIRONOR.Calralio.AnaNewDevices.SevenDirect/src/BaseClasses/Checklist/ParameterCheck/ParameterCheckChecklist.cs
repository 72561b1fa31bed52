/*
 * Defines the five parameter check items A) to E), each pairing a check key with a requirement key
 * and offering Ok, Not ok and Replaced. Every read of Checklist or Options builds new objects.
 * Each item gets its own options array from CreateOptions, so checking an option on one item never
 * affects another.
 */
namespace PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.BaseClasses.Checklist.ParameterCheck
{
    using System.Collections.Generic;
    using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.DeviceCommunication;
    using PRIRONOR.Calralio.Activity;
    using Style.Controls;

    public class ParameterCheckChecklist : IParameterCheckChecklist
    {
        #region Fields and Properties
        public IEnumerable<IChecklistItemWithCheckAllVisibility> Checklist
        {
            get
            {
                // ParameterCheckBaseActivity looks up the identifiers ParameterCheckChecklist1 and
                // ParameterCheckChecklist5 to decide whether a restart is needed, so changing them
                // breaks that lookup.
                return new[]
                {
                    new ChecklistItemWithAdditionalText(
                        "A)",
                        "ParameterCheckChecklist1",
                        "Activities:InstrumentPowerUp",
                        "Activities:LoginScreenShownWithNoErrorMessages",
                        CreateOptions()),
                    new ChecklistItemWithAdditionalText(
                        "B)",
                        "ParameterCheckChecklist2",
                        "Activities:LoginAsAdmin",
                        "Activities:LoginAsAdminSuccessful",
                        CreateOptions()),
                    new ChecklistItemWithAdditionalText(
                        "C)",
                        "ParameterCheckChecklist3",
                        "Activities:FirmwareVersionIsLatest",
                        "Activities:CurrentVersionIsInstalled",
                        CreateOptions()),
                    new ChecklistItemWithAdditionalText(
                        "D)",
                        "ParameterCheckChecklist4",
                        "Activities:DateAndTime",
                        "Activities:IsSetCorrectly",
                        CreateOptions()),
                    new ChecklistItemWithAdditionalText(
                        "E)",
                        "ParameterCheckChecklist5",
                        "Activities:PowerOffInstrument",
                        "Activities:LoginScreenShown",
                        CreateOptions()),
                };
            }
        }

        /// <summary>
        /// Returns a fresh array on each read, with the same three options every item gets.
        /// </summary>
        public IChecklistItemOptionWithCheckAllVisibility[] Options
        {
            get
            {
                return CreateOptions();
            }
        }
        #endregion

        /// <summary>
        /// Replaced maps to ExecutorResult.Ok just like Ok, so it counts as a passing result; it is
        /// also the only option with CanSelectAll false. Not ok is the only option mapped to Nok.
        /// </summary>
        private static IChecklistItemOptionWithCheckAllVisibility[] CreateOptions()
        {
            return new[]
            {
                new ChecklistItemOptionWithCheckAllVisibility
                {
                    Name = "Activities:Ok",
                    RelatedResult = ExecutorResult.Ok,
                    CanSelectAll = true,
                },

                new ChecklistItemOptionWithCheckAllVisibility
                {
                    Name = "Activities:NotOk",
                    RelatedResult = ExecutorResult.Nok,
                    CanSelectAll = true,
                },

                new ChecklistItemOptionWithCheckAllVisibility
                {
                    Name = "Activities:Replaced",
                    RelatedResult = ExecutorResult.Ok,
                    CanSelectAll = false,
                }
            };
        }
    }
}
