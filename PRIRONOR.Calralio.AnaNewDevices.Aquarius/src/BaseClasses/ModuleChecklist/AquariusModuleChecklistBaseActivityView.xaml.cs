/*
 * Shows the Aquarius module checklist. The view is a UserControl whose only work is to load its
 * markup. The view model replaces the checklist instruction with an error when the connected
 * module is missing from the device registry, or when its customer id differs from Eva's. It reads
 * those two flags and the module type from the Aquarius activity passed to its constructor, and
 * otherwise falls back to the base instruction.
 */
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Properties;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Checklist.ModuleChecklist;
using System.Windows.Controls;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.ModuleChecklist
{
    /// <summary>
    /// Interaction logic for AquariusModuleChecklistBaseActivityView.xaml
    /// </summary>
    public partial class AquariusModuleChecklistBaseActivityView : UserControl
    {
        public AquariusModuleChecklistBaseActivityView()
        {
            // Loads the controls declared in the matching XAML markup; without this call the
            // control stays empty.
            InitializeComponent();
        }
    }

    public abstract class AquariusModuleChecklistBaseActivityViewModel : ModuleChecklistBaseActivityViewModel
    {
        /// <summary>
        /// Keeps the activity with its Aquarius type so the getter can read ModulesAreInDsm,
        /// ModulesHaveSameCustomerIdAsEva and ModuleType.
        /// </summary>
        private readonly AquariusModuleChecklistBaseActivity _activity;

        /// <summary>
        /// The registry check takes precedence over the customer-id check; only burettes, drives,
        /// sensors and pumps get a specific error, while other types fall through to the base
        /// instruction.
        /// </summary>
        public override PRIRONOR.Calralio.Style.Controls.Instruction Instruction
        {
            get
            {
                // The flags are read on every get, so each read reflects the activity's current
                // state rather than a cached result.
                if (!_activity.ModulesAreInDsm)
                {
                    string moduleNotInDsmString = string.Empty;

                    switch (_activity.ModuleType)
                    {
                        case CommonBaseClasses.Data.ModuleType.Burette:
                            moduleNotInDsmString = AquariusText.ConnectedBuretteDoesNotExistInDsm;
                            break;
                        case CommonBaseClasses.Data.ModuleType.dDrive:
                            moduleNotInDsmString = AquariusText.ConnectedDDriveDoesNotExistInDsm;
                            break;
                        case CommonBaseClasses.Data.ModuleType.dSens:
                            moduleNotInDsmString = AquariusText.ConnectedDSensDoesNotExistInDsm;
                            break;
                        case CommonBaseClasses.Data.ModuleType.dPump:
                            moduleNotInDsmString = AquariusText.ConnectedDPumpDoesNotExistInDsm;
                            break;
                        default:
                            break;
                    }

                    // An empty text means the module type has no specific message, so the next
                    // check is tried.
                    if (moduleNotInDsmString != string.Empty)
                    {
                        // The base InstructionText is kept as the second text, and the Error
                        // character gives error styling; for example, a dSens missing from the
                        // registry yields the dSens text in error style.
                        return new Style.Controls.Instruction(moduleNotInDsmString, InstructionText, Style.Controls.InstructionCharacter.Error);
                    }
                }

                // Also reached when the registry flag is false but the type has no specific text;
                // for a Terminal, both switches hit default and the base instruction is returned.
                if (!_activity.ModulesHaveSameCustomerIdAsEva)
                {
                    string moduleHasDifferentCustomerId = string.Empty;

                    switch (_activity.ModuleType)
                    {
                        case CommonBaseClasses.Data.ModuleType.Burette:
                            moduleHasDifferentCustomerId = AquariusText.ConnectedBuretteHasDifferentCustomerId;
                            break;
                        case CommonBaseClasses.Data.ModuleType.dDrive:
                            moduleHasDifferentCustomerId = AquariusText.ConnectedDDriveHasDifferentCustomerId;
                            break;
                        case CommonBaseClasses.Data.ModuleType.dSens:
                            moduleHasDifferentCustomerId = AquariusText.ConnectedDSensHasDifferentCustomerId;
                            break;
                        case CommonBaseClasses.Data.ModuleType.dPump:
                            moduleHasDifferentCustomerId = AquariusText.ConnectedDPumpHasDifferentCustomerId;
                            break;
                        default:
                            break;
                    }

                    if (moduleHasDifferentCustomerId != string.Empty)
                    {
                        return new Style.Controls.Instruction(moduleHasDifferentCustomerId, InstructionText, Style.Controls.InstructionCharacter.Error);
                    }
                }

                // Reached when both flags are true, or when neither switch has a text for the
                // module type.
                return base.Instruction;
            }
        }

        /// <summary>
        /// Requiring the Aquarius activity lets the base receive it as a general checklist activity
        /// while this class keeps the typed reference.
        /// </summary>
        public AquariusModuleChecklistBaseActivityViewModel(AquariusModuleChecklistBaseActivity activity, IMediaManager mediaManager)
            : base(activity, mediaManager)
        {
            _activity = activity;
        }
    }
}
