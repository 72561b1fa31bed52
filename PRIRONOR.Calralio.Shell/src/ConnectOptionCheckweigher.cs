/*
 * Connect entry that also offers a link. Its command opens the supported-models document through
 * the media manager, passing a fixed folder path.
 */
namespace PRIRONOR.Calralio.Shell
{
    using PRIRONOR.Calralio.Shell.Properties;
    using Prism.Commands;

    public class ConnectOptionCheckweigher : ConnectOption
    {
        private readonly IMediaManager _mediaManager;

        public string HyperLinkText { get; }

        public DelegateCommand OpenLinkCommand { get; private set; }

        public ConnectOptionCheckweigher(Connector.IConnector connector, IMediaManager mediaManager)
        {
            this.Connector = connector;
            this.Name = connector.Name;
            this._mediaManager = mediaManager;

            // Marks the entry as carrying a link, with the link label taken from resources.
            this.IsHyperLinkPresent = true;
            this.HyperLinkText = LarsText.SupportedModels;

            this.OpenLinkCommand = new DelegateCommand(this.OpenLink);
        }


        private void OpenLink()
        {
            this._mediaManager.OpenDocument("CheckweigherModels", @"PI_CW\900 Other Useful Documents\LARS");
        }
    }
}
