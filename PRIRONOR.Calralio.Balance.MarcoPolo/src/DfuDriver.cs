/*
 * Describes a DFU USB driver as a shared extension: a fixed description and an installer path
 * under the current user's roaming application-data folder.
 */
using System;
using System.IO;

namespace PRIRONOR.Calralio.Balance.MarcoPolo
{
    public class DfuDriver : IDriver, ISharedExtension
    {
        public string Description { get; set; } = "PRIRONOR DFU USB driver";
        public string InstallerPath { get; set; } = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), @"Synerex Alnolor\DSM\Lars III\Data\Drivers\MT_DFUDriverInstaller.msi");
    }
}
