/*
 * Base view model for preparation activities that requires derived classes to supply instruction
 * links. Each DocumentLink holds a document number and link text. It hands both opening the
 * document and checking whether it is available to the media manager.
 */
namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Workflow.Preparation
{
    using System;
    using System.Collections.Generic;
    using CommonBaseClasses.Certification.CertificateReport.Preparation;
    using Prism.Commands;

    public abstract class PreparationBaseActivityViewModel : AnaNewDevicesPreparationBaseActivityViewModel
    {
        public abstract List<DocumentLink> InstructionLinks { get; }

        public PreparationBaseActivityViewModel(PreparationBaseActivity activity, IMediaManager mediaManager)
            : base(activity, mediaManager)
        {
        }
    }

    public class DocumentLink
    {
        public string LinkText { get; }
        public DelegateCommand OpenLinkCommand { get; }
        private readonly string _documentNumber;
        private readonly IMediaManager _mediaManager;

        public DocumentLink(string documentNumber, string linkText, IMediaManager mediaManager)
        {
            // All three arguments are required and stored in read-only members, so OpenLink and
            // DocumentExists always have a document number and media manager.
            if (documentNumber == null) throw new ArgumentNullException("documentNumber");
            if (linkText == null) throw new ArgumentNullException("linkText");
            if (mediaManager == null) throw new ArgumentNullException("mediaManager");

            LinkText = linkText;
            _documentNumber = documentNumber;
            _mediaManager = mediaManager;
            OpenLinkCommand = new DelegateCommand(OpenLink);
        }

        private void OpenLink()
        {
            _mediaManager.OpenDocument(_documentNumber);
        }

        /// <summary>
        /// Asked of the media manager on every read rather than cached, so it follows changes in
        /// availability.
        /// </summary>
        public bool DocumentExists
        {
            get { return _mediaManager.IsDocumentAvailable(_documentNumber); }
        }
    }
}
