/*
 * Adds the functional-test text to the shared preparation view model: the localized preparation
 * instruction, and one link to the service manual that uses the injected media manager.
 */
using System.Collections.Generic;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Workflow.Preparation;
using PRIRONOR.Calralio.Balance.Properties;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.FunctionalTest.Preparation
{
    public class PreparationActivityViewModel : PreparationBaseActivityViewModel
    {
        /// <summary>
        /// Kept here so InstructionLinks can hand it to each DocumentLink.
        /// </summary>
        private readonly IMediaManager _mediaManager;

        protected sealed override string InstructionText
        {
            get { return Properties.AquariusText.PreparationInstruction; }
        }

        public sealed override List<DocumentLink> InstructionLinks
        {
            // Each read returns a new one-item list, keyed "ServiceManual", with its label taken
            // from Text.ServiceManualLink.
            get { return new List<DocumentLink> { new DocumentLink("ServiceManual", Text.ServiceManualLink, _mediaManager) }; }
        }


        public PreparationActivityViewModel(PreparationActivity activity, IMediaManager mediaManager)
            : base(activity, mediaManager)
        {
            // The same instance also goes to the base constructor above.
            _mediaManager = mediaManager;
        }
    }
}
