/*
 * Works out which hardware components a device type must have, which it may have, and whether the
 * diagnostics result shows each one. hwDetectionCheck first checks the type range, then asks the
 * two parseDiagnostics helpers for a component-to-detected map. Those helpers get their component
 * lists from getRequiredComponentList and getOptionalComponentList and read each component's state
 * through getComponentStatus. The required list is the family's possible list from
 * getPossibleComponentList minus what the exact model lacks. Both maps are merged into one
 * dictionary keyed by component, so the required and optional lists must never share a key.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DeviceAdapter;

namespace jalraRio
{
    public partial class CJalraRio
    {
        /// <summary>
        /// Reads the stored adjustment straight from the device, with no connection check and no
        /// try block, so a device adapter exception reaches the caller.
        /// </summary>
        public int getMotorAdjustment(uint motorId)
        {
            return device.getMotorAdjustment(motorId);
        }
        
        /// <summary>
        /// Builds the status of every required and optional component of the device type. The error
        /// names only the first required component found missing; later ones still get
        /// requiredMissing in the list.
        /// </summary>
        public DrabeBexHWDetectionResults hwDetectionCheck(DrabeBexDiagnosticsResults diag, EModernTimes_DeviceType deviceType)
        {
            // The error starts unset; it is only set by a rejected type or by a missing required
            // component.
            DrabeBexHWDetectionResults res = new DrabeBexHWDetectionResults();
            res.error = new DrabeBexError();

            // initialize the list with the required components
            res.componentList = new Dictionary<EDrabeBexErrorSource, EDrabeBexComponentStatus>();

            // Only types in the Flex to KF_250_Pro range or in the PX_Single to PX_420 range are
            // accepted; this depends on the declared order of the enum values.
            if((deviceType < EModernTimes_DeviceType.Flex || deviceType > EModernTimes_DeviceType.KF_250_Pro) && (deviceType < EModernTimes_DeviceType.PX_Single || deviceType > EModernTimes_DeviceType.PX_420))
            {
                // On a rejected type the caller gets an empty componentList rather than null,
                // because the dictionary is created before the range check.
                res.error.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_WrongType);
                return res;
            }

            #region check the required components
            // Each value is true when getComponentStatus found the component in diag, false when
            // it did not.
            Dictionary<EDrabeBexErrorSource, bool> requiredComponents = parseDiagnostics_getRequiredComponentList(diag, deviceType);
            foreach (KeyValuePair<EDrabeBexErrorSource, bool> component in requiredComponents)
            {
                // Dictionary.Add throws on a duplicate key, so a component must never be both in
                // the required and in the optional list.
                res.componentList.Add(component.Key, EDrabeBexComponentStatus.requiredDetected);

                // check if the required component was found
                if (component.Value == false)
                {
                    // Overwrites the requiredDetected status that the Add above just wrote, so
                    // every missing required component is marked, not only the first.
                    res.componentList[component.Key] = EDrabeBexComponentStatus.requiredMissing;
                    // Example: if Rack and TowerA are both false, both become requiredMissing, but
                    // the error names whichever of them the loop reaches first.
                    if (!res.error.isSet())
                    {
                        // The missing component itself is passed as the error source, so the
                        // caller can tell which part failed from the error alone.
                        res.error.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_NotPresent, component.Key, EDrabeBexErrorDetail.eDrabeBexErrorDetail_ComponentNotDetected);
                    }
                }
            }
            #endregion

            #region check the optional components
            // For every family except GT this map is empty, so the loop adds nothing and
            // componentList holds only the required entries.
            Dictionary<EDrabeBexErrorSource, bool> optionalComponents = parseDiagnostics_getOptionalComponentList(diag, deviceType);
            foreach (KeyValuePair<EDrabeBexErrorSource, bool> component in optionalComponents)
            {
                // For GT, TowerB, ArmB and the option board slots are removed from the required
                // list before they are added here, which keeps the keys unique.
                res.componentList.Add(component.Key, EDrabeBexComponentStatus.optionalDetected);
                // A missing optional component only changes its status and never sets res.error,
                // so an absent TowerB or option board does not fail the check.
                if (component.Value == false)
                {
                    res.componentList[component.Key] = EDrabeBexComponentStatus.optionalMissing;
                }
            }
            #endregion

            // The result holds all four status kinds in one dictionary; the caller separates
            // required from optional by the status value.
            return res;
        }

        #region helpers for hw detection
        /// <summary>
        /// Turns the required list into a map from component to its detected flag, keeping one
        /// entry per listed component.
        /// </summary>
        private Dictionary<EDrabeBexErrorSource, bool> parseDiagnostics_getRequiredComponentList(DrabeBexDiagnosticsResults diag, EModernTimes_DeviceType deviceType)
        {
            Dictionary<EDrabeBexErrorSource, bool> res = new Dictionary<EDrabeBexErrorSource, bool>();

            // The list has no duplicates, because getPossibleComponentList adds each component
            // once and the removals only shorten it, so the Add below cannot throw.
            List<EDrabeBexErrorSource> componentList = getRequiredComponentList(deviceType);

            foreach (EDrabeBexErrorSource component in componentList)
            {
                res.Add(component, getComponentStatus(component, diag));
            }

            return res;
        }

        /// <summary>
        /// Same mapping as for the required list; for non-GT families the list is empty and so is
        /// the returned map.
        /// </summary>
        private Dictionary<EDrabeBexErrorSource, bool> parseDiagnostics_getOptionalComponentList(DrabeBexDiagnosticsResults diag, EModernTimes_DeviceType deviceType)
        {
            Dictionary<EDrabeBexErrorSource, bool> res = new Dictionary<EDrabeBexErrorSource, bool>();

            List<EDrabeBexErrorSource> componentList = getOptionalComponentList(deviceType);

            foreach (EDrabeBexErrorSource component in componentList)
            {
                res.Add(component, getComponentStatus(component, diag));
            }

            return res;
        }

        /// <summary>
        /// Starts from the family list and then removes what the exact model lacks; a type not
        /// named in the switch keeps the full family list.
        /// </summary>
        private List<EDrabeBexErrorSource> getRequiredComponentList(EModernTimes_DeviceType deviceType)
        {
            // The family decides the starting list; the switch below then trims it per model.
            EDrabeBexDeviceFamily deviceFamily = convertDeviceTypeToFamily(deviceType);

            List<EDrabeBexErrorSource> res = getPossibleComponentList(deviceFamily);

            switch (deviceType)
            {
                // If Flex maps to the GT family, trimming the eight-entry GT list leaves
                // Mainboard, Rack and TowerA as required.
                case EModernTimes_DeviceType.Flex:
                    // remove all possible but not available components
                    res.Remove(EDrabeBexErrorSource.eDrabeBexErrorSource_ArmA);

                    // List.Remove returns false rather than throwing when the item is not in the
                    // list, so removing a component the family list already lacks is harmless.
                    res.Remove(EDrabeBexErrorSource.eDrabeBexErrorSource_TowerB);
                    res.Remove(EDrabeBexErrorSource.eDrabeBexErrorSource_ArmB);
                    res.Remove(EDrabeBexErrorSource.eDrabeBexErrorSource_OptionBoardSlot0);
                    res.Remove(EDrabeBexErrorSource.eDrabeBexErrorSource_OptionBoardSlot1);

                    return res;

                // Pro and Max keep ArmA as required. TowerB, ArmB and the option board slots are
                // removed here so that getOptionalComponentList can add them without a duplicate
                // key in hwDetectionCheck.
                case EModernTimes_DeviceType.Pro:
                case EModernTimes_DeviceType.Max:
                    // remove all possible but not available components
                    res.Remove(EDrabeBexErrorSource.eDrabeBexErrorSource_TowerB);
                    res.Remove(EDrabeBexErrorSource.eDrabeBexErrorSource_ArmB);
                    res.Remove(EDrabeBexErrorSource.eDrabeBexErrorSource_OptionBoardSlot0);
                    res.Remove(EDrabeBexErrorSource.eDrabeBexErrorSource_OptionBoardSlot1);

                    return res;
                case EModernTimes_DeviceType.KF_250:
                case EModernTimes_DeviceType.KF_250_Pro:
                    // The KF models need every component of the KF family list.
                    return res;

                // Among the PX models in this switch, only PX_Single drops Rack; it also drops the
                // rack manager and the heating unit.
                case EModernTimes_DeviceType.PX_Single:
                    // remove all possible but not available components
                    res.Remove(EDrabeBexErrorSource.eDrabeBexErrorSource_Rack);
                    res.Remove(EDrabeBexErrorSource.eDrabeBexErrorSource_RFID_Rack_Manager);
                    res.Remove(EDrabeBexErrorSource.eDrabeBexErrorSource_PXHeatingUnit);
                    return res;

                // Trimming the 19-entry PX family list, PX_250 loses the rack manager and the
                // heating unit and keeps 17 required components.
                case EModernTimes_DeviceType.PX_250:
                    // remove all possible but not available components
                    res.Remove(EDrabeBexErrorSource.eDrabeBexErrorSource_RFID_Rack_Manager);
                    res.Remove(EDrabeBexErrorSource.eDrabeBexErrorSource_PXHeatingUnit);
                    return res;

                // PX_250H keeps the heating unit and loses only the rack manager.
                case EModernTimes_DeviceType.PX_250H:
                    // remove all possible but not available components
                    res.Remove(EDrabeBexErrorSource.eDrabeBexErrorSource_RFID_Rack_Manager);
                    return res;

                // PX_420 is the only PX model in this switch that keeps the rack manager as
                // required; it drops the heating unit.
                case EModernTimes_DeviceType.PX_420:
                    // remove all possible but not available components
                    res.Remove(EDrabeBexErrorSource.eDrabeBexErrorSource_PXHeatingUnit);
                    return res;
            }

            return res;
        }

        /// <summary>
        /// Starts with every known component and removes those the family never has. A family not
        /// named in the switch keeps all of them.
        /// </summary>
        private List<EDrabeBexErrorSource> getPossibleComponentList(EDrabeBexDeviceFamily deviceFamily)
        {
            // The order of these Adds is the order the required loop in hwDetectionCheck walks, so
            // it decides which missing component the error names.
            List<EDrabeBexErrorSource> res = new List<EDrabeBexErrorSource>();

            res.Add(EDrabeBexErrorSource.eDrabeBexErrorSource_Mainboard);

            res.Add(EDrabeBexErrorSource.eDrabeBexErrorSource_Rack);

            res.Add(EDrabeBexErrorSource.eDrabeBexErrorSource_TowerA);
            res.Add(EDrabeBexErrorSource.eDrabeBexErrorSource_ArmA);

            res.Add(EDrabeBexErrorSource.eDrabeBexErrorSource_KFFunctionBoard);
            res.Add(EDrabeBexErrorSource.eDrabeBexErrorSource_KFOvenPowerBoard);

            res.Add(EDrabeBexErrorSource.eDrabeBexErrorSource_RFID_Rack_Manager);

            res.Add(EDrabeBexErrorSource.eDrabeBexErrorSource_PXFunctionBoard);
            res.Add(EDrabeBexErrorSource.eDrabeBexErrorSource_PXHeatingUnit);

            res.Add(EDrabeBexErrorSource.eDrabeBexErrorSource_PXFillPump);
            res.Add(EDrabeBexErrorSource.eDrabeBexErrorSource_PXRinsePump);
            res.Add(EDrabeBexErrorSource.eDrabeBexErrorSource_PXDryPump);

            res.Add(EDrabeBexErrorSource.eDrabeBexErrorSource_PXValve1);
            res.Add(EDrabeBexErrorSource.eDrabeBexErrorSource_PXValve2);
            res.Add(EDrabeBexErrorSource.eDrabeBexErrorSource_PXValve3);
            res.Add(EDrabeBexErrorSource.eDrabeBexErrorSource_PXValve4);
            res.Add(EDrabeBexErrorSource.eDrabeBexErrorSource_PXValve5);
            res.Add(EDrabeBexErrorSource.eDrabeBexErrorSource_PXValve6);
            res.Add(EDrabeBexErrorSource.eDrabeBexErrorSource_PXValve7);
            res.Add(EDrabeBexErrorSource.eDrabeBexErrorSource_PXValve8);

            res.Add(EDrabeBexErrorSource.eDrabeBexErrorSource_PXPressureSensor);

            res.Add(EDrabeBexErrorSource.eDrabeBexErrorSource_TowerB);
            res.Add(EDrabeBexErrorSource.eDrabeBexErrorSource_ArmB);

            res.Add(EDrabeBexErrorSource.eDrabeBexErrorSource_OptionBoardSlot0);
            res.Add(EDrabeBexErrorSource.eDrabeBexErrorSource_OptionBoardSlot1);

            // Starts from all 25 components added above; each family case removes what that family
            // can never have.
            switch (deviceFamily)
            {
                // GT keeps 8 components: Mainboard, Rack, TowerA, ArmA, TowerB, ArmB and both
                // option board slots; the per-model switch then moves the B side and the slots out
                // of the required list.
                case EDrabeBexDeviceFamily.GT:
                    // remove all possible but not available components
                    res.Remove(EDrabeBexErrorSource.eDrabeBexErrorSource_KFFunctionBoard);
                    res.Remove(EDrabeBexErrorSource.eDrabeBexErrorSource_KFOvenPowerBoard);

                    res.Remove(EDrabeBexErrorSource.eDrabeBexErrorSource_RFID_Rack_Manager);

                    res.Remove(EDrabeBexErrorSource.eDrabeBexErrorSource_PXFunctionBoard);
                    res.Remove(EDrabeBexErrorSource.eDrabeBexErrorSource_PXHeatingUnit);

                    res.Remove(EDrabeBexErrorSource.eDrabeBexErrorSource_PXFillPump);
                    res.Remove(EDrabeBexErrorSource.eDrabeBexErrorSource_PXRinsePump);
                    res.Remove(EDrabeBexErrorSource.eDrabeBexErrorSource_PXDryPump);

                    res.Remove(EDrabeBexErrorSource.eDrabeBexErrorSource_PXValve1);
                    res.Remove(EDrabeBexErrorSource.eDrabeBexErrorSource_PXValve2);
                    res.Remove(EDrabeBexErrorSource.eDrabeBexErrorSource_PXValve3);
                    res.Remove(EDrabeBexErrorSource.eDrabeBexErrorSource_PXValve4);
                    res.Remove(EDrabeBexErrorSource.eDrabeBexErrorSource_PXValve5);
                    res.Remove(EDrabeBexErrorSource.eDrabeBexErrorSource_PXValve6);
                    res.Remove(EDrabeBexErrorSource.eDrabeBexErrorSource_PXValve7);
                    res.Remove(EDrabeBexErrorSource.eDrabeBexErrorSource_PXValve8);

                    res.Remove(EDrabeBexErrorSource.eDrabeBexErrorSource_PXPressureSensor);

                    break;

                // Removes 20 of the 25, leaving Mainboard, Rack, TowerA and the two KF boards.
                case EDrabeBexDeviceFamily.KF:
                    // The KF family has no arm on tower A.
                    res.Remove(EDrabeBexErrorSource.eDrabeBexErrorSource_ArmA);

                    res.Remove(EDrabeBexErrorSource.eDrabeBexErrorSource_RFID_Rack_Manager);

                    res.Remove(EDrabeBexErrorSource.eDrabeBexErrorSource_PXFunctionBoard);
                    res.Remove(EDrabeBexErrorSource.eDrabeBexErrorSource_PXHeatingUnit);

                    res.Remove(EDrabeBexErrorSource.eDrabeBexErrorSource_PXFillPump);
                    res.Remove(EDrabeBexErrorSource.eDrabeBexErrorSource_PXRinsePump);
                    res.Remove(EDrabeBexErrorSource.eDrabeBexErrorSource_PXDryPump);

                    res.Remove(EDrabeBexErrorSource.eDrabeBexErrorSource_PXValve1);
                    res.Remove(EDrabeBexErrorSource.eDrabeBexErrorSource_PXValve2);
                    res.Remove(EDrabeBexErrorSource.eDrabeBexErrorSource_PXValve3);
                    res.Remove(EDrabeBexErrorSource.eDrabeBexErrorSource_PXValve4);
                    res.Remove(EDrabeBexErrorSource.eDrabeBexErrorSource_PXValve5);
                    res.Remove(EDrabeBexErrorSource.eDrabeBexErrorSource_PXValve6);
                    res.Remove(EDrabeBexErrorSource.eDrabeBexErrorSource_PXValve7);
                    res.Remove(EDrabeBexErrorSource.eDrabeBexErrorSource_PXValve8);

                    res.Remove(EDrabeBexErrorSource.eDrabeBexErrorSource_PXPressureSensor);

                    res.Remove(EDrabeBexErrorSource.eDrabeBexErrorSource_TowerB);
                    res.Remove(EDrabeBexErrorSource.eDrabeBexErrorSource_ArmB);

                    res.Remove(EDrabeBexErrorSource.eDrabeBexErrorSource_OptionBoardSlot0);
                    res.Remove(EDrabeBexErrorSource.eDrabeBexErrorSource_OptionBoardSlot1);

                    break;

                // Removes the KF boards, the B side and the option slots, leaving 19: Mainboard,
                // Rack, TowerA, ArmA, the rack manager, the PX boards, the three pumps, the eight
                // valves and the pressure sensor.
                case EDrabeBexDeviceFamily.PX:
                    // remove all possible but not available components
                    res.Remove(EDrabeBexErrorSource.eDrabeBexErrorSource_KFFunctionBoard);
                    res.Remove(EDrabeBexErrorSource.eDrabeBexErrorSource_KFOvenPowerBoard);

                    res.Remove(EDrabeBexErrorSource.eDrabeBexErrorSource_TowerB);
                    res.Remove(EDrabeBexErrorSource.eDrabeBexErrorSource_ArmB);

                    res.Remove(EDrabeBexErrorSource.eDrabeBexErrorSource_OptionBoardSlot0);
                    res.Remove(EDrabeBexErrorSource.eDrabeBexErrorSource_OptionBoardSlot1);

                    break;
            }

            return res;
        }

        /// <summary>
        /// Only the GT family has optional components; every other family gets an empty list.
        /// </summary>
        private List<EDrabeBexErrorSource> getOptionalComponentList(EModernTimes_DeviceType deviceType)
        {
            // Starts empty; a family without a case here returns no optional components at all.
            List<EDrabeBexErrorSource> res = new List<EDrabeBexErrorSource>();

            EDrabeBexDeviceFamily deviceFamily = convertDeviceTypeToFamily(deviceType);

            switch (deviceFamily)
            {
                case EDrabeBexDeviceFamily.GT:
                    // TowerB is optional for every type that maps to the GT family, Flex included.
                    res.Add(EDrabeBexErrorSource.eDrabeBexErrorSource_TowerB);

                    // ArmB is optional only for Pro and Max; for Flex it is neither required nor
                    // optional and does not appear in the result.
                    if(deviceType == EModernTimes_DeviceType.Pro || deviceType == EModernTimes_DeviceType.Max)
                    {
                        res.Add(EDrabeBexErrorSource.eDrabeBexErrorSource_ArmB);
                    }
                    
                    // The option board slots are optional for every GT type, which matches their
                    // removal from the required list for Flex, Pro and Max.
                    res.Add(EDrabeBexErrorSource.eDrabeBexErrorSource_OptionBoardSlot0);
                    res.Add(EDrabeBexErrorSource.eDrabeBexErrorSource_OptionBoardSlot1);

                    break;
            }

            return res;
        }
        
        /// <summary>
        /// Maps one component to a single flag or helper result in diag; true means detected.
        /// </summary>
        private bool getComponentStatus(EDrabeBexErrorSource component, DrabeBexDiagnosticsResults diag)
        {
            // avail is used only by the valve cases, which need a variable for the try block.
            bool avail = false;
            switch (component)
            {
                case EDrabeBexErrorSource.eDrabeBexErrorSource_Mainboard:   
                    // The mainboard counts as present when the diagnostics run as a whole reported
                    // success.
                    return diag.success;
                    
                case EDrabeBexErrorSource.eDrabeBexErrorSource_Rack:
                    return parseDiagnostics_isRackDriveAvailable(diag);

                case EDrabeBexErrorSource.eDrabeBexErrorSource_TowerA:
                    return parseDiagnostics_isTowerAvailable(diag, EDrabeBexTower.eDrabeBexTower_TowerA);

                case EDrabeBexErrorSource.eDrabeBexErrorSource_ArmA:
                    return parseDiagnostics_isArmAvailable(diag, EDrabeBexTower.eDrabeBexTower_TowerA);

                case EDrabeBexErrorSource.eDrabeBexErrorSource_KFFunctionBoard:
                    return diag.kfBoard_available;
                    
                case EDrabeBexErrorSource.eDrabeBexErrorSource_KFOvenPowerBoard:
                    return diag.ovenPowerBoard_available;

                case EDrabeBexErrorSource.eDrabeBexErrorSource_RFID_Rack_Manager:
                    return diag.rfidRackManager_available;

                case EDrabeBexErrorSource.eDrabeBexErrorSource_PXFunctionBoard:
                    return diag.pxFunctionBoard_available;

                case EDrabeBexErrorSource.eDrabeBexErrorSource_PXHeatingUnit:
                    return diag.pxHeatingUnit_available;

                case EDrabeBexErrorSource.eDrabeBexErrorSource_PXFillPump:
                    return diag.pxFillPump_available;

                case EDrabeBexErrorSource.eDrabeBexErrorSource_PXRinsePump:
                    return diag.pxRinsePump_available;

                case EDrabeBexErrorSource.eDrabeBexErrorSource_PXDryPump:
                    return diag.pxDryPump_available;
                    
                case EDrabeBexErrorSource.eDrabeBexErrorSource_PXValve1:
                case EDrabeBexErrorSource.eDrabeBexErrorSource_PXValve2:
                case EDrabeBexErrorSource.eDrabeBexErrorSource_PXValve3:
                case EDrabeBexErrorSource.eDrabeBexErrorSource_PXValve4:
                case EDrabeBexErrorSource.eDrabeBexErrorSource_PXValve5:
                case EDrabeBexErrorSource.eDrabeBexErrorSource_PXValve6:
                case EDrabeBexErrorSource.eDrabeBexErrorSource_PXValve7:
                case EDrabeBexErrorSource.eDrabeBexErrorSource_PXValve8:
                    // An index that is not mapped or lies outside the valve array counts as not
                    // available instead of throwing.
                    try
                    {
                        // convertErrorSourceToPXValve turns the valve component into an index into
                        // the pxValves_available array.
                        avail = diag.pxValves_available[DrabeBexError.convertErrorSourceToPXValve(component)];
                    }
                    catch (Exception)
                    {
                        avail = false;
                    }
       
                    return avail;

                case EDrabeBexErrorSource.eDrabeBexErrorSource_PXPressureSensor:
                    return diag.pxPressureSensor_available;

                case EDrabeBexErrorSource.eDrabeBexErrorSource_TowerB:
                    return parseDiagnostics_isTowerAvailable(diag, EDrabeBexTower.eDrabeBexTower_TowerB);

                case EDrabeBexErrorSource.eDrabeBexErrorSource_ArmB:
                    return parseDiagnostics_isArmAvailable(diag, EDrabeBexTower.eDrabeBexTower_TowerB);

                case EDrabeBexErrorSource.eDrabeBexErrorSource_OptionBoardSlot0:
                    // Any result ordered above diagResultNotPresent counts as a board present in
                    // the slot.
                    return (diag.boardInSlot0 > EModernTimes_BoardInSlot.eModernTimesBoardInSlot_Empty);

                case EDrabeBexErrorSource.eDrabeBexErrorSource_OptionBoardSlot1:
                    // Slot 1 follows the same rule as slot 0: any value declared after
                    // eModernTimesBoardInSlot_Empty in the enum counts as a board present, so this
                    // relies on the enum's declared order.
                    return (diag.boardInSlot1 > EModernTimes_BoardInSlot.eModernTimesBoardInSlot_Empty);

                // Components without a case are reported as not available.
                default:
                    return false;
            }
        }
        #endregion
    }
}
