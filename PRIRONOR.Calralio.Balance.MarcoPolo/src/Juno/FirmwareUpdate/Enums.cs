/*
 * Declares the state and option enumerations for the firmware update, password reset, profile
 * editing, terminal test, minimum weight loading and service reminder workflows, each in its own
 * namespace. Members without explicit values are numbered from zero in declaration order, so the
 * first member is also each type's default value. Display attributes take their labels from
 * resource keys on the Text or MarcoPoloText classes.
 */
using System.ComponentModel.DataAnnotations;
using PRIRONOR.Calralio.Balance.MarcoPolo.Properties;

using MarcoPoloText = PRIRONOR.Calralio.Balance.MarcoPolo.Properties.MarcoPoloText;
using Text = PRIRONOR.Calralio.Balance.Properties.Text;

namespace PRIRONOR.Calralio.Balance.MarcoPolo.Juno.FirmwareUpdate
{
    public enum FirmwareUpdateState
    {
        WaitFirmwareSelectionState,
        FirmWareSelectedState,
        DownloadFirmwareState,
        DownloadErrorState,
        FirmwareDownloadDoneState,
        NoFirmwareFoundState,
        FileAlreadyExistState
    }
}

namespace PRIRONOR.Calralio.Balance.MarcoPolo.Juno.PassWordReset
{
    /// <summary>
    /// This enum shares its name with the enums in PasswordResetMxMr and PasswordReset but is a
    /// distinct type. Only this one has an init member, which moves EnterRequestCode to 1 instead
    /// of 0.
    /// </summary>
    public enum PasswordResetState
    {
        init,
        EnterRequestCode,
        ReadyToFinish,
        Finished
    }
}

namespace PRIRONOR.Calralio.Balance.MarcoPolo.Juno.PasswordResetMxMr
{
    public enum PasswordResetState
    {
        EnterRequestCode,
        ReadyToFinish,
        Finished
    }
}

namespace PRIRONOR.Calralio.Balance.MarcoPolo.Juno.Profile.EditServiceProfile
{
    /// <summary>
    /// Disabled and Enabled are pinned to 0 and 1, so casting to or from int gives the same numbers
    /// whatever the member order.
    /// </summary>
    public enum ServiceProfileIsEnabled
    {
        [Display(ResourceType = typeof(Text), Name = "Inactive")]
        Disabled = 0,
        [Display(ResourceType = typeof(Text), Name = "Active")]
        Enabled = 1
    }
}

namespace PRIRONOR.Calralio.Balance.MarcoPolo.Juno.Profile.EditWeighingProfile
{
    public enum CalAndMwMode
    {
        [Display(ResourceType = typeof(MarcoPoloText), Name = "OnlyCal")]
        OnlyCal,
        [Display(ResourceType = typeof(MarcoPoloText), Name = "OnlyMw")]
        OnlyMw,
        [Display(ResourceType = typeof(MarcoPoloText), Name = "WithCalAndMw")]
        WithCalAndMw,
        [Display(ResourceType = typeof(MarcoPoloText), Name = "NoCalNoMw")]
        NoCalNoMw
    }

    public enum EditWeighingProfileState
    {
        ReadyState,
        OptionOneState,
        OptionTwoState,
        OptionThreeState,
        ReadyToFinishState,
        NoMasterFileDataFoundConfirmation
    }

    /// <summary>
    /// This type has the same values and labels as ServiceProfileIsEnabled but is a separate type.
    /// </summary>
    public enum WeighingProfileIsEnabled
    {
        [Display(ResourceType = typeof(Text), Name = "Inactive")]
        Disabled = 0,
        [Display(ResourceType = typeof(Text), Name = "Active")]
        Enabled = 1
    }
}

namespace PRIRONOR.Calralio.Balance.MarcoPolo.Juno.TerminalTest
{
    public enum ActivityState
    {
        ReadyToFinish,
        RunningTest,
        TestNotSupported
    }

    public enum TestType
    {
        BrightnessTest,
        TouchAndDisplayTest,
        SoundTest,
        KeyLedTest,
        StatusLightTest,
        BacklitTest
    }
}


namespace PRIRONOR.Calralio.Balance.MarcoPolo.LoadMinWeigh
{
    public enum LoadMinWeighState
    {
        /// <summary>
        /// DoNothingState is the value of a LoadMinWeighState field that was never assigned.
        /// </summary>
        DoNothingState,
        InInitState,
        HandleNoConnection,
        InTryToConnectState,
        EnterMinWeighValues,
        HandleWrongSoftwareVersion,
        ConnectionDialogCanceledState,
        LoadingData,
        ReadyToFinish,
        Finished
    }
}

namespace PRIRONOR.Calralio.Balance.MarcoPolo.PasswordReset
{
    public enum PasswordResetState
    {
        EnterRequestCode,
        ReadyToFinish,
        Finished
    }
}

namespace PRIRONOR.Calralio.Balance.MarcoPolo.ServiceReminder
{
    public enum ErrorState
    {
        NoError,
        NoConnection
    }

    public enum ServiceReminderState
    {
        Editing,
        Loading,
        Error,
        Finished
    }
}
