/*
 * Identifies the kind of module the module manager looks up, with None as the default value 0 and
 * the real modules numbered from 1 in declaration order. Most members carry a localized Display
 * key and a Description, but ReferenceBurette has only a Display key, and SensorCable and dPump
 * carry neither.
 */
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.ModuleManager
{
    public enum ModuleType
    {
        None,
        [Display(Name = "EvaTitle", ResourceType = typeof(Properties.AquariusText))]
        [Description("EVA")]
        Eva,
        [Display(Name = "DDriveTitle", ResourceType = typeof(Properties.AquariusText))]
        [Description("dDrive")]
        dDrive,
        [Display(Name = "BuretteTitle", ResourceType = typeof(Properties.AquariusText))]
        [Description("Burette")]
        Burette,
        [Display(Name = "ReferenceBurette", ResourceType = typeof(Properties.AquariusText))]
        ReferenceBurette,
        [Display(Name = "DSensTitle", ResourceType = typeof(Properties.AquariusText))]
        [Description("dSens")]
        dSens,
        SensorCable,
        dPump,
        [Display(Name = "SolventManagerTitle", ResourceType = typeof(Properties.AquariusText))]
        [Description("Solvent manager")]
        SolventManager
    }
}
