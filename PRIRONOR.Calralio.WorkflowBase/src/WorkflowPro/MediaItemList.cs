/*
 * Collects media items that share one IMediaManager and derives display state from how many there
 * are. IsVisibleList is true once at least one item is added, and Title returns
 * MediaInstructionTitle. Items can be built from a name and key with the list's manager, or added
 * ready-made.
 */
using System;
using System.Collections.Generic;
using PRIRONOR.Calralio.Properties;

namespace PRIRONOR.Calralio.WorkflowBase.WorkflowPro
{
    /// <summary>
    /// Class to handle a list of media documents.
    /// <para />
    /// The Title depends on whether a single media item or several media items are present.
    /// </summary>
    public class MediaItemList : IMediaItemList
    {
        #region Member


        readonly IMediaManager _MediaManager;
        readonly IList<IMediaItem> _MediaItems = new List<IMediaItem>();


        /// <summary>
        /// Both titles start as Text.InstructionsTitle, so the title does not vary with the count
        /// until one of the setters is called.
        /// </summary>
        protected string _MediaInstructionTitle = Text.InstructionsTitle;
        protected string _MediaInstructionsTitle = Text.InstructionsTitle;


        #endregion

        #region Properties

        #region MediaItems
        /// <summary>
        /// Returns the backing list itself cast to the read-only interface, so later additions show
        /// up through it.
        /// </summary>
        public IReadOnlyList<IMediaItem> MediaItems => (IReadOnlyList<IMediaItem>)_MediaItems;
        #endregion
        public string MediaInstructionTitle
        {
            get
            {
                // More than one item selects _MediaInstructionTitle, and zero or one selects
                // _MediaInstructionsTitle. For example, two items show the value passed to
                // SetMediaInstructionTitle.
                if (null != _MediaItems && 1 < _MediaItems.Count)
                {
                    return _MediaInstructionTitle;
                }
                else
                {
                    return _MediaInstructionsTitle;
                }
            }
        }


        #endregion

        #region IDocumentDataItem Properties

        public bool IsVisibleList
        {
            get
            {
                if (null != _MediaItems && 0 < _MediaItems.Count)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }


        public string Title
        {
            get
            {
                return MediaInstructionTitle;
            }
        }

        #endregion

        #region Constructors

        public MediaItemList(IMediaManager mediaManager)
        {
            _MediaManager = mediaManager;
        }
        #endregion

        #region AddDocument

        public void AddMediaItem(string docName, string docKey, bool isVisible = true, bool isOnlyVisibleIfHyperLinkIsPresent = false)
        {
            _MediaItems.Add( new  MediaItem(docName, docKey, _MediaManager, isVisible, isOnlyVisibleIfHyperLinkIsPresent));
        }

        /// <summary>
        /// The given item keeps whatever manager it was built with, which need not be this list's.
        /// </summary>
        public void AddMediaItem(MediaItem mediaItem)
        {
            _MediaItems.Add(mediaItem);
        }

        public void SetMediaInstructionTitle(string title)
        {
            _MediaInstructionTitle = title;
        }
        public void SetMediaInstructionsTitle(string title)
        {
            _MediaInstructionsTitle = title;
        }

        #endregion
    }
}
