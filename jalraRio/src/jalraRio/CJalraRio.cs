using System.Threading;
using DeviceAdapter;
using SimpleLogging;
using System.Timers;

namespace jalraRio
{
    public partial class CJalraRio 
    {
        /// <summary>
        /// Reference to the CJalraRio implementation.
        /// </summary>
        public CJalraRio drabeBexCpy;

        /// <summary>
        /// Reference to the device adapter.
        /// </summary>
        private CDeviceAdapter device;

        /// <summary>
        /// Reference to the receiver thread of the DrabeBex device adapter.
        /// </summary>
        private ReceiverThread receiverThread;

        /// <summary>
        /// Thread to send life sign
        /// </summary>
        private Thread lifeSignThread;
        private bool runLifeSignThread;

        /// <summary>
        /// The name of the connected com port (needed for displaying the com port name on user interface devices).
        /// </summary>
        private string m_connectedComPortName = null;
        
        /// <summary>
        /// Parameter that is not used by the drabeBex hardware.
        /// </summary>
        const uint IGNORE_PARAM = 999999;
        /// <summary>
        /// Marker values for readings that could not be taken.
        /// </summary>
        const float INVALID_VALUE = -999.9f;
        const int INVALID_VALUE_INT = -999;
        /// <summary>
        /// Timeout for movement reports such as rack and lift position reached.
        /// </summary>
        const int DEFAULT_TIMEOUT_XYZ = 15000;

        /// <summary>
        /// An DrabeBex versions.txt file contains a list of available firmware and a compatibility table for all available TMs.
        /// Each firmware needs to start with a individual prefix; the suffix of this files needs to start with the firmware version.
        /// Example for the main board firmware: drabeBexMainFw_2.43.0.5600
        /// </summary>
        private const string fwVersionFilePrefix = "drabeBexMainFw_";

        /// <summary>
        /// The drabeBex test state.
        /// </summary>
        private EDrabeBexTestState testState;

        /// <summary>
        /// The current rack type.
        /// </summary>
        private DrabeBexRackType rack;

        /// <summary>
        /// The current modern times rack type.
        /// </summary>
        private EModernTimes_RackType rackType;

        private bool towerB_available = false;

        private bool aliquotationHead = false;

        private bool maxNotPro = false;

        /// <summary>
        /// The rack and arm homing positions. The adjustment offsets of the final inspection
        /// are computed relative to these positions.
        /// </summary>
        private int rackHomingPos;
        private int armHomingPos;

        #region fields for final inspection mechanics
        /// <summary>
        /// The rotation wheel home position.
        /// </summary>
        private int rotationHomePosition = 0;

        private int rotationOldAdjustValue = 0;
        #endregion

        #region fields for beaker detection
        internal const int NUMBER_OF_CAL_VALUES = 4;

        private int calValueZ1;

        private int calValueZ2;

        private int defaultSamplePos;

        private int manualCalValueZ1 = 0;

        private int manualCalValueZ2 = 0;

        private int oldCalValueZ1;

        private bool beakerDetection;
        #endregion

        #region fields for final inspection tests
        /// <summary>
        /// Also passed as the acknowledge timeout for rack and lift movement commands.
        /// </summary>
        private const int rackTestPos = 1000;
        private const int rackTestPosFI = 1500;
        private const int rackFullturnPos = 12040;
        private const int rackFullturnPosKF = 4720;
        private const int armHomePos = -100;
        private const int armTestPos = 2000;
        private EModernTimes_Channel m_originChannel;
        private EModernTimes_ChannelType m_originType;

        #endregion
    }
}
