/*
 * Builds the list of firmware packages for this moisture analyzer by scanning every subdirectory
 * of ArchiveDirectory after the base class has initialized. Each subdirectory must hold exactly
 * one .mot file and a version.xml whose Name, Version, ReleaseDate, Remarks and HwId are read in
 * that order. A package is kept when no identification is given, or when its HwId equals the
 * identification and its name contains the first four characters of the balance model name. Errors
 * in one directory are logged and only that directory is skipped. Firmwares is assigned once,
 * after the whole scan.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Xml;
using PRIRONOR.Calralio.FirmwareUpdate;
using PRIRONOR.Calralio.Logging;


namespace PRIRONOR.Calralio.Balance.MoistureAnalyzer.HE
{
    public class FirmwareArchive : global::PRIRONOR.Calralio.FirmwareUpdate.FirmwareArchive, global::PRIRONOR.Calralio.ISharedExtension
    {
        /// <summary>
        /// Supplies the model name whose first four characters a package name must contain when an
        /// identification is given.
        /// </summary>
        private readonly IBalanceInfo _balanceInfo;

        public FirmwareArchive(global::PRIRONOR.Calralio.ICore core, IBalanceInfo balanceInfo)
            : base(core)
        {
            _balanceInfo = balanceInfo;
        }


        /// <summary>
        /// Stays null until InitializeAsync finishes, then holds only the packages that passed the
        /// filter.
        /// </summary>
        public override IEnumerable<IFirmware> Firmwares { get; protected set; }

        public override async Task InitializeAsync(string identification, CancellationToken cancellationToken)
        {
            // The base initialization is awaited before ArchiveDirectory is enumerated.
            await base.InitializeAsync(identification, cancellationToken);
            var firmwares = new List<IFirmware>();

            // Directory.EnumerateFiles(...).Single throws when a package has no .mot file or more
            // than one. That exception is logged and only that directory is skipped.
            foreach (var dir in Directory.EnumerateDirectories(ArchiveDirectory))
            {
                try
                {
                var init = new Firmware
                           {
                               File = Directory.EnumerateFiles(dir).Single(file => file.EndsWith(".mot"))
                           };


                using (StringReader sr = new StringReader(File.ReadAllText(Path.Combine(dir, "version.xml"))))
                using (XmlReader reader = XmlReader.Create(sr))
                {
                    try
                    {
                        reader.MoveToContent();
                        // ReadToFollowing only moves forward, so these elements must appear in
                        // version.xml in exactly this order.
                        reader.ReadToFollowing("Name");
                        init.Name = reader.ReadElementContentAsString();
                        reader.ReadToFollowing("Version");
                        init.Version = reader.ReadElementContentAsString();
                        reader.ReadToFollowing("ReleaseDate");
                        init.ReleaseDate = reader.ReadElementContentAsDateTime();
                        reader.ReadToFollowing("Remarks");
                        init.Remarks = reader.ReadElementContentAsString();
                        reader.ReadToFollowing("HwId");
                        // With an empty identification every readable package is accepted, and
                        // HwId is never read because || short-circuits. Otherwise both checks must
                        // hold: for example, a model name "ABCD-1" requires the package name to
                        // contain "ABCD". A model name shorter than four characters makes
                        // Substring throw, and the inner catch logs that.
                        if (string.IsNullOrEmpty(identification) || (identification == reader.ReadElementContentAsString() && init.Name.Contains(_balanceInfo.ModelName.Substring(0, 4))))
                        {
                            firmwares.Add(init);
                        }
                    }
                    catch (Exception e)
                    {
                        // A malformed version.xml drops only this package.
                        new Logger().Error($"{dir}\\version.xml {e.Message}");
                    }
                    
                }
                }
                catch (Exception e)
                {
                    new Logger().Error($"{dir} {e.Message}");
                }
            }

            // The property is replaced as a whole, so readers see either the old list or the
            // finished one.
            Firmwares = firmwares;
        }

    }

}
