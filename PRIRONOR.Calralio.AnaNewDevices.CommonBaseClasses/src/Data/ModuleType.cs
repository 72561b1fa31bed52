/*
 * Kinds of module, most with a Display attribute that names a key in CommonBaseClassesText for the
 * title shown to the user. Values follow declaration order from None at 0 to GeneratorInterface at
 * 20, so inserting a member in the middle shifts every later value, which matters wherever these
 * are stored or compared as integers.
 */
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Properties;
using System.ComponentModel.DataAnnotations;

namespace PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Data
{
    public enum ModuleType
    {
        /// <summary>
        /// Default value 0; it has no Display attribute, so no localized title is defined for it.
        /// </summary>
        None,
        [Display(ResourceType = typeof(CommonBaseClassesText), Name = nameof(CommonBaseClassesText.EvaTitle))]
        Eva,
        [Display(ResourceType = typeof(CommonBaseClassesText), Name = nameof(CommonBaseClassesText.DDriveTitle))]
        dDrive,
        [Display(ResourceType = typeof(CommonBaseClassesText), Name = nameof(CommonBaseClassesText.BuretteTitle))]
        Burette,
        [Display(ResourceType = typeof(CommonBaseClassesText), Name = nameof(CommonBaseClassesText.ReferenceBurette))]
        ReferenceBurette,
        [Display(ResourceType = typeof(CommonBaseClassesText), Name = nameof(CommonBaseClassesText.DSensTitle))]
        dSens,
        /// <summary>
        /// Value 6; unlike its neighbours it has no Display attribute, so no localized title is
        /// defined for it.
        /// </summary>
        SensorCable,
        /// <summary>
        /// Value 7, directly after SensorCable.
        /// </summary>
        [Display(ResourceType = typeof(CommonBaseClassesText), Name = nameof(CommonBaseClassesText.DPumpTitle))]
        dPump,
        [Display(ResourceType = typeof(CommonBaseClassesText), Name = nameof(CommonBaseClassesText.SolventManagerTitle))]
        SolventManager,
        [Display(ResourceType = typeof(CommonBaseClassesText), Name = nameof(CommonBaseClassesText.TerminalTitle))]
        Terminal,
        [Display(ResourceType = typeof(CommonBaseClassesText), Name = nameof(CommonBaseClassesText.NineFocusTitle))]
        NineFocus,
        [Display(ResourceType = typeof(CommonBaseClassesText), Name = nameof(CommonBaseClassesText.AmmPhRedoxIonTitle))]
        AmmPhRedoxIon,
        [Display(ResourceType = typeof(CommonBaseClassesText), Name = nameof(CommonBaseClassesText.AmmCondTitle))]
        AmmCond,
        [Display(ResourceType = typeof(CommonBaseClassesText), Name = nameof(CommonBaseClassesText.SbDesPhRedoxTitle))]
        SbDesPhRedox,
        [Display(ResourceType = typeof(CommonBaseClassesText), Name = nameof(CommonBaseClassesText.SbDesCondTitle))]
        SbDesCond,
        [Display(ResourceType = typeof(CommonBaseClassesText), Name = nameof(CommonBaseClassesText.DoSensorDesTitle))]
        DoSensorDes,
        [Display(ResourceType = typeof(CommonBaseClassesText), Name = nameof(CommonBaseClassesText.EasyMixTitle))]
        EasyMix,
        [Display(ResourceType = typeof(CommonBaseClassesText), Name = nameof(CommonBaseClassesText.DmmTitle))]
        Dmm,
        [Display(ResourceType = typeof(CommonBaseClassesText), Name = nameof(CommonBaseClassesText.PressureSensorTitle))]
        PressureSensor,
        [Display(ResourceType = typeof(CommonBaseClassesText), Name = nameof(CommonBaseClassesText.GeneratorElectrodeTitle))]
        GeneratorElectrode,
        /// <summary>
        /// Last member, value 20; the trailing comma is allowed, and members appended after it take
        /// 21 onward without shifting existing values.
        /// </summary>
        [Display(ResourceType = typeof(CommonBaseClassesText), Name = nameof(CommonBaseClassesText.GeneratorInterfaceTitle))]
        GeneratorInterface,
    }
}
