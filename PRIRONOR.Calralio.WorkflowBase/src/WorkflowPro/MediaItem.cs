/*
 * Describes one media document by name and key, and routes every query and open request through
 * the injected IMediaManager using DocumentKey. Both commands are created once in the constructor
 * without a CanExecute predicate, so they are always enabled. OpenCommand opens by key alone,
 * while OpenWithPathCommand passes DocumentPath as well. DocumentName, HyperLink and the
 * visibility and open flags are plain settable data that this class never reads.
 */
using Prism.Commands;

namespace PRIRONOR.Calralio.WorkflowBase.WorkflowPro
{
    public class MediaItem : IMediaItem
    {

        #region Members
        public string DocumentName { get; set; }
        public string HyperLink { get; set; }
        readonly IMediaManager _MediaManager;
        #endregion

        #region Properties
        public string DocumentKey { get; set; }

        /// <summary>
        /// The constructor does not set this, so it stays null until assigned and
        /// OpenDocumentWithPath passes whatever it holds.
        /// </summary>
        public string DocumentPath { get; set; }
        public bool IsVisible { get; set; }

        public bool IsOnlyVisibleIfHyperLinkIsPresent { get; set; }
        public bool isOpen { get; set; }

        /// <summary>
        /// Asked of the manager on every read, with no caching and no change notification.
        /// </summary>
        public bool IsDocumentAvailable
        {
            get
            {
                return _MediaManager.IsDocumentAvailable(DocumentKey);
            }
        }
        public bool IsLinkAvailable
        {
            get
            {
                return _MediaManager.IsLinkAvailable(DocumentKey);
            }
        }

        #region OpenCommand

        private DelegateCommand _OpenCommand;
        public DelegateCommand OpenCommand
        {
            get
            {
                return this._OpenCommand;
            }
        }
        #endregion

        #region OpenWithPathCommand

        private DelegateCommand _OpenWithPathCommand;
        public DelegateCommand OpenWithPathCommand
        {
            get
            {
               return this._OpenWithPathCommand;
            }
        }
        #endregion
        #endregion

        #region Constructors

        public MediaItem(string documentName, string documentKey, IMediaManager mediaManager, bool isVisible = true, bool isOnlyVisibleIfHyperLinkIsPresent = false)
        {
            this.DocumentName = documentName;
            this.DocumentKey = documentKey;
            // Each availability property and command calls this manager directly, so it must be
            // usable before any of them is touched.
            this._MediaManager = mediaManager;
            IsVisible = isVisible;
            this.IsOnlyVisibleIfHyperLinkIsPresent = isOnlyVisibleIfHyperLinkIsPresent;

            this._OpenCommand = new DelegateCommand(OpenDocument);
            this._OpenWithPathCommand = new DelegateCommand(OpenDocumentWithPath);
        }

        #endregion

        #region Methodes
        public void OpenDocument()
        {
            _MediaManager.OpenDocument(DocumentKey);
        }
        
        public void OpenDocumentWithPath()
        {
            _MediaManager.OpenDocument(DocumentKey,DocumentPath);
        }

        #endregion
    }
}
