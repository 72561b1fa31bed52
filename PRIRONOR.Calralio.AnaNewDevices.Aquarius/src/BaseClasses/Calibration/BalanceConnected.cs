/*
 * Lists the answers to whether the balance is connected; Display attributes map Select, Yes and No
 * to localized AquariusText names, while None has none.
 */
using System.ComponentModel.DataAnnotations;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Properties;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Calibration
{
    /// <summary>
    /// Result options if the balance is connected.
    /// </summary>
    public enum BalanceConnected
    {
        /// <summary>
        /// None is value 0, so it is the default value of an uninitialized field.
        /// </summary>
        None,
        [Display(ResourceType = typeof(AquariusText), Name = nameof(AquariusText.Select))]
        Select,
        [Display(ResourceType = typeof(AquariusText), Name = nameof(AquariusText.Yes))]
        Yes,
        [Display(ResourceType = typeof(AquariusText), Name = nameof(AquariusText.No))]
        No
    }
}
