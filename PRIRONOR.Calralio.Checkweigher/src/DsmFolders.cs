using System;
using System.IO;

namespace PRIRONOR.Calralio.Checkweigher
{
    /// <summary>
    /// The program's folder of the DSM client on this computer, where DSM puts the files it downloads for it.
    /// </summary>
    internal static class DsmFolders
    {
        public static string Lars => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Synerex Alnolor", "DSM", "LARS III");
    }
}
