/*
 * Preparation view model that supplies the Aquarius instruction text and two document links, a
 * maintenance work instruction and the service manual. Both links use the media manager that is
 * also given to the base view model.
 */
using System.Collections.Generic;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Workflow.Preparation;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Properties;
using PRIRONOR.Calralio.Balance.Properties;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.Maintenance.Preparation
{
    public class PreparationActivityViewModel : PreparationBaseActivityViewModel
    {
        /// <summary>
        /// Kept here because the link list below is built in this class.
        /// </summary>
        private readonly IMediaManager _mediaManager;

        protected override string InstructionText => AquariusText.PreparationInstruction;
        /// <summary>
        /// A new list and new link objects are created on every read of this property.
        /// </summary>
        public override List<DocumentLink> InstructionLinks => new List<DocumentLink>
        {
            new DocumentLink("MaintenancePreparationInstruction", AquariusText.PmWorkInstruction, _mediaManager),
            new DocumentLink("ServiceManual", Text.ServiceManualLink, _mediaManager)
        };

        public PreparationActivityViewModel(PreparationActivity activity, IMediaManager mediaManager) : base(activity, mediaManager)
        {
            // Stored after the base constructor has run, so the links can use it only once
            // construction has finished.
            _mediaManager = mediaManager;
        }
    }
}
