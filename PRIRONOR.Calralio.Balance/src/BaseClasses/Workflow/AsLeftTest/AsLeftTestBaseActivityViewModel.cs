/*
 * Base view model for as-left test activities, whose instruction text follows the activity's
 * State. It listens to the activity's PropertyChanged and re-raises Instruction whenever State
 * changes, so bound text updates as the test moves between initial testing, repair, adjustment and
 * retesting. It also exposes a command that opens, and a flag that checks, the document keyed
 * "JeServiceManualDocumentNumber" through the media manager.
 */
using System;
using System.ComponentModel;
using PRIRONOR.Calralio.Balance.Properties;
using PRIRONOR.Calralio.Style.Controls;
using Prism.Commands;

namespace PRIRONOR.Calralio.Balance.BaseClasses.Workflow.AsLeftTest
{
    public abstract class AsLeftTestBaseActivityViewModel :
        TestBaseActivityViewModel
    {
        private readonly AsLeftTestBaseActivity _activity;

        public AsLeftTestBaseActivityViewModel(AsLeftTestBaseActivity activity, IMediaManager mediaManager)
            : base(activity, mediaManager)
        {
            _activity = activity;
            _activity.PropertyChanged += _activity_PropertyChanged;
            // The command has no can-execute check; HasOpenJeServiceManual reports whether the
            // document is available.
            OpenJeServiceManualCommand = new DelegateCommand(OpenJeServiceManual);
        }

        protected AsLeftTestBaseActivity Activity => _activity;

        void _activity_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only State changes affect Instruction, and other property names are ignored.
            if (e.PropertyName == nameof(AsLeftTestBaseActivity.State))
                RaisePropertyChanged(nameof(Instruction));
        }

        public DelegateCommand OpenJeServiceManualCommand
        {
            get;
        }

        /// <summary>
        ///     Instruction for user to perform current activity.
        /// </summary>
        public virtual Instruction Instruction
        {
            get
            {
                switch (_activity.State)
                {
                    case AsLeftTestState.InitialTesting:
                        return new Instruction(Text.PerformMandatoryTests);
                    case AsLeftTestState.RepairOption:
                        return new Instruction(Text.RepeatTestOrRepairBalance);
                    case AsLeftTestState.AdjustmentOption:
                        return new Instruction(Text.RepeatTestOrAdjust);
                    case AsLeftTestState.Adjusting:
                        return new Instruction(Text.CompleteAdjustments);
                    case AsLeftTestState.Retesting:
                        return new Instruction(Text.PerformAllTests);
                    default:
                        // Any State value outside the five listed cases throws, so a new
                        // AsLeftTestState value needs a matching case here or in an override.
                        throw new ArgumentOutOfRangeException();
                }
            }
        }

        public static string JeServiceManualLink => "JE " + Text.ServiceManualLink;

        void OpenJeServiceManual()
        {
            // HasOpenJeServiceManual uses the same key, so the two must change together.
            MediaManager.OpenDocument("JeServiceManualDocumentNumber");
        }

        /// <summary>
        ///     Whether or not the JE service manual document is available.
        /// </summary>
        public bool HasOpenJeServiceManual => MediaManager.IsDocumentAvailable("JeServiceManualDocumentNumber");
    }
}
