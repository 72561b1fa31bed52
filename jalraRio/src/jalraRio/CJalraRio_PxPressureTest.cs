using System.Timers;
using DeviceAdapter;
using System.Threading;
using SimpleLogging;

namespace jalraRio
{
    /// <summary>
    /// Contains all necessary fields for PX pressure leak test.
    /// </summary>
    public partial class CJalraRio
    {
        #region consts
        /// <summary>
        /// Timeout for receiving a pressure notification during the PX pressure test.
        /// </summary>
        const int PX_PRESSURE_NOTIF_TIMEOUT = 2000;
        #endregion

        #region pressure logger
        SimpleLogger pxPressureLogger;
        #endregion

        #region sensor values
        float internalSensorA;
        float internalSensorB;
        float externalSensorA;
        float externalSensorB;
        #endregion

        #region flow sensor offline adjustment
        private const float flowAdjustPointA = 50;
        private const float flowAdjustPointB = 200;
        private const float flowAdjustMaxError = 20;
        #endregion
    }
}
