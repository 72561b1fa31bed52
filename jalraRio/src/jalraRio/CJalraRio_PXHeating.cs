using System.Threading;
using System.Timers;
using DeviceAdapter;

namespace jalraRio
{
    /// <summary>
    /// Contains all necessary fields for the PX heating test.
    /// </summary>
    public partial class CJalraRio
    {
        #region fields
        /// <summary>
        /// Set this value if you want to reset the temp after a PX heating test (heating of the pump to a certain temp).
        /// </summary>
        private bool resetTempAfterPXHeatingTest = false;

        /// <summary>
        /// Thread for managing PX heating test.
        /// </summary>
        private Thread pxHeatingThread;

        // Indicates if the heating thread is running
        private bool pxHeatingThreadRunning;

        private const bool isSampleValve1Inverted_setState = false;
        private const bool isSampleValve1Inverted_getState = false;

        #endregion

        #region properties
        private DrabeBexPXHeatingResults pxHeatingResults { get; set; }

        private bool bPXHeatingTestFinished { get; set; }

        private EDrabeBexPXHeatingTestStep pxHeatingTestStep { get; set; }

        private AutoResetEvent evtStartPXHeatingTest { get; set; }

        private AutoResetEvent evtStopPXHeatingTest { get; set; }

        private System.Timers.Timer timerStartupDelay { get; set; }

        private bool startupTimerElapsed { get; set; }
        #endregion

        #region thread handling
        /// <summary>
        /// Starts the thread only once; a second call while pxHeatingThread is set does nothing.
        /// </summary>
        private void startPXHeatingThread()
        {
            if (pxHeatingThread == null)
            {
                pxHeatingThread = new Thread(new ThreadStart(_pxHeatingTest));
                pxHeatingThread.Start();
                pxHeatingThreadRunning = true;

                evtStartPXHeatingTest = new AutoResetEvent(false);
                evtStopPXHeatingTest = new AutoResetEvent(false);

                // One shot 20000 ms startup delay timer; it is created disabled and must be
                // enabled to start.
                timerStartupDelay = new System.Timers.Timer(20000);
                timerStartupDelay.Elapsed += new ElapsedEventHandler(onStartupTimerElapsed);
                timerStartupDelay.Enabled = false;
                timerStartupDelay.AutoReset = false;
            }
        }

        private void stopPXHeatingThread()
        {
            pxHeatingThreadRunning = false;
        }

        /// <summary>
        /// Gives the thread 1000 ms to end after the run flag is cleared before it is aborted.
        /// </summary>
        private void abortPXHeatingThread()
        {
            try
            {
                pxHeatingThreadRunning = false;
                if (pxHeatingThread != null)
                {
                    pxHeatingThread.Join(1000);
                    pxHeatingThread.Abort();
                    pxHeatingThread = null;
                }
                // Runs only after startPXHeatingThread created the timer, otherwise
                // timerStartupDelay is null.
                timerStartupDelay.Dispose();
            }
            catch (ThreadAbortException)
            {
                pxHeatingThread = null;
            }
        }
        #endregion
    }
}
