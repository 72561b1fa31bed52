/*
 * Concrete archive with the inherited scanning behavior, also marked with ISharedExtension.
 */
namespace PRIRONOR.Calralio.Balance.OemBalances.FirmwareUpdate
{
    using PRIRONOR.Calralio.FirmwareUpdate;

    public class MotorolaSFirmwareArchive : MotorolaSBaseFirmwareArchive, ISharedExtension
    {
        public MotorolaSFirmwareArchive(ICore core)
            : base(core)
        {
        }
    }
}
