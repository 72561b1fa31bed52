/*
 * Enumerates the functions for managing calibration tools, with explicit values from zero to
 * three. Each member carries a Display attribute naming a localized AquariusText resource.
 */
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Properties;
using System.ComponentModel.DataAnnotations;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Data.ServiceTools.CalibrationTestTools
{
    public enum CalibrationToolManagmentDataFunction
    {
        [Display(ResourceType = typeof(AquariusText), Name = nameof(AquariusText.None))]
        None = 0,

        /// <summary>
        /// The member name CreateNew differs from its resource key CreateNewFile, so a rename must
        /// keep both in mind.
        /// </summary>
        [Display(ResourceType = typeof(AquariusText), Name = nameof(AquariusText.CreateNewFile))]
        CreateNew = 1,

        [Display(ResourceType = typeof(AquariusText), Name = nameof(AquariusText.Edit))]
        Edit = 2,

        [Display(ResourceType = typeof(AquariusText), Name = nameof(AquariusText.Delete))]
        Delete = 3,
    }
}
