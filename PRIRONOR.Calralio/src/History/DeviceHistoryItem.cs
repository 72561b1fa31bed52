/*
 * Represents one device history entry whose details live in an XML record file read through the
 * file store. Model, serial number, activity, context and the formatted result load lazily: their
 * getters call ReadDetails until a parse has succeeded. ReadDetails fills the fields from the
 * file's Header and FormattedResult elements. HasDetails and IsDownloading are set from outside
 * the class, and both raise change notifications for the derived HasNoDetails flag.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Xml;
using PRIRONOR.Calralio.DSM.Arm.V1;
using PRIRONOR.Calralio.Localization;
using PRIRONOR.Calralio.Logging;
using PRIRONOR.Calralio.Record;

namespace PRIRONOR.Calralio.History
{
    public class DeviceHistoryItem : ObservableObject, IHistoryItem
    {
        [SuppressMessage("Microsoft.Naming", "CA1411:AvoidCustomAttributesWithoutBaseType", Justification = "IHistoryItem is not 'publicly' exposed.")]
        private static readonly ILogger Logger = new Logger();

        private readonly ICore _core;
        private readonly IFileStore _fileStore;
        private bool _hasDetails;
        private bool _isDownloading;
        /// <summary>
        /// Becomes true only after a full, exception-free parse; while it is false, every detail
        /// getter retries ReadDetails.
        /// </summary>
        private bool _detailsRead;

        private FormattedResult _formattedResult;
        private string _model;
        private string _serialNumber;
        private string _activity;
        private string _context;

        public string Name { get; internal set; }
        public DateTime Timestamp { get; internal set; }
        /// <summary>
        /// True only when there are no details and none are being downloaded, so a running download
        /// hides the no-details state.
        /// </summary>
        public bool HasNoDetails
        {
            get { return !HasDetails && !IsDownloading; }
        }

        /// <summary>
        /// Must be set before ReadDetails or any detail getter runs; its File names the record file
        /// to read.
        /// </summary>
        internal ServiceEvent ServiceEvent { get; set; }

        public bool HasDetails
        {
            get
            {
                return _hasDetails;
            }
            internal set
            {
                _hasDetails = value;
                RaisePropertyChanged("HasDetails");
                RaisePropertyChanged("HasNoDetails");
            }
        }

        public bool IsDownloading
        {
            get { return _isDownloading; }
            internal set
            {
                _isDownloading = value;
                RaisePropertyChanged("IsDownloading");
                RaisePropertyChanged("HasNoDetails");
            }
        }

        public FormattedResult FormattedResult
        {
            get
            {
                // Unlike the other getters, this one skips ReadDetails when HasDetails is false
                // and returns whatever is stored, which is null unless an earlier read filled it.
                if (!_detailsRead && HasDetails)
                {
                    ReadDetails();
                }
                return _formattedResult;
            }
        }

        public string Model
        {
            get
            {
                // When HasDetails is false, ReadDetails returns at once and the field is returned
                // as it stands, null if never read; with no ServiceEvent set, this throws
                // InvalidOperationException.
                if (!_detailsRead)
                {
                    ReadDetails();
                }
                return _model;
            }
        }

        public string SerialNumber
        {
            get
            {
                if (!_detailsRead)
                {
                    ReadDetails();
                }
                return _serialNumber;
            }
        }

        public string Activity
        {
            get
            {
                if (!_detailsRead)
                {
                    ReadDetails();
                }
                return _activity;
            }
        }

        public string Context
        {
            get
            {
                if (!_detailsRead)
                {
                    ReadDetails();
                }
                return _context;
            }
        }

        public DeviceHistoryItem(ICore core, IFileStore fileStore)
        {
            _core = core;
            _fileStore = fileStore;
        }

        /// <summary>
        /// Reads the record file named by ServiceEvent.File from the Records partition and scans it
        /// for a Header element, whose children fill the text fields, and a FormattedResult
        /// element, whose inner XML is deserialized.
        /// </summary>
        public void ReadDetails()
        {
            if (ServiceEvent == null)
            {
                throw new InvalidOperationException();
            }

            // With no details there is nothing to read; _detailsRead stays false, so a call after
            // a successful download will read the file.
            if (!HasDetails)
            {
                return;
            }

            try
            {
                using (StringReader sReader = new StringReader(_fileStore.ReadAllText(FileStorePartition.Records, ServiceEvent.File)))
                {
                    using (var reader = XmlReader.Create(sReader))
                    {
                        reader.MoveToContent();
                        while (reader.Read())
                        {
                            if (reader.NodeType == XmlNodeType.Element)
                            {
                                if (reader.Name == "Header")
                                {
                                    DeserializeHeaderInformation(reader.ReadSubtree());
                                }

                                if (reader.Name == "FormattedResult")
                                {
                                    _formattedResult = FormattedResult.Deserialize(reader.ReadInnerXml());
                                }
                            }
                        }
                    }
                }
                _detailsRead = true;
            }
            catch (FileStoreFileNotFoundException)
            {
                // A missing file clears the result without logging and leaves _detailsRead false,
                // so the next access tries again.
                _formattedResult = null;
            }
            catch (Exception ex)
            {
                // Any other failure is logged; fields already set from a partly read header keep
                // their values.
                Logger.Error(ex);

                _formattedResult = null;
            }
        }

        /// <summary>
        /// Walks the children of the Header subtree. ReadElementContentAsString consumes the whole
        /// element, so known names need no extra Read; unknown elements and non-element nodes
        /// advance by one node.
        /// </summary>
        private void DeserializeHeaderInformation(XmlReader reader)
        {
            string type = null;

            while (!reader.EOF)
            {
                if (reader.IsStartElement())
                {
                    switch (reader.Name)
                    {
                        case "Type":
                            type = reader.ReadElementContentAsString();
                            break;
                        case "Task":
                            // The task text is translated and also becomes the item's Name,
                            // replacing the event name the provider set.
                            _activity = LocalizationManager.Translate(reader.ReadElementContentAsString());
                            Name = _activity;
                            break;
                        case "ContextType":
                            // ContextType is resolved to a display name through the core rather
                            // than translated.
                            _context = _core.GetActivityDisplayName(reader.ReadElementContentAsString());
                            break;
                        case "Model":
                            _model = LocalizationManager.Translate(reader.ReadElementContentAsString());
                            break;
                        case "SerialNumber":
                            _serialNumber = LocalizationManager.Translate(reader.ReadElementContentAsString());
                            break;
                        default:
                            reader.Read();
                            break;
                    }
                }
                else
                {
                    reader.Read();
                }
            }

            // Fallbacks for the case the short /long text information is not within the XML file.
            if (_activity == null)
            {
                // If the header had no Task element, the display name for Type is used instead,
                // and null is passed when Type was absent as well.
                _activity = _core.GetActivityDisplayName(type);
                Name = _activity;
            }
        }
    }
}
