/*
 * Opens documents and web links named by keys, reading each key's value from the current device
 * information. File keys fall back to a small built-in table and resolve to the last matching file
 * in a service-library folder. Availability checks return false on any error. The open methods log
 * failures and publish an ErrorEvent instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using PRIRONOR.Calralio.Localization;
using PRIRONOR.Calralio.Core.Properties;
using PRIRONOR.Calralio.Logging;

namespace PRIRONOR.Calralio.Core
{
    public class MediaManager : IMediaManager
    {
        private readonly ICore _core;
        private readonly IFileStore _fileStore;
        private readonly IEventNotifier _eventNotifier;
        private static readonly ILogger Logger = new Logger();

        /// <summary>
        /// Fallback document numbers, used when the device information has no value for a key.
        /// </summary>
        private static readonly IDictionary<string, string> GlobalDocumentNumbers = new Dictionary<string, string>
        {
            {"LarsUserManual", "LARSIII_Quick_Guide_en"},
            {"CheckweigherModels", "CheckWeigher Models"}
        };

        public MediaManager(ICore core, IFileStore fileStore, IEventNotifier eventNotifier)
        {
            _core = core;
            _fileStore = fileStore;
            _eventNotifier = eventNotifier;
        }

        public bool IsLinkAvailable(string documentKey)
        {
            string linkUrl = null;

            try
            {
                // A missing context or missing device information leaves the URL null, which gives
                // false; an exception from the read also gives false.
                _core.Context?.DeviceInfo?.TryReadParameter(documentKey, out linkUrl);
            }
            catch (Exception)
            {
                return false;
            }

            return !String.IsNullOrEmpty(linkUrl);
        }

        public bool IsDocumentAvailable(string documentKey)
        {
            try
            {
                return !String.IsNullOrEmpty(GetDocumentPath(documentKey));
            }
            catch
            {
                return false;
            }
        }

        public void OpenDocument(string documentKey)
        {
            try
            {
                // Case-sensitive: any key containing "Link" is treated as a URL parameter. When
                // its value is missing, nothing opens and nothing is reported.
                if (documentKey.Contains("Link"))
                {
                    string linkUrl = null;
                    _core.Context?.DeviceInfo?.TryReadParameter(documentKey, out linkUrl);

                    if (linkUrl != null)
                    {
                        System.Diagnostics.Process.Start(linkUrl);
                    }
                }
                else
                {
                    System.Diagnostics.Process.Start(GetDocumentPath(documentKey));
                }
            }
            catch (Exception ex)
            {

                // Errors end here, including a null key or a missing file, and are not rethrown.
                Logger.Error("Document " + documentKey + " failed to open", ex);
                _eventNotifier.Publish(new ErrorEvent { RelatedException = ex });
            }

        }

        private string GetDocumentPath(string documentKey)
        {
            string documentNumber = null;
            string documentPath = null;

            _core.Context?.DeviceInfo?.TryReadParameter(documentKey, out documentNumber);
            // A second parameter, named by the key plus "Path", gives the subfolder; without it, a
            // fixed default subfolder is searched.
            _core.Context?.DeviceInfo?.TryReadParameter(documentKey + "Path", out documentPath);

            if (documentNumber == null && GlobalDocumentNumbers.ContainsKey(documentKey))
            {
                documentNumber = GlobalDocumentNumbers[documentKey];
            }

            if (documentNumber != null)
            {
                // Picks the last listed file whose full path contains the number. For example,
                // CheckweigherModels with no device value matches a file named "CheckWeigher
                // Models.pdf".
                var matchedFile = (Directory.GetFiles(Path.Combine(_fileStore.GetBasePath(FileStorePartition.ServiceLibrary), documentPath ?? "LabTec")).Where(file => file.Contains(documentNumber))).LastOrDefault();

                if (matchedFile != null)
                {
                    return matchedFile;
                }
            }
            // Reached when no number is known or no file matches; IsDocumentAvailable turns this
            // into false.
            throw new ArgumentException(LocalizationManager.Translate(CoreText.DsmFileNotFound));
        }

        public void OpenDocument(string documentKey, string documentPath)
        {
            try
            {
                string documentSubstring;
                // This overload uses only the built-in table and the caller's subfolder, never the
                // device information.
                GlobalDocumentNumbers.TryGetValue(documentKey, out documentSubstring);
                if (documentSubstring != null)
                {
                    var matchedFile = (Directory.GetFiles(Path.Combine(_fileStore.GetBasePath(FileStorePartition.ServiceLibrary), documentPath)).Where(file => file.Contains(documentSubstring))).LastOrDefault();


                    if (matchedFile != null)
                    {
                        System.Diagnostics.Process.Start(matchedFile);
                        return;
                    }
                }
                throw new ArgumentException(LocalizationManager.Translate(CoreText.DsmFileNotFound));
            }
            catch (Exception ex)
            {
                Logger.Error("Document " + documentKey + " failed to open", ex);
                _eventNotifier.Publish(new ErrorEvent { RelatedException = ex });
            }

        }
    }
}
