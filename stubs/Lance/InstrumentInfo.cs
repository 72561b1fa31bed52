// Stand-in for the maker's InstrumentInfo and ModuleInfo (PRIRONOR.Lance.Platform.Services): what a LARS instrument
// says about itself.
namespace PRIRONOR.Lance.Platform.Services
{
    /// <summary>
    /// Type, interface and family of the instrument, and its modules.
    /// </summary>
    public class InstrumentInfo
    {
        public string instrumentType { get; set; }

        public string instrumentInterface { get; set; }

        public string instrumentFamily { get; set; }

        public ModuleInfo[] modules { get; set; }
    }

    /// <summary>
    /// One module of the instrument.
    /// </summary>
    public class ModuleInfo
    {
        public string moduleSerialNumber { get; set; }

        public override string ToString()
        {
            return moduleSerialNumber;
        }
    }
}
