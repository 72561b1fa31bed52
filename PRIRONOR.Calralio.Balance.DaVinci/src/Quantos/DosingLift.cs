/*
 * Two choices for the dosing lift, each shown by the text of the DaVinciText property named in its
 * Display attribute.
 */
using System.ComponentModel.DataAnnotations;
using PRIRONOR.Calralio.Balance.DaVinci.Properties;

namespace PRIRONOR.Calralio.Balance.DaVinci.Quantos
{
    
    public enum DosingLift
    {
        [Display(Name = "StayOnSafePosition", ResourceType = typeof(DaVinciText))]
        StayOnSafePosition,

        [Display(Name = "MoveToHomePosition", ResourceType = typeof(DaVinciText))]
        MoveToHomePosition
    }
}
