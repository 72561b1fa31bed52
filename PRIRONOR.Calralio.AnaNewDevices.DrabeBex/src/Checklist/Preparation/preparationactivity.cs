/*
 * Runs the preparation checklist only when the signed-in technician's rights allow it. Activation
 * asks the ARM service for rights-management XML, and a missing or "False" node at UserRightsNode
 * sets HasNoUserRights and skips the base activation. OnReset fills _items, which Checklist
 * exposes, and PmPreparationActivity replaces both the items and the rights path. Finish then
 * either completes directly when rights are missing or defers to the base. The record holds
 * results only for items that have options, followed by the remark.
 */
using System.Threading.Tasks;
using PRIRONOR.Calralio.Activity.Checklist;
using PRIRONOR.Calralio.Balance.Properties;
using PRIRONOR.Calralio.AnaNewDevices.DrabeBex.Properties;
using PRIRONOR.Calralio.DSM.Arm.V1;
using PRIRONOR.Calralio.Record;
using System.Linq;
using System.Threading;
using System.Xml;

namespace PRIRONOR.Calralio.AnaNewDevices.DrabeBex.Checklist.Preparation
{
    /// <summary>
    /// Provides functionality for the preparation.
    /// Check if instrument is available and prepare service tools.
    /// </summary>
    public class PreparationActivity : ChecklistActivity
    {
        private readonly ICore _core;
        private readonly IArmService _armService;
        protected ChecklistItem[] _items;
        /// <summary>
        /// XPath into the rights XML; PmPreparationActivity overrides it with its own node, so each
        /// preparation variant is gated by a separate right.
        /// </summary>
        protected virtual string UserRightsNode => "DRM/ApplicationSettings/Application/View1/ServiceDocument116";

        /// <summary>
        /// The setter is private, and only OnActivateAsync sets it, and only to true; Finish and
        /// the view model both branch on it.
        /// </summary>
        public bool HasNoUserRights { get; private set; }

        /// <summary>
        /// Name of the activity.
        /// </summary>
        public override string Name => Text.PreparationTitle;

        /// <summary>
        /// Remark about the checklist.
        /// </summary>
        public override string Remark
        {
            get { return base.Remark; }
            set
            {
                // Any listed character rejects the whole value, e.g. "A/B" throws
                // ArgumentException and the stored remark stays unchanged.
                if (value.IndexOfAny(new[] { '\\', '/', ':', '*', '?', '\'', '"', '|', '&', '<', '>' }) != -1)
                {
                    throw new System.ArgumentException(Text.NotAllowedCharacters);
                }

                base.Remark = value;
            }
        }

        /// <summary>
        /// All checklist items.
        /// </summary>
        public override System.Collections.Generic.IEnumerable<IChecklistItem> Checklist
        {
            get { return _items; }
        }

        /// <summary>
        /// All checklist options.
        /// </summary>
        public override System.Collections.Generic.IEnumerable<IChecklistItemOption> ChecklistOptions
        {
            get { return new IChecklistItemOption[0]; }
        }

        /// <summary>
        /// Initializes a new instance of the PreparationActivity class.
        /// </summary>
        /// <param name="core">Used for core access.</param>
        /// <param name="armService">Used for ARM client access.</param>
        /// <param name="recordService">Needed for saving records.</param>
        public PreparationActivity(ICore core, IArmService armService, IRecordService recordService)
            :base(ChecklistActivityState.Waiting, recordService)
        {
            _core = core;
            _armService = armService;
         }

        /// <summary>
        /// Raised when the activity is activated.
        /// </summary>
        protected override async Task OnActivateAsync(CancellationToken cancellationToken)
        {
            var doc = new XmlDocument();
            // With no resolver, LoadXml does not fetch external DTDs or entities referenced by the
            // returned text.
            doc.XmlResolver = null;
            doc.LoadXml(await _armService.GetRightsManagementDataAsync(_core.Session.User.TechnicianId, ServiceTools.Qualification));
            var node = doc.SelectSingleNode(UserRightsNode);
            // The comparison is exact and case-sensitive, so only a missing node or the text
            // "False" denies rights; "false" or "True" both let activation continue.
            if(node == null || node.InnerText == "False")
            {
                HasNoUserRights = true;
                return;
            }
            await base.OnActivateAsync(cancellationToken);

        }

        /// <summary>
        /// Called when the activity status reset
        /// </summary>
        protected override void OnReset()
        {
            _items = new[] {
                              new ChecklistItem("A)", "EnsureInstrumentInstalled", "DrabeBex:EnsureInstrumentInstalled", new IChecklistItemOption[0], true),

                              new ChecklistItem("B)", "PrepareServiceTools", "DrabeBex:PrepareServiceTools", new IChecklistItemOption[0], true)
                          };
        }

        /// <summary>
        /// Without rights the base finish is bypassed: the state is set to Finished, completion is
        /// raised, and an already completed task is returned.
        /// </summary>
        public override Task Finish()
        {
            if (HasNoUserRights)
            {
                State = ChecklistActivityState.Finished;
                RaiseCompleted();
                return Task.FromResult(0);
            }
            else
            {
                return base.Finish();
            }
        }

        protected override void AppendChecklistTable(FormattedResult formattedResult)
        {
            foreach (IChecklistItem checklistItem in Checklist)
            {
                // Items with no options are skipped; both items set in OnReset have empty option
                // arrays, so they add nothing here.
                if (checklistItem.Options.Any())
                {
                    // First throws InvalidOperationException when an item with options has none
                    // checked.
                    formattedResult.AppendParameter(new TranslatableParameter { Key = checklistItem.TextKey, Value = checklistItem.Options.First(option => option.IsChecked).NameKey });
                }
            }
        }

        protected override void AppendRemarks(FormattedResult formattedResult)
        {
            formattedResult.AppendParameter(new Parameter { Key = "Base:RemarksTitle", Value = Remark });
        }
    }
}
