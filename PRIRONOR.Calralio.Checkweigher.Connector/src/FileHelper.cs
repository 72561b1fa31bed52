/*
 * Provides one recursive directory copy: files of the source are copied into the target with
 * overwrite, then each subdirectory is handled by a call on the matching child paths. Target files
 * that the source lacks are left in place.
 */
using System.IO;
using System.Linq;

namespace PRIRONOR.Calralio.Checkweigher
{
    public class FileHelper
    {
        /// <summary>
        /// copy the content of sourceDirectory to destinationDirectory.
        /// not copying sourceDirectory itself, but creating destinationDirectory, when needed.
        /// </summary>
        public static void CopyDirectoryRecursively(string sourceDirectory, string destinationDirectory)
        {
            Directory.CreateDirectory(destinationDirectory);
            foreach (string file in Directory.GetFiles(sourceDirectory))
            {
                string dest = Path.Combine(destinationDirectory, Path.GetFileName(file));
                File.Copy(file, dest, true);
            }
            foreach (string folder in Directory.GetDirectories(sourceDirectory))
            {
                // The folder's last path segment, used to build both child paths.
                string name = folder.Split(Path.DirectorySeparatorChar).Last();

                CopyDirectoryRecursively(Path.Combine(sourceDirectory, name), Path.Combine(destinationDirectory, name));
            }
        }
    }
}
