/*
 * Choices for the next service date: a prompt entry, three fixed intervals, or not loading a date
 * at all. Every text except DoNotLoad comes from the Text class brought in by the Balance
 * properties using directive; DoNotLoad uses CommonBaseClassesText. SelectFrequency, with value 0,
 * is the default.
 */
using System.ComponentModel.DataAnnotations;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Properties;
using PRIRONOR.Calralio.Balance.Properties;

namespace PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Data.ServiceDate
{
    public enum ServiceDateFrequency
    {
        [Display(ResourceType = typeof(Text), Name= nameof(Text.SelectFrequency))]
        SelectFrequency,
        [Display(ResourceType = typeof(Text), Name= nameof(Text.InOneYear))]
        InOneYear,
        [Display(ResourceType = typeof(Text), Name= nameof(Text.InSixMonths))]
        InSixMonths,
        [Display(ResourceType = typeof(Text), Name= nameof(Text.InThreeMonths))]
        InThreeMonths,
        [Display(ResourceType = typeof(CommonBaseClassesText), Name= nameof(CommonBaseClassesText.DoNotLoadNextServiceDate))]
        DoNotLoad
    }
}
