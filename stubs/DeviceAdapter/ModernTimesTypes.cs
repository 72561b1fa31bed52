// Stand-in for the data classes of the vendor DeviceAdapter assembly, with the fields that
// jalraRio reads and writes.
using System.Collections.Generic;

namespace DeviceAdapter
{
    public enum EDeviceAdapterReceiveResult
    {
        eDeviceAdapterReceiveResult_Ok,
        eDeviceAdapterReceiveResult_FramingError,
        eDeviceAdapterReceiveResult_Error,
        /// <summary>
        /// Nothing was received because there is no link.
        /// </summary>
        eDeviceAdapterReceiveResult_Timeout
    }

    /// <summary>
    /// One message of the sample changer: its id, the number of parameters and the parameters.
    /// </summary>
    public class ModernTimesMessage
    {
        public uint cmd;
        public uint length;
        public List<uint> paramsList = new List<uint>();
        public string pParmsLogMessage;
    }

    public class ModernTimesOptions
    {
        public int m_availableOptions;
        public int m_boardInSlot0;
        public int m_boardInSlot1;
        public int m_boardRevisionInSlot0;
        public int m_boardRevisionInSlot1;
        public int m_nofCoverUps;
        public int m_nofPumps;
        public int m_nofStirrers;
    }

    public class ModernTimesRackType
    {
        public string m_uid;
        public int m_type;
        public int m_family;
        public int m_valid;
    }

    public class ModernTimesRackInfo
    {
        public int m_numberOfBeakers;
        public int m_numberOfReachableBeakers;
        public int m_numberOfRows;
        public uint m_beakerVolume;
        public uint m_beakerHeight;
        public int m_nNumberOfBeakersForRFID;
        public int m_nNumberOfBeakersForBarcode;
        public int m_eRackDataStatus;
    }

    public class ModernTimesTowerTypeInfo
    {
        public bool m_bTowerAvailable;
        public int m_towerType;
        public int m_towerOrientation;
    }

    public class ModernTimesFatalError
    {
        public int m_source;
        public int m_reason;
        public int m_details;
    }

    public class RackBeakerPosition
    {
        public int m_realBeakerPos;
        public bool m_realBeakerPosValid;
    }

    public class ModernTimesGasFlow
    {
        public float flowAverage;
    }

    public class FirmwareInformation
    {
        public uint majorVersion;
        public uint minorVersion;
    }
}
