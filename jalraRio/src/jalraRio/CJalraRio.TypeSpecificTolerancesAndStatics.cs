using System;

namespace jalraRio
{
    public partial class CJalraRio
    {
        /// <summary>
        /// DevAdapter identifies the TOLERANCES by a combination of EDrabeBexTOL+"_rack/tower"+EDrabeBexTOL_Value.
        /// On C# side these TOLERANCES are EDrabeBexTOLs combined with DeviceFamily.
        /// This is the remaining conversion difference.
        /// </summary>
        /// <param name="tol"></param>
        /// <param name="deviceFamily"></param>
        /// <returns>The typeSpecific tolerance limit.</returns>
        public int getTypeSpecificTOL(EDrabeBexTOL_TypeSpecific tol, EDrabeBexDeviceFamily deviceFamily)
        {
            // Every tolerance kind picks between a PX-specific limit and a shared limit; all other
            // device families fall back to the shared one.
            switch (tol)
            {
                // rack

                // max_displ
                case EDrabeBexTOL_TypeSpecific.maxRackAdjustment:
                    return deviceFamily == EDrabeBexDeviceFamily.PX ? TOL.maxPXRackAdjustment : TOL.maxRackAdjustment;

                // tower

                // maxAvrg_displ_Beaker

                case EDrabeBexTOL_TypeSpecific.maxTowerAdjustment:
                    return deviceFamily == EDrabeBexDeviceFamily.PX ? TOL.maxPXTowerAdjustment : TOL.maxTowerAdjustment;

                // maxAvrg_displ_Beaker_LARS
                case EDrabeBexTOL_TypeSpecific.maxAvrgTowerAdjustmentLARS:
                    return deviceFamily == EDrabeBexDeviceFamily.PX ? TOL.maxAvrgPXTowerAdjustmentLARS : TOL.maxAvrgTowerAdjustmentLARS;

                // max_displ_Beaker_LARS
                case EDrabeBexTOL_TypeSpecific.maxTowerAdjustmentLARS:
                    return deviceFamily == EDrabeBexDeviceFamily.PX ? TOL.maxPXTowerAdjustmentLARS : TOL.maxTowerAdjustmentLARS;


                // arm
                // max_displ
                case EDrabeBexTOL_TypeSpecific.maxArmAdjustment:
                    return deviceFamily == EDrabeBexDeviceFamily.PX ? TOL.maxPXArmAdjustment : TOL.maxArmAdjustment;

                // max_displ_LARS
                case EDrabeBexTOL_TypeSpecific.maxArmAdjustmentLARS:
                    return deviceFamily == EDrabeBexDeviceFamily.PX ? TOL.maxPXArmAdjustmentLARS : TOL.maxArmAdjustmentLARS;

                // rotation
                // max_displ
                case EDrabeBexTOL_TypeSpecific.maxRotationAdjustment:
                    return deviceFamily == EDrabeBexDeviceFamily.PX ? TOL.maxPXRotationAdjustment : TOL.maxRotationAdjustment;

                // Kinds without a case here return INVALID_VALUE_INT instead of throwing, so
                // callers must compare against it before using the result as a limit.
                default:
                    return INVALID_VALUE_INT;
            }
        }
        // PX Pressure Logging
        private static bool pxPressureLoggingActive_global = true;
        /// <summary>
        /// Off until a PX pressure measurement turns it on; pxPressureLoggingActive_global is a
        /// separate switch that starts on.
        /// </summary>
        private static bool doPXPressureLogging = false;
        /// <summary>
        /// Built from the machine-wide application data folder, so the log location is shared by
        /// every user account on the computer.
        /// </summary>
        private static string pxPressureLogFilePath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "\\Synerex Alnolor\\DrabeBex Service DLL\\PXPressureLog";

        // Life sign counter
        private static uint lifeSignCounter = 0;

        /// <summary>
        /// Static, so every CJalraRio instance reads the same tolerance and position tables.
        /// </summary>
        private static DrabeBexTolerances TOL;
        private static DrabeBexPositions POS;

    }
}
