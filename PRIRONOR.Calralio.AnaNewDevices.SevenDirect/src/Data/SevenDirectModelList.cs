using PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.Properties;
using System.ComponentModel.DataAnnotations;

namespace PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.Data
{
    /// <summary>
    /// SevenDirect models
    /// </summary>
    public enum SevenDirectModelList
    {
        /// <summary>
        /// Placeholder for no selected model; it carries no Display attribute, so code that reads
        /// display names from the attribute must handle it separately. As the first member it is
        /// also the default value of the enum.
        /// </summary>
        None,

        /// <summary>
        /// Sevendirect SD20 model
        /// </summary>
        [Display(Name = nameof(AnaSevenText.SevenDirectSd20), ResourceType = typeof(AnaSevenText))]
        SevenDirectSd20,

        /// <summary>
        /// Sevendirect SD23 model
        /// </summary>
        [Display(Name = nameof(AnaSevenText.SevenDirectSd23), ResourceType = typeof(AnaSevenText))]
        SevenDirectSd23,

        /// <summary>
        /// Sevendirect SD30 model
        /// </summary>
        [Display(Name = nameof(AnaSevenText.SevenDirectSd30), ResourceType = typeof(AnaSevenText))]
        SevenDirectSd30,

        /// <summary>
        /// Sevendirect SD50 model
        /// </summary>
        [Display(Name = nameof(AnaSevenText.SevenDirectSd50), ResourceType = typeof(AnaSevenText))]
        SevenDirectSd50
    }
}
