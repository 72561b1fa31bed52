using System.ComponentModel.DataAnnotations;
using PRIRONOR.Calralio.Balance.Properties;

namespace PRIRONOR.Calralio.Balance.FileDownload
{
    /// <summary>
    /// Kinds of file that can be downloaded from the balance, with localized names.
    /// </summary>
    public enum FileType
    {
        [Display(ResourceType = typeof(Text), Name = nameof(Text.CellDataFile))]
        CellDataFile,
        [Display(ResourceType = typeof(Text), Name = nameof(Text.AnalogPcbDataFile))]
        AnalogPcbDataFile,
        [Display(ResourceType = typeof(Text), Name = nameof(Text.DeviceConfigurationFile))]
        DeviceConfigurationFile,
        // The names the OEM balances (part 028) use.
        Log, Audit,
        // The names the moisture analyzers (part 027) use.
        [Display(ResourceType = typeof(Text), Name = nameof(Text.DeviceConfigurationFile))] DeviceConfiguration = DeviceConfigurationFile, ReadableConfiguration = Audit + 1, WeighingLog,
        // The names the MarcoPolo balances (part 026) use.
        FactoryReset = WeighingLog + 1, InternalWeightTest
    }
}
