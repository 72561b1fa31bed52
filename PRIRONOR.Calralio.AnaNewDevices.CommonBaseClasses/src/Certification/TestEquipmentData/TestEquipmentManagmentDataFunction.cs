/*
 * Functions a user can pick for test equipment data, each carrying a Display attribute whose Name
 * is a property key in the given resource class. The texts come from three resource classes, so a
 * new member needs its ResourceType set to whichever class holds its key. None, with value zero,
 * is the default of the enum.
 */
using System.ComponentModel.DataAnnotations;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Properties;

namespace PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Certification.TestEquipmentData
{
    public enum TestEquipmentManagmentDataFunction
    {
        [Display(ResourceType = typeof(PRIRONOR.Calralio.Balance.Properties.Text), Name = nameof(PRIRONOR.Calralio.Balance.Properties.Text.None))]
        None,

        [Display(ResourceType = typeof(CommonBaseClassesText), Name = nameof(CommonBaseClassesText.CreateNew))]
        CreateNew,

        [Display(ResourceType = typeof(CommonBaseClassesText), Name = nameof(CommonBaseClassesText.Edit))]
        Edit,

        [Display(ResourceType = typeof(PRIRONOR.Calralio.Properties.Text), Name = nameof(PRIRONOR.Calralio.Properties.Text.Export))]
        Export,

        [Display(ResourceType = typeof(CommonBaseClassesText), Name = nameof(CommonBaseClassesText.Import))]
        Import,

        [Display(ResourceType = typeof(PRIRONOR.Calralio.Balance.Properties.Text), Name = nameof(PRIRONOR.Calralio.Balance.Properties.Text.Delete))]
        Delete
    }
}
