/*
 * Enumerations for the restore and backup activities' states, backup kinds, activity modes and a
 * stored status. RestoreActivityViewModel switches on RestoreActivityState to choose its
 * instruction, its button label and whether Proceed is enabled.
 */
using System.ComponentModel.DataAnnotations;

namespace PRIRONOR.Calralio.Checkweigher.Backup
{
    public enum RestoreActivityState
    {
        Selecting,
        Restoring,
        RestoringFailed,
        RestoringSucceeded,
        Finished
    }

    public enum BackupActivityState
    {
        Initializing,
        ScanningBackups,
        ScanningFailed,
        SelectingBackups,
        StoringBackups,
        StoringSucceeded,
        StoringFailed,
        Finished
    }

    public enum BackupType
    {
        AsFound,
        AsLeft,
        Other
    }

    public enum BackupActivityMode
    {
        Online,
        Manual
    }

    /// <summary>
    /// Each Display name is a resource key looked up in CheckweigherText, so the shown status text
    /// is localized.
    /// </summary>
    public enum Status
    {
        [Display(ResourceType = typeof(PRIRONOR.Calralio.Checkweigher.Properties.CheckweigherText), Name = "NotStored")]
        NotStored,
        [Display(ResourceType = typeof(PRIRONOR.Calralio.Checkweigher.Properties.CheckweigherText), Name = "Stored")]
        Stored
    }
}
