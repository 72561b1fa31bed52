/*
 * Wraps the Win32 private-profile functions to read, write and delete key/value pairs in one INI
 * file whose full path is fixed at construction. Every call that omits a section uses the
 * executing assembly's name as the section, so reads and writes made without a section meet in the
 * same place.
 */
using System.IO;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Text;
using System.Reflection;

namespace PRIRONOR.Calralio.Balance.DaVinci.Narfi.Diagnostics.Hoover
{
    class IniFile
    {
        string Path;
        string EXE = Assembly.GetExecutingAssembly().GetName().Name;

        [DllImport("kernel32", CharSet = CharSet.Unicode)]
        private static extern long WritePrivateProfileString(string Section, string Key, string Value, string FilePath);

        [DllImport("kernel32", CharSet = CharSet.Unicode)]
        private static extern int GetPrivateProfileString(string Section, string Key, string Default, StringBuilder RetVal, int Size, string FilePath);

        /// <summary>
        /// Creates the fixed LARS_III folder whenever any non-empty path is passed, whatever folder
        /// that path names. With no path, the file is the assembly name plus .ini, resolved against
        /// the current directory.
        /// </summary>
        public IniFile(string IniPath = null)
        {
            if(IniPath?.Length > 0 && !Directory.Exists(@"C:\LARS_III"))
            {
                System.IO.Directory.CreateDirectory(@"C:\LARS_III");
            }

            Path = new FileInfo(IniPath ?? EXE + ".ini").FullName.ToString();
        }

        public string Read(string Key, string Section = null)
        {
            var RetVal = new StringBuilder(255);
            // Values longer than 254 characters come back cut, because the 255-size buffer also
            // holds the terminating null. A missing key returns the empty default.
            GetPrivateProfileString(Section ?? EXE, Key, "", RetVal, 255, Path);
            return RetVal.ToString();
        }

        public void Write(string Key, string Value, string Section = null)
        {
            WritePrivateProfileString(Section ?? EXE, Key, Value, Path);
        }

        public void DeleteKey(string Key, string Section = null)
        {
            Write(Key, null, Section ?? EXE);
        }

        public void DeleteSection(string Section = null)
        {
            Write(null, null, Section ?? EXE);
        }

        public bool KeyExists(string Key, string Section = null)
        {
            // A key that is present but holds an empty value also reports false.
            return Read(Key, Section).Length > 0;
        }
    }
}
