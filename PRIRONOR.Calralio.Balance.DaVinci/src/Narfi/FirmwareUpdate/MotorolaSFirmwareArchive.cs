/*
 * Builds the list of firmware packages found in an archive folder, one package per subdirectory.
 * MotorolaSFirmwareArchive is the concrete type, marked with ISharedExtension, and takes all its
 * behaviour from the abstract base. InitializeAsync first lets the base class initialize, then
 * reads each subdirectory's two .mot files and its version.xml. It keeps the packages whose
 * hardware id matches the requested identification. Firmwares is replaced only after every
 * subdirectory has been read, so any exception leaves the previous list in place.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Balance.Properties;
using PRIRONOR.Calralio.FirmwareUpdate;


namespace PRIRONOR.Calralio.Balance.DaVinci.Narfi.FirmwareUpdate
{
    public class MotorolaSFirmwareArchive:
            MotorolaSBaseFirmwareArchive,
            ISharedExtension
    {
        public MotorolaSFirmwareArchive(ICore core)
            : base(core)
        {
        }
    }

    public abstract class MotorolaSBaseFirmwareArchive:
        FirmwareArchive
    {
        public MotorolaSBaseFirmwareArchive(ICore core)
            : base(core)
        {
        }

        public override IEnumerable<IFirmware> Firmwares
        {
            get;
            protected set;
        }

        public override async Task InitializeAsync(string identification, CancellationToken cancellationToken)
        {
            await base.InitializeAsync(identification, cancellationToken);
            var firmwares = new List<IFirmware>();

            // One malformed subdirectory stops the whole initialization, since only XmlException
            // is caught here, and it is rethrown.
            foreach (string dir in Directory.EnumerateDirectories(ArchiveDirectory))
            {
                // Single throws unless exactly one matching .mot file of each kind is in the
                // folder. The name test runs on the file name only, not the full path.
                var firmware = new Firmware
                {
                    File = Directory.EnumerateFiles(dir).Single(file => file.EndsWith(".mot") && Path.GetFileName(file).Contains("NarfiDlcDevice")),
                    SubFile1 = Directory.EnumerateFiles(dir).Single(file => file.EndsWith(".mot") && Path.GetFileName(file).Contains("CellConnector"))
                };

                var versionFileName = "version.xml";
                // A missing version.xml throws FileNotFoundException from ReadAllText.
                string text = File.ReadAllText(Path.Combine(dir, versionFileName));

                using (var reader = new StringReader(text))
                using (var xmlReader = System.Xml.XmlReader.Create(reader))
                {
                    try
                    {
                        xmlReader.MoveToContent();
                        // ReadToFollowing only moves forward, so the elements must appear in this
                        // order: Name, Version, ReleaseDate, Remarks, HwId.
                        xmlReader.ReadToFollowing("Name");

                        firmware.Name = xmlReader.ReadElementContentAsString();

                        //Version
                        xmlReader.ReadToFollowing("Version");

                        firmware.Version = xmlReader.ReadElementContentAsString();

                        xmlReader.ReadToFollowing("ReleaseDate");

                        // ReleaseDate must be in XML Schema dateTime form, or an XmlException
                        // follows.
                        firmware.ReleaseDate = xmlReader.ReadElementContentAsDateTime();

                        xmlReader.ReadToFollowing("Remarks");

                        firmware.Remarks = xmlReader.ReadElementContentAsString();

                        xmlReader.ReadToFollowing("HwId");
                        // A null or empty identification accepts every package. Otherwise HwId
                        // must match exactly, case included.
                        if (string.IsNullOrEmpty(identification) || identification == xmlReader.ReadElementContentAsString())
                        {
                           firmwares.Add(firmware);
                        }
                    }
                    catch (System.Xml.XmlException e)
                    {
                        // The new exception carries the file name and the failing line and
                        // position, but not the original exception.
                        string details = $"{Text.SoftwarePackageCouldNotConvert} {Text.Line} {e.LineNumber}  {Text.Position} {e.LinePosition}";
                        throw new System.Xml.XmlException(versionFileName + "\r\n" + details);
                    }
                }
            }

            Firmwares = firmwares;
        }
    }
}
