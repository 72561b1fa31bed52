/*
 * Lists the mass comparator tests a customer report can name, and ties each to a localized label
 * in the Properties.Text resources through its Display attribute.
 */
using System.ComponentModel.DataAnnotations;

namespace PRIRONOR.Calralio.Balance.CustomerReportXmlGenerators.MassComparator
{
    /// <summary>
    /// These members name the report tests, and each has a localized label. Renaming a member can
    /// change how reports match it.
    /// </summary>
    public enum MassComparatorTest
    {
        /// <summary>
        /// The label name comes from nameof, so a missing or renamed resource key fails to compile
        /// instead of showing a blank label; member names and key names need not match.
        /// </summary>
        [Display(ResourceType = typeof(PRIRONOR.Calralio.Balance.Properties.Text), Name = nameof(Properties.Text.RepeatabilityAbaMandatory))]
        McExternalRepeatabilityAbaMandatory,
        [Display(ResourceType = typeof(PRIRONOR.Calralio.Balance.Properties.Text), Name = nameof(Properties.Text.RepeatabilityCombinedMandatory))]
        McExternalRepeatabilityCombinedMandatory,
        /// <summary>
        /// This label key, RepeatabilityABAWindowMc, is ordered differently from the member name,
        /// so search by key when changing the text.
        /// </summary>
        [Display(ResourceType = typeof(PRIRONOR.Calralio.Balance.Properties.Text), Name = nameof(Properties.Text.RepeatabilityABAWindowMc))]
        McExternalRepeatabilityWindow,
        [Display(ResourceType = typeof(PRIRONOR.Calralio.Balance.Properties.Text), Name = nameof(Properties.Text.RepeatabilityAbaOptional))]
        McExternalRepeatabilityAbaOptional,
        [Display(ResourceType = typeof(PRIRONOR.Calralio.Balance.Properties.Text), Name = nameof(Properties.Text.RepeatabilityCombinedOptional))]
        McExternalRepeatabilityCombinedOptional,
        [Display(ResourceType = typeof(PRIRONOR.Calralio.Balance.Properties.Text), Name = nameof(Properties.Text.RepeatabilityAbaInternal))]
        McInternalRepeatabilityAba,
        [Display(ResourceType = typeof(PRIRONOR.Calralio.Balance.Properties.Text), Name = nameof(Properties.Text.Eccentricity))]
        McEccentricity,
        /// <summary>
        /// This member shows the LinearityDifferentialMcCertificate text rather than a key that
        /// matches its own name.
        /// </summary>
        [Display(ResourceType = typeof(PRIRONOR.Calralio.Balance.Properties.Text), Name = nameof(Properties.Text.LinearityDifferentialMcCertificate))]
        McLinearityDifferential,
        /// <summary>
        /// Values are implicit and in order, so McSensitivity is 8; inserting a member above it
        /// shifts every later number.
        /// </summary>
        [Display(ResourceType = typeof(PRIRONOR.Calralio.Balance.Properties.Text), Name = nameof(Properties.Text.Sensitivity))]
        McSensitivity
    }
}
