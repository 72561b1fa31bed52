/*
 * Turns the instrument's error reports into one mutable record holding a numeric code and three
 * strings: source, detail and an operator message. The reports can be enum-coded errors, firmware
 * fatal errors, command rejections or exception text. A caller creates a DrabeBexError and fills
 * it through a setError overload, setFatalError, setCmdRejectionError or handleException, then may
 * append more detail text with addErrorDetail or addErrorDetailMeasValue; isSet then tells whether
 * a real error is stored. Each setter takes its texts from private static switches that map enum
 * values to fixed English sentences, with a generic fallback for unmapped values. Static helpers
 * also map PX pumps, valves and sample reader results onto error source and detail enums.
 */
using System;
using System.Linq;
using System.Globalization;

//################################################################################
namespace jalraRio
{
    //However, these error details are meant to be exactly that – details – and are not meant to tell the operator what to do (some of them are therefore misleading, if taken as 'What to do now'). We have written separate error messages for the operator which are meant to guide him towards remediation.
    public class DrabeBexError                                                    
    {
        /// <summary>
        /// The number that isSet inspects. Depending on the setter it holds an EDrabeBexErrorCode
        /// value, a raw command-rejection code, a firmware error reason raised by 400, a code
        /// parsed from exception text, or 500 for unrecognised exception text. All setters share
        /// this one field, so the same number can come from different kinds of error, and the
        /// setter that ran decides how to read it.
        /// </summary>
        public uint   errorCode;         //error code
        /// <summary>
        /// Every setter except setError(errCode) writes this. It gets caller text, the text of an
        /// EDrabeBexErrorSource, a message ID name without its "eModernTimes_" prefix, a firmware
        /// source name, or the word "DrabeBex" from handleException.
        /// </summary>
        public string errorSource;       //i.e. "DrabeBex configuration" gets translated from "EModernTimes_MsgIdCode"
        /// <summary>
        /// Several members extend this after a setter has run. addErrorDetail(source, detail)
        /// writes only while it is empty, while the string, enum and measurement overloads append
        /// to it. The order of those calls therefore decides the final text.
        /// </summary>
        public string errorDetail;       //i.e. "Wrong MsgId" gets translated from "EModernTimes_CmdResult"
        /// <summary>
        /// The sentence shown to the operator. Most setters derive it from the code alone, so it
        /// does not repeat errorSource or errorDetail. The exception is
        /// eDrabeBexErrorCode_NotPresent, where createErrorString writes the source name into the
        /// sentence.
        /// </summary>
        public string errorMessage;      //concatenated error message            
        /// <summary>
        /// All four fields start as zero and empty strings. isSet() reports false for this state.
        /// </summary>
        public DrabeBexError()
        {
            this.errorCode    = 0;
            // Empty strings rather than null let the concatenations in the addErrorDetail
            // overloads work on a fresh instance. They also match the exact == "" test that
            // addErrorDetail(source, detail) uses to decide whether the detail is still unset.
            this.errorSource  = "";
            this.errorDetail  = "";
            this.errorMessage = "";
        }                                         
        /// <summary>
        /// Only the code and the message are written. errorSource and errorDetail keep their
        /// previous values, so a reused instance can still show the source and detail of an earlier
        /// error.
        /// </summary>
        public void setError(EDrabeBexErrorCode errCode)
        {
            // The enum's numeric value is kept as uint, so isSet and any later reader work on the
            // number rather than on the enum name.
            this.errorCode    = (uint)errCode;
            // The message comes from the code alone. A code below 400 gives "Command rejected by
            // DrabeBex instrument.". Any other code gives its fixed sentence, or "Unknown error
            // code." when it has no case.
            this.errorMessage = DrabeBexError.convertDrabeBexErrorCodeToString(errCode);
        }
        /// <summary>
        /// The message reads the source only for eDrabeBexErrorCode_NotPresent, through
        /// createErrorString. For every other code the caller's source and detail are stored but do
        /// not appear in the message.
        /// </summary>
        public void setError(EDrabeBexErrorCode errCode, String source, String detail)
        {
            this.errorCode    = (uint)errCode; 
            // The message is built from the parameters before any field is written. With
            // eDrabeBexErrorCode_NotPresent and source "Tower A" it reads "Tower A is not present.
            // Please check if it is installed/connected correctly.". Any other code ignores both
            // strings at this step.
            this.errorMessage = DrabeBexError.createErrorString(errCode, source, detail);
            // The caller's text is stored as given. Here errorSource is free text, unlike the
            // overloads taking an EModernTimes_MsgIdCode, where it is a message ID name.
            this.errorSource  = source;
            this.errorDetail  = detail;
        }        
        /// <summary>
        /// The enums are turned into text here, so errorSource and errorDetail hold the same
        /// readable strings that went into the message.
        /// </summary>
        public void setError(EDrabeBexErrorCode errCode, EDrabeBexErrorSource source, EDrabeBexErrorDetail detail)
        {
            this.errorCode    = (uint)errCode; 
            // The source enum becomes readable text before it reaches createErrorString, so a
            // NotPresent message names the component. Example: eDrabeBexErrorSource_ArmB gives
            // "Arm B is not present. Please check if it is installed/connected correctly.". A
            // source without a case gives "Unknown is not present. ...".
            this.errorMessage = DrabeBexError.createErrorString(errCode, DrabeBexError.convertDrabeBexErrorSourceToString(source), DrabeBexError.convertDrabeBexErrorDetailToString(detail));
            // Both converters are plain switches over fixed strings or enum descriptions, so
            // calling them a second time here yields the same text that went into the message.
            this.errorSource  = DrabeBexError.convertDrabeBexErrorSourceToString(source);
            this.errorDetail  = DrabeBexError.convertDrabeBexErrorDetailToString(detail);
        }
        /// <summary>
        /// A call with just a code and a message ID binds to this overload. C# prefers the
        /// candidate that needs no default arguments over the two internal ones with optional
        /// parameters. errorDetail is cleared, so addErrorDetail(source, detail) can fill it in
        /// afterwards.
        /// </summary>
        public void setError(EDrabeBexErrorCode errCode, EModernTimes_MsgIdCode msgId)
        {
            this.errorCode    = (uint)errCode; 
            // Only the code selects the message, so the message ID appears in errorSource but
            // never in the operator sentence.
            this.errorMessage = DrabeBexError.convertDrabeBexErrorCodeToString(errCode);
            // convertMessageIdToString removes the first 13 characters of the member name. The
            // stored source is therefore the command's name without its prefix.
            this.errorSource  = DrabeBexError.convertMessageIdToString(msgId);
            this.errorDetail  = "";
        }
        /// <summary>
        /// The message comes from the code alone; the detail text is stored but is not part of the
        /// message.
        /// </summary>
        internal void setError(EDrabeBexErrorCode errCode, EModernTimes_MsgIdCode msgId, String detail = "")
        {
            this.errorCode    = (uint)errCode; 
            this.errorMessage = DrabeBexError.convertDrabeBexErrorCodeToString(errCode);
            this.errorSource  = DrabeBexError.convertMessageIdToString(msgId);
            // The string is stored unchanged. With the default "" the detail stays empty, so a
            // later addErrorDetail(source, detail) can still fill it.
            this.errorDetail  = detail;
        }
        /// <summary>
        /// With the default argument the detail becomes "No error details available", not empty. A
        /// later addErrorDetail(source, detail) will therefore leave it unchanged.
        /// </summary>
        internal void setError(EDrabeBexErrorCode errCode, EModernTimes_MsgIdCode msgId, EDrabeBexErrorDetail detail = EDrabeBexErrorDetail.eDrabeBexErrorDetail_Unknown)
        {
            this.errorCode    = (uint)errCode;
            this.errorMessage = DrabeBexError.convertDrabeBexErrorCodeToString(errCode);
            this.errorSource  = DrabeBexError.convertMessageIdToString(msgId);
            // The converted text is never empty, so from here on the detail counts as filled for
            // addErrorDetail(source, detail). The appending overloads still add to it.
            this.errorDetail  = DrabeBexError.convertDrabeBexErrorDetailToString(detail);
        }
        /// <summary>
        /// Here the message takes its text from GetDescription() on the enums, while errorDetail
        /// uses the converter strings below. The two texts can therefore word the same source or
        /// detail differently. errorSource holds the command's message ID, so the hardware source
        /// is folded into errorDetail as "detail (source)".
        /// </summary>
        internal void setError(EDrabeBexErrorCode errCode, EModernTimes_MsgIdCode msgId, EDrabeBexErrorSource source, EDrabeBexErrorDetail detail)
        {
            this.errorCode    = (uint)errCode;            
            // Both enums are passed through GetDescription, but createErrorString reads the source
            // only for NotPresent. For any other code the message is the fixed code sentence and
            // the two descriptions are discarded.
            this.errorMessage = DrabeBexError.createErrorString(errCode, source.GetDescription(), detail.GetDescription());
            this.errorSource  = DrabeBexError.convertMessageIdToString(msgId);
            // Example: source eDrabeBexErrorSource_Stirrer with detail
            // eDrabeBexErrorDetail_DetectPump stores "No pump detected (Stirrer)", while
            // errorSource keeps the command name.
            this.errorDetail  = DrabeBexError.mergeDrabeBexErrorSourceAndDetail(source, detail);
        }
        /// <summary>
        /// The detail is written only while it is still empty, so detail text set earlier is never
        /// replaced.
        /// </summary>
        internal void addErrorDetail(EDrabeBexErrorSource source, EDrabeBexErrorDetail detail)
        {            
            // The test is an exact comparison with "". A detail holding even a single space, or a
            // null detail, is left untouched.
            if (this.errorDetail == "")                                          //overwrite empty detail only
                this.errorDetail = DrabeBexError.mergeDrabeBexErrorSourceAndDetail(source, detail);
        }
        /// <summary>
        /// This always appends. On an empty detail the result starts with a space, e.g. " (x)".
        /// </summary>
        internal void addErrorDetail(String detail)
        {            
            // Calls stack up. A detail "Failed to open valve" followed by addErrorDetail("retry
            // 2") and then addErrorDetail("timeout") gives "Failed to open valve (retry 2)
            // (timeout)". The argument is inserted as given.
            this.errorDetail = this.errorDetail + " (" + detail + ")"; 
        }
        /// <summary>
        /// The NumberFormatInfo forces "." as the decimal separator whatever the PC culture is.
        /// Example: measValue 12.3456, limits 10 and 15, unit "V", 2 digits appends " (12.35 V
        /// [Limits: 10.00 .. 15.00 V])".
        /// </summary>
        internal void addErrorDetailMeasValue(float measValue, float lowerLimit, float upperLimit, string unit, int digitsOfPrecision = 0)
        {
            // A fresh NumberFormatInfo, not the current culture, formats all three numbers. Apart
            // from the separator set here it carries invariant settings, so the minus sign of a
            // negative value does not depend on the PC either.
            NumberFormatInfo nfi = new NumberFormatInfo { NumberDecimalSeparator = "." };
            // The precision is the digit count after "F". The default 0 gives "F0", which rounds
            // to a whole number, e.g. 12.6 becomes "13"; 3 gives "F3", so 12.6 becomes "12.600".
            string formatString = "F" + digitsOfPrecision.ToString();
            // One format string and one unit serve the measured value and both limits. Example
            // with the default precision: measValue 9.4, limits 10 and 15, unit "mbar" appends "
            // (9 mbar [Limits: 10 .. 15 mbar])". The leading space appears even when the detail
            // was empty.
            this.errorDetail = this.errorDetail + " (" + measValue.ToString(formatString, nfi) + " " + unit + " " + "[Limits: " + lowerLimit.ToString(formatString, nfi) + " .. " + upperLimit.ToString(formatString, nfi) + " " + unit + "])";
        }        
        /// <summary>
        /// This appends with a single space as separator; any text already in the detail is kept.
        /// </summary>
        internal void addErrorDetail(EDrabeBexErrorDetail detail)
        {
            // Unlike the string overload, this adds no parentheses. On "Timeout" with
            // eDrabeBexErrorDetail_CloseValve the result is "Timeout Failed to close valve"; on an
            // empty detail it is " Failed to close valve".
            this.errorDetail = this.errorDetail + " " + DrabeBexError.convertDrabeBexErrorDetailToString(detail);
        }
        /// <summary>
        /// The firmware reason code is raised by 400. Example: reason 5 is stored as 405. This
        /// keeps fatal codes out of the range below 400, which convertDrabeBexErrorCodeToString
        /// treats as command rejections.
        /// </summary>
        public void setFatalError(DrabeBexFatalError fatError)
        {
            // The cast turns the firmware reason into its number before the offset is added. A
            // reason whose value is 0 is stored as 400, which isSet treats as a set error even
            // though 0 alone would not be.
            this.errorCode   = (uint)fatError.code + OFFSET_FATAL_ERROR_CODES;
            // The message comes from the reason enum rather than from the stored code.
            // convertDrabeBexErrorCodeToString is not involved, so a code of 400 or more does not
            // turn into "Unknown error code." here.
            this.errorMessage= DrabeBexError.convertErrorReasonIdToString(fatError.code);
            // Source and detail use the firmware's own enums, whose texts differ from those of
            // EDrabeBexErrorSource and EDrabeBexErrorDetail. For example,
            // eModernTimes_ErrorSourceRack reads "Rack", while eDrabeBexErrorSource_Rack reads
            // "Rack Drive".
            this.errorSource = DrabeBexError.convertErrorSourceIdToString(fatError.source); 
            // An eModernTimes_ErrorDetailNone detail is stored as "None" rather than left empty.
            // addErrorDetail(source, detail) will therefore not overwrite it.
            this.errorDetail = DrabeBexError.convertErrorDetailIdToString(fatError.detail);
        }
        /// <summary>
        /// The rejection code is stored unshifted. A code below 400 always gets the generic
        /// "Command rejected by DrabeBex instrument." text, and the specific reason is carried in
        /// errorDetail.
        /// </summary>
        public void setCmdRejectionError(DrabeBexCmdRejectionError cmdRejError)
        {
            // The raw code is stored without an offset. A rejection and an EDrabeBexErrorCode with
            // the same number produce the same errorCode.
            this.errorCode   = cmdRejError.code;
            // The cast only lets the code reach the shared converter. A code below 400 gives the
            // generic rejection sentence. A code of 400 or more gives the text of the
            // EDrabeBexErrorCode with that number, or "Unknown error code.".
            this.errorMessage= DrabeBexError.convertDrabeBexErrorCodeToString((EDrabeBexErrorCode)cmdRejError.code);
            // The source is the message ID of the command that was rejected, with its prefix
            // removed by convertMessageIdToString.
            this.errorSource = DrabeBexError.convertMessageIdToString(cmdRejError.source); 
            // The specific rejection reason lands here, e.g. eModernTimes_CmdRejectionWrongState
            // gives "Device is not ready.". A result without a case gives "Unknown Cmd Rejection".
            this.errorDetail = DrabeBexError.convertCmdResultToString(cmdRejError.detail);
        }
        /// <summary>
        /// Codes 0 and 1 both count as "no error". Any other code, including fatal codes of 400 and
        /// up and the 500 from handleException, counts as set.
        /// </summary>
        public bool isSet()
        {
            // Codes are stored raw by setCmdRejectionError and handleException, so a rejection or
            // parsed code of 0 or 1 leaves isSet false. The 4 that handleException uses for an
            // empty "Code:" field makes it true.
            if ((this.errorCode == 0) || 
                (this.errorCode == 1))
            {
                return false;
            }
            else
            {
                return true;
            }
        }
        /// <summary>
        /// Fatal codes start at this offset, and the split between command rejections and other
        /// codes in convertDrabeBexErrorCodeToString is checked against the same value, 400. The
        /// two must change together.
        /// </summary>
        private static uint OFFSET_FATAL_ERROR_CODES = 400;
        /// <summary>
        /// The message is parsed by position. The first comma field must start with
        /// "eErrorCode_Autosampler_CommandDenied". The second field must be " MsgId:" followed by a
        /// hex number. Everything after the last "Code:" is read as a decimal code. Example:
        /// "eErrorCode_Autosampler_CommandDenied, MsgId:1A, Code:12" gives msgId 0x1A = 26 and
        /// errorCode 12.
        /// </summary>
        public void handleException(String msg)
        {
            // Split keeps the space after each comma, which is why the MsgId field is matched
            // below with a leading space. Example: "eErrorCode_Autosampler_CommandDenied,
            // MsgId:1A, Code:12" splits into three fields, the second being " MsgId:1A".
            String[] strArray = msg.Split(',');
            // Only the text before the first comma picks the branch. A message starting with this
            // marker is parsed field by field; any other text goes to the code 500 branch.
            if (strArray[0].StartsWith("eErrorCode_Autosampler_CommandDenied"))
            {                                
                // The 5 skips the five characters of "Code:". A message that ends in "Code:"
                // leaves an empty string here.
                String strCode = msg.Substring(msg.LastIndexOf("Code:") + 5);
                // The leading space in " MsgId:" matches the space after the first comma. The
                // base-16 Convert throws if what follows is not a hex number.
                Int32 msgId = Convert.ToInt32(strArray[1].Substring(" MsgId:".Length), 16);
                // When no code follows "Code:", code 4 is used, and the whole raw message is kept
                // as the detail so nothing is lost.
                if (strCode == "")
                {
                    // With no number after "Code:", the code is set to 4. That is above 1, so
                    // isSet reports the error.
                    this.errorCode = 4;
                    // 4 is below 400, so the message is the generic "Command rejected by DrabeBex
                    // instrument.".
                    this.errorMessage = convertDrabeBexErrorCodeToString((EDrabeBexErrorCode)4);
                    // msgId was read from the hex field. If it names no member of
                    // EModernTimes_MsgIdCode, ToString gives its decimal digits, e.g. "26".
                    // convertMessageIdToString returns text that short without trimming.
                    this.errorSource = convertMessageIdToString((EModernTimes_MsgIdCode)msgId);
                    // With no rejection result to convert, the raw message becomes the detail.
                    this.errorDetail = msg;
                }
                else
                {
                    // The same text is read three ways: as the stored code, as an
                    // EDrabeBexErrorCode for the message, and as an EModernTimes_CmdResult for the
                    // detail. Convert.ToUInt32 throws on non-numeric text.
                    this.errorCode = Convert.ToUInt32(strCode);
                    // Convert.ToUInt32 allows white space around the digits, so "Code:12" and
                    // "Code: 12" both give 12; a negative number throws OverflowException. 12 is
                    // below 400, so the message is the generic rejection sentence. Only a code of
                    // 400 or more selects a specific EDrabeBexErrorCode text.
                    this.errorMessage = convertDrabeBexErrorCodeToString((EDrabeBexErrorCode)System.Convert.ToUInt32(strCode));
                    this.errorSource = convertMessageIdToString((EModernTimes_MsgIdCode)msgId);
                    // The same number is reused as an EModernTimes_CmdResult. The detail is that
                    // result's text, or "Unknown Cmd Rejection" when no case matches.
                    this.errorDetail = convertCmdResultToString((EModernTimes_CmdResult)System.Convert.ToUInt32(strCode));
                }                
            }
            else
            {
                // Any other exception text is reported as code 500, with the raw message kept as
                // the detail.
                this.errorCode = 500;
                // Code 500 is not passed through convertDrabeBexErrorCodeToString, so the message
                // is this fixed text. isSet reports it as set.
                this.errorMessage = "Unknown Exception";
                // Unrecognised exceptions get a fixed source rather than a message ID, since
                // nothing was parsed from the text.
                this.errorSource = "DrabeBex";
                this.errorDetail = msg;
            }                           
        }
        
        //################################################################################
        //################################################################################
        private static string convertDrabeBexErrorCodeToString(EDrabeBexErrorCode id)
        {
            // Returned for values of 400 or more that have no case below.
            String errorString = "Unknown error code.";
            // The range test runs before the switch. For any value below 400 the switch is
            // skipped, whatever enum member that value belongs to. Example: a rejection code of 37
            // returns the generic sentence at once.
            if ((uint)id < 400)  //Rack Command Rejection Error Codes from eModernTimes_CmdResult
            {
                return "Command rejected by DrabeBex instrument.";
            }
            // Only values of 400 or more get this far.
            switch (id)
            {
                case EDrabeBexErrorCode.eDrabeBexErrorCode_Internal: errorString = "Internal software error. Check PC connection and try again."; break;
                case EDrabeBexErrorCode.eDrabeBexErrorCode_Timeout: errorString = "DrabeBex timeout occurred. Check mechanics and cables."; break;
                case EDrabeBexErrorCode.eDrabeBexErrorCode_InvalidParam: errorString = "Parameter is not valid."; break;
                // This is the fixed form of the NotPresent text, returned by setters that come
                // straight to this converter. createErrorString replaces it with a sentence that
                // names the source.
                case EDrabeBexErrorCode.eDrabeBexErrorCode_NotPresent: errorString = "Expected device, channel or component is not present. View error source to see which component is missing and check if it has been installed/connected correctly."; break;                
                case EDrabeBexErrorCode.eDrabeBexErrorCode_SensorValue: errorString = "Wrong sensor value. Check connection to sensors."; break;
                case EDrabeBexErrorCode.eDrabeBexErrorCode_RackPosition: errorString = "Rack position error. Check Rack mechanics and Rack sensor board."; break;
                case EDrabeBexErrorCode.eDrabeBexErrorCode_DataMismatch: errorString = "Data mismatch. Check Rack and connections to RFID and Barcode Reader."; break;
                case EDrabeBexErrorCode.eDrabeBexErrorCode_NoConnection: errorString = "No connection to the autosampler. Check PC connection."; break;
                case EDrabeBexErrorCode.eDrabeBexErrorCode_FwUpdateError: errorString = "Error during Firmware Update."; break;
                case EDrabeBexErrorCode.eDrabeBexErrorCode_NotExecuted: errorString = "Test not executed yet."; break; 
                case EDrabeBexErrorCode.eDrabeBexErrorCode_RackPresent: errorString = "Rack must not be present for this test. Remove Rack."; break;
                case EDrabeBexErrorCode.eDrabeBexErrorCode_LongtermTest: errorString = "Longterm test error. Check mechanics and restart Longterm test."; break;                
                case EDrabeBexErrorCode.eDrabeBexErrorCode_RackType: errorString = "Wrong Rack Type detected. Mount correct Rack Type."; break; 
                case EDrabeBexErrorCode.eDrabeBexErrorCode_AdjustmentValue: errorString = "Adjustment Value out of range. Repeat Adjustment."; break; 
                case EDrabeBexErrorCode.eDrabeBexErrorCode_KFOven: errorString = "KF Oven Error."; break; 
                case EDrabeBexErrorCode.eDrabeBexErrorCode_KFGasFlow: errorString = "KF Gas Flow Error."; break;
                case EDrabeBexErrorCode.eDrabeBexErrorCode_OutOfRange: errorString = "Value out of range."; break;
                case EDrabeBexErrorCode.eDrabeBexErrorCode_UnableToStart: errorString = "Unable to start test."; break;
                case EDrabeBexErrorCode.eDrabeBexErrorCode_WrongType: errorString = "Wrong instrument type for this operation."; break;
                case EDrabeBexErrorCode.eDrabeBexErrorCode_BeakerDetection: errorString = "No beaker/vial detected."; break;
                case EDrabeBexErrorCode.eDrabeBexErrorCode_PXVialDetection: errorString = "No vial detected by PX Vial Detection Sensor."; break;
                case EDrabeBexErrorCode.eDrabeBexErrorCode_PXNoVialDetection: errorString = "Vial detected unexpectedly by PX Vial Detection Sensor."; break;
                case EDrabeBexErrorCode.eDrabeBexErrorCode_PXPump: errorString = "PX Pump Error occurred."; break;
                case EDrabeBexErrorCode.eDrabeBexErrorCode_PXValve: errorString = "PX Valve Error occurred."; break;
                case EDrabeBexErrorCode.eDrabeBexErrorCode_PXBarcode: errorString = "PX Barcode Reader Error occurred."; break;
                case EDrabeBexErrorCode.eDrabeBexErrorCode_PXSafetyCover: errorString = "PX Safety Cover Error occurred."; break;
                case EDrabeBexErrorCode.eDrabeBexErrorCode_PXHeating: errorString = "PX Heating Error occurred."; break;
                case EDrabeBexErrorCode.eDrabeBexErrorCode_PXPressureSensor: errorString = "PX Pressure Sensor Error occured."; break;
                case EDrabeBexErrorCode.eDrabeBexErrorCode_PXPressureLeakage: errorString = "Pressure leakage detected."; break;
                case EDrabeBexErrorCode.eDrabeBexErrorCode_UserCancel: errorString = "User Abort."; break;
                // Values of 400 or more without a case fall through and keep "Unknown error
                // code.". One example is a large code parsed by handleException or passed to
                // setCmdRejectionError.
                default:
                    break;
            }
            // The result is always a non-empty sentence, so every setter that calls this stores
            // some message.
            return errorString;
        }

        /// <summary>
        /// Enum values without a case give "Unknown", the same text as
        /// eDrabeBexErrorSource_Unknown. The PX pump and valve entries reuse the descriptions of
        /// their own enums, so renaming those descriptions changes this text too.
        /// </summary>
        internal static string convertDrabeBexErrorSourceToString(EDrabeBexErrorSource source)
        {
            // Each case returns at once. The texts are fixed strings, except for the PX pump and
            // valve entries, which use the descriptions of their own enums.
            switch (source)
            {
                case EDrabeBexErrorSource.eDrabeBexErrorSource_Unknown: return "Unknown";
                case EDrabeBexErrorSource.eDrabeBexErrorSource_DrabeBex: return "DrabeBex Autosampler";
                case EDrabeBexErrorSource.eDrabeBexErrorSource_InstrType: return "DrabeBex Instrument Type";
                case EDrabeBexErrorSource.eDrabeBexErrorSource_HwConfig: return "Hardware Configuration";
                case EDrabeBexErrorSource.eDrabeBexErrorSource_Mainboard: return "Mainboard";
                case EDrabeBexErrorSource.eDrabeBexErrorSource_Rack: return "Rack Drive";
                case EDrabeBexErrorSource.eDrabeBexErrorSource_TowerA: return "Tower A";
                case EDrabeBexErrorSource.eDrabeBexErrorSource_TowerB: return "Tower B";
                case EDrabeBexErrorSource.eDrabeBexErrorSource_ArmA: return "Arm A";
                case EDrabeBexErrorSource.eDrabeBexErrorSource_ArmB: return "Arm B";
                case EDrabeBexErrorSource.eDrabeBexErrorSource_PowerSupply: return "Power Supply";
                case EDrabeBexErrorSource.eDrabeBexErrorSource_HomeSensorRack: return "Home Sensor Rack";
                case EDrabeBexErrorSource.eDrabeBexErrorSource_HomeSensorTower: return "Home Sensor Tower";
                case EDrabeBexErrorSource.eDrabeBexErrorSource_HomeSensorArm: return "Home Sensor Arm";
                case EDrabeBexErrorSource.eDrabeBexErrorSource_RotationSensor: return "Rotation Position Sensor";
                case EDrabeBexErrorSource.eDrabeBexErrorSource_BeakerDetection: return "Beaker Detection Sensor";
                case EDrabeBexErrorSource.eDrabeBexErrorSource_RFID_Rack: return "Rack RFID";
                case EDrabeBexErrorSource.eDrabeBexErrorSource_RFID_Rack_Manager: return "RFID Rack Manager";
                case EDrabeBexErrorSource.eDrabeBexErrorSource_OptionBoardSlot0: return "Option Board (Slot 0)";
                case EDrabeBexErrorSource.eDrabeBexErrorSource_OptionBoardSlot1: return "Option Board (Slot 1)";
                case EDrabeBexErrorSource.eDrabeBexErrorSource_Pump: return "Pump";
                case EDrabeBexErrorSource.eDrabeBexErrorSource_Stirrer: return "Stirrer";
                case EDrabeBexErrorSource.eDrabeBexErrorSource_CoverUp: return "CoverUp";
                // This entry returns a whole sentence, not a component name. A merged detail
                // therefore reads like "Light barrier remained interrupted. (Tower Adjustment not
                // OK. Please re-adjust the tower.)".
                case EDrabeBexErrorSource.eDrabeBexErrorSource_TowerAdjustment: return "Tower Adjustment not OK. Please re-adjust the tower.";
                case EDrabeBexErrorSource.eDrabeBexErrorSource_RotationAdjustment: return "Rotation Adjustment not OK.";
                case EDrabeBexErrorSource.eDrabeBexErrorSource_FunctionBoard_Generic: return "Function Board (KF/PX)";
                case EDrabeBexErrorSource.eDrabeBexErrorSource_KFFunctionBoard: return "KF Function Board";
                case EDrabeBexErrorSource.eDrabeBexErrorSource_KFOvenPowerBoard: return "KF Oven Power Board";

                // The fill and rinse pump sources take their text from EDrabeBexPXPump
                // descriptions. Changing those descriptions changes what errorDetail shows for
                // these sources.
                case EDrabeBexErrorSource.eDrabeBexErrorSource_PXFillPump: return EDrabeBexPXPump.eDrabeBexPXFillPump.GetDescription();
                case EDrabeBexErrorSource.eDrabeBexErrorSource_PXRinsePump: return EDrabeBexPXPump.eDrabeBexPXRinsePump.GetDescription();
                case EDrabeBexErrorSource.eDrabeBexErrorSource_PXDryPump: return EDrabeBexPXPump.eDrabeBexPXDryPump.GetDescription();

                // The eight valve sources map in order to Sample1, Sample2, Waste, Rinse1, Rinse2,
                // Rinse3, Dry and RinseDry. This is the same pairing used by
                // getDrabeBexErrorSource(valve) and convertErrorSourceToPXValve.
                case EDrabeBexErrorSource.eDrabeBexErrorSource_PXValve1: return EDrabeBexPXValve.eDrabeBexPXValve_Sample1.GetDescription();
                case EDrabeBexErrorSource.eDrabeBexErrorSource_PXValve2: return EDrabeBexPXValve.eDrabeBexPXValve_Sample2.GetDescription();
                case EDrabeBexErrorSource.eDrabeBexErrorSource_PXValve3: return EDrabeBexPXValve.eDrabeBexPXValve_Waste.GetDescription();
                case EDrabeBexErrorSource.eDrabeBexErrorSource_PXValve4: return EDrabeBexPXValve.eDrabeBexPXValve_Rinse1.GetDescription();
                case EDrabeBexErrorSource.eDrabeBexErrorSource_PXValve5: return EDrabeBexPXValve.eDrabeBexPXValve_Rinse2.GetDescription();
                case EDrabeBexErrorSource.eDrabeBexErrorSource_PXValve6: return EDrabeBexPXValve.eDrabeBexPXValve_Rinse3.GetDescription();
                case EDrabeBexErrorSource.eDrabeBexErrorSource_PXValve7: return EDrabeBexPXValve.eDrabeBexPXValve_Dry.GetDescription();
                case EDrabeBexErrorSource.eDrabeBexErrorSource_PXValve8: return EDrabeBexPXValve.eDrabeBexPXValve_RinseDry.GetDescription();

                case EDrabeBexErrorSource.eDrabeBexErrorSource_PXFunctionBoard: return "PX Function Board";

                // Like the tower entry, this returns a sentence that ends in a full stop, and the
                // sentence appears inside the parentheses of a merged detail.
                case EDrabeBexErrorSource.eDrabeBexErrorSource_PXRinsingStationAdjustment: return "PX Rinsing Station Adjustment not OK.";
                case EDrabeBexErrorSource.eDrabeBexErrorSource_PXHeatingUnit: return "PX Heating Unit";
                case EDrabeBexErrorSource.eDrabeBexErrorSource_PXVialDetection: return "PX Vial Detection";
                case EDrabeBexErrorSource.eDrabeBexErrorSource_PXSafetyCover: return "PX Safety Cover";


                case EDrabeBexErrorSource.eDrabeBexErrorSource_PXPressureSensor: return "PX Pressure Sensor";
                case EDrabeBexErrorSource.eDrabeBexErrorSource_PXBarcode: return "PX Barcode Reader";
                case EDrabeBexErrorSource.eDrabeBexErrorSource_PXPressureLeakage: return "Pressure Leakage";

                // An unmapped source reads the same as eDrabeBexErrorSource_Unknown, so the text
                // does not show whether the value had a case.
                default: return "Unknown";
            }
        }

        /// <summary>
        /// Values without a case give the same text as eDrabeBexErrorDetail_Unknown. The
        /// SampleReaderResult numbers in the barcode/RFID texts are written into the strings by
        /// hand and do not follow the enum.
        /// </summary>
        private static string convertDrabeBexErrorDetailToString(EDrabeBexErrorDetail detail)
        {
            // Each case returns a fixed sentence. These texts reach errorDetail directly, through
            // addErrorDetail(detail), or through mergeDrabeBexErrorSourceAndDetail.
            switch (detail)
            {
                case EDrabeBexErrorDetail.eDrabeBexErrorDetail_Unknown: return "No error details available";
                case EDrabeBexErrorDetail.eDrabeBexErrorDetail_TestRunning: return "A test is already running. Please make sure the previous test has finished before starting a new one.";               
                case EDrabeBexErrorDetail.eDrabeBexErrorDetail_ComponentNotDetected: return "Component not detected. Please check if it is installed correctly.";                
                case EDrabeBexErrorDetail.eDrabeBexErrorDetail_PowerSupplyVoltage: return "Power Supply Voltage out of range.";
                case EDrabeBexErrorDetail.eDrabeBexErrorDetail_PowerSupplyCurrent: return "Power Supply Current out of range.";
                case EDrabeBexErrorDetail.eDrabeBexErrorDetail_LightBarrierInterrupted: return "Light barrier remained interrupted.";
                case EDrabeBexErrorDetail.eDrabeBexErrorDetail_LightBarrierNotInterrupted: return "Light barrier did not get interrupted.";
                // Most texts here tell the operator what to check as well as what failed, so they
                // read as complete sentences inside errorDetail.
                case EDrabeBexErrorDetail.eDrabeBexErrorDetail_NoBeakerDetected: return "No beaker/vial detected! Make sure a vial is placed on the rack.";
                case EDrabeBexErrorDetail.eDrabeBexErrorDetail_RackRFID_LayoutUnknown: return "RFID Memory Layout unknown. Please try to program the rack type again.";
                case EDrabeBexErrorDetail.eDrabeBexErrorDetail_RackRFID_DataMismatch: return "Rack type was not saved. Please try to program the rack type again.";
                case EDrabeBexErrorDetail.eDrabeBexErrorDetail_RackRFID_ChecksumError: return "CRC Error occurred. Please try to program the rack type again.";
                case EDrabeBexErrorDetail.eDrabeBexErrorDetail_TowerAdjustment_PositionTooHigh: return "Unable to reach light barrier because tower position is too high. Please re-adjust the tower to a lower position.";
                case EDrabeBexErrorDetail.eDrabeBexErrorDetail_TowerAdjustment_PositionTooLow: return "Tower position too low. Please make sure a vial with the correct height is placed on the correct rack position and repeat the adjustment.";
                case EDrabeBexErrorDetail.eDrabeBexErrorDetail_TowerAdjustment_Outlier: return "Outlier detected: Difference between lowest and highest adjustment position too large. Please make sure all vials have the same height and repeat the adjustment.";
                case EDrabeBexErrorDetail.eDrabeBexErrorDetail_AdjPreReq_Initialize: return "Adjustment not initialized. Please call the Start/Initialize adjustment function first.";
                case EDrabeBexErrorDetail.eDrabeBexErrorDetail_RackInfo_FunctionBoard: return "Rack Information not correct. Please try to program the rack type again.";
                case EDrabeBexErrorDetail.eDrabeBexErrorDetail_FunctionBoard_Generic: return "No Function Board (KF/PX) detected.";
                case EDrabeBexErrorDetail.eDrabeBexErrorDetail_BarcodeRFID_Detect: return "No Barcode/RFID Reader detected."; 
                // The busy, failure, no-data and the following reader texts are the targets of
                // convertSRRToErrorDetail. A reader result passed through that method ends up as
                // one of these lines.
                case EDrabeBexErrorDetail.eDrabeBexErrorDetail_BarcodeRFID_ResultBusy: return "Could not finish reading barcode/RFID - more data available (SampleReaderResult: 0)."; 
                case EDrabeBexErrorDetail.eDrabeBexErrorDetail_BarcodeRFID_ResultFailure: return "Failed to read barcode/RFID (SampleReaderResult: 3)."; 
                case EDrabeBexErrorDetail.eDrabeBexErrorDetail_BarcodeRFID_ResultNoData: return "Did not find any barcode/RFID tag to read (SampleReaderResult: 2)."; 
                case EDrabeBexErrorDetail.eDrabeBexErrorDetail_BarcodeRFID_TooManyDevices: return "Too many RFID tags detected (SampleReaderResult: 4)."; 
                case EDrabeBexErrorDetail.eDrabeBexErrorDetail_BarcodeRFID_LayoutFailure: return "RFID Data Layout Failure (SampleReaderResult: 5)."; 
                case EDrabeBexErrorDetail.eDrabeBexErrorDetail_BarcodeRFID_DeviceTypeWrong: return "Wrong RFID Device Type (SampleReaderResult: 6).";
                case EDrabeBexErrorDetail.eDrabeBexErrorDetail_BarcodeRFID_ChecksumFailure: return "Checksum wrong (SampleReaderResult: 7).";
                case EDrabeBexErrorDetail.eDrabeBexErrorDetail_OutputVoltage_Accessory: return "Output voltage for accessory (Pump/Stirrer/CoverUp) out of range.";
                case EDrabeBexErrorDetail.eDrabeBexErrorDetail_DetectKFFunctionBoard: return "No KF Function Board detected.";  
                case EDrabeBexErrorDetail.eDrabeBexErrorDetail_DetectPump: return "No pump detected";  
                case EDrabeBexErrorDetail.eDrabeBexErrorDetail_StartPump: return "Failed to start pump";  
                case EDrabeBexErrorDetail.eDrabeBexErrorDetail_StopPump: return "Failed to stop pump";  
                case EDrabeBexErrorDetail.eDrabeBexErrorDetail_ConfigPump: return "Failed to set pump speed";  
                case EDrabeBexErrorDetail.eDrabeBexErrorDetail_PumpVoltage: return "Failed to get pump voltage";  
                case EDrabeBexErrorDetail.eDrabeBexErrorDetail_InvalidPump: return "Invalid Pump ID";  
                case EDrabeBexErrorDetail.eDrabeBexErrorDetail_DetectValve: return "No valve detected";  
                case EDrabeBexErrorDetail.eDrabeBexErrorDetail_OpenValve: return "Failed to open valve";  
                case EDrabeBexErrorDetail.eDrabeBexErrorDetail_CloseValve: return "Failed to close valve";  
                case EDrabeBexErrorDetail.eDrabeBexErrorDetail_InvalidValve: return "Invalid valve ID";  
                case EDrabeBexErrorDetail.eDrabeBexErrorDetail_InvalidValveCombination: return "Invalid valve combination ID";  
                case EDrabeBexErrorDetail.eDrabeBexErrorDetail_ValveCurrentOutOfRange: return "Valve current out of range";
                // The three PX heating texts separate a timeout from missing notifications, so the
                // detail shows which step of the heating sequence failed.
                case EDrabeBexErrorDetail.eDrabeBexErrorDetail_PXHeatingTimeout: return "Timeout occurred before target temperature was reached. Check heating elements and temperature sensors.";
                case EDrabeBexErrorDetail.eDrabeBexErrorDetail_NoPXHeatingNotifReceived: return "No temperature notification received from DrabeBex instrument. Check connection.";
                case EDrabeBexErrorDetail.eDrabeBexErrorDetail_NoPXHeatingFinishedNotifReceived: return "No 'Heating finished' notification received from DrabeBex instrument. Check connection and monitor temperature stability.";
                case EDrabeBexErrorDetail.eDrabeBexErrorDetail_PXHeatingTestPrereq_tempTooHigh: return "Temperature too high to start PX Heating Test. Switch off the heating unit and let the instrument cool down before starting the test.";
                case EDrabeBexErrorDetail.eDrabeBexErrorDetail_PXHeatingTestPrereq_wrongState: return "Cannot start PX Heating Test if heating is already active. Switch off the heating unit before starting the test.";
                case EDrabeBexErrorDetail.eDrabeBexErrorDetail_PXHeatingTestUserAbort: return "PX Heating Test aborted by user.";
                case EDrabeBexErrorDetail.eDrabeBexErrorDetail_DetectPXFunctionBoard: return "No PX Function Board detected.";
                case EDrabeBexErrorDetail.eDrabeBexErrorDetail_NoBeakerDetected_PXVialSensor: return "No vial detected by the PX Vial Detection Sensor! Make sure a vial is placed on the rack.";
                case EDrabeBexErrorDetail.eDrabeBexErrorDetail_NoBeakerDetected_BeakerDetectionSensor: return "No vial detected by the Beaker Detection Sensor! Make sure a vial is placed on the rack.";
                case EDrabeBexErrorDetail.eDrabeBexErrorDetail_BeakerDetectedUnexpectedly_PXVialSensor: return "Vial detected unexpectedly by the PX Vial Detection Sensor! Please check if a vial has to be removed from the rack for this operation. If no vial is present, check if the sensor (light barrier) gets triggered at all.";
                case EDrabeBexErrorDetail.eDrabeBexErrorDetail_PXSafetyCover_NoRemovedNotif: return "No 'PX Safety Cover removed' notification received from device.";
                case EDrabeBexErrorDetail.eDrabeBexErrorDetail_PXSafetyCover_NoAttachedNotif: return "No 'PX Safety Cover attached' notification received from device.";
                case EDrabeBexErrorDetail.eDrabeBexErrorDetail_PXSafetyCover_StatusLed: return "Status LED did not signal an error when removing PX Safety Cover.";
                case EDrabeBexErrorDetail.eDrabeBexErrorDetail_PXSafetyCoverPrereq_CoverRemoved: return "Cannot start PX Safety Cover Check because safety cover is removed. Please attach safety cover and start again.";
                case EDrabeBexErrorDetail.eDrabeBexErrorDetail_PXSafetyCoverUserAbort: return "PX Safety Cover Check aborted by user.";
                case EDrabeBexErrorDetail.eDrabeBexErrorDetail_PXPressure_DetectSensor: return "No PX Pressure Sensor detected.";
                case EDrabeBexErrorDetail.eDrabeBexErrorDetail_PXPressure_NoPressureNotif: return "No pressure notification received from device.";
                case EDrabeBexErrorDetail.eDrabeBexErrorDetail_PXPressure_PlausibilityCheck: return "Plausibility Check failed: Unreasonable pressure value received from sensor.";
                case EDrabeBexErrorDetail.eDrabeBexErrorDetail_PXPressure_BuildUp: return "Failed to build up required pressure. Check if fill pump is working and check for possible leakage.";
                case EDrabeBexErrorDetail.eDrabeBexErrorDetail_PXPressure_Hold: return "Failed to hold pressure for the required time span. Check for leakage.";
                case EDrabeBexErrorDetail.eDrabeBexErrorDetail_PXPressure_Release: return "Failed to release pressure. Check if valves in sample manifold are working.";


                // Returns the same text as eDrabeBexErrorDetail_Unknown, so the detail never ends
                // up empty from this converter.
                default: return "No error details available";
            }
        }

        /// <summary>
        /// Example: a pump source with detail StartPump gives "Failed to start pump (Pump)".
        /// </summary>
        private static string mergeDrabeBexErrorSourceAndDetail(EDrabeBexErrorSource source, EDrabeBexErrorDetail detail)
        {
            // The detail comes first and the source last, in parentheses. Example:
            // eDrabeBexErrorSource_PXSafetyCover with eDrabeBexErrorDetail_PXSafetyCover_StatusLed
            // gives "Status LED did not signal an error when removing PX Safety Cover. (PX Safety
            // Cover)". With both values Unknown it gives "No error details available (Unknown)".
            return DrabeBexError.convertDrabeBexErrorDetailToString(detail) + " (" + DrabeBexError.convertDrabeBexErrorSourceToString(source) + ")";
        }
        /// <summary>
        /// Turns a PX pump into the error source that convertDrabeBexErrorSourceToString later
        /// renders. Callers can then pass a pump failure to setError or
        /// mergeDrabeBexErrorSourceAndDetail.
        /// </summary>
        public static EDrabeBexErrorSource getDrabeBexErrorSource(EDrabeBexPXPump pump)
        {
            switch (pump)
            {
                // A fill pump becomes eDrabeBexErrorSource_PXFillPump, which renders back through
                // the fill pump's own description.
                case EDrabeBexPXPump.eDrabeBexPXFillPump: return EDrabeBexErrorSource.eDrabeBexErrorSource_PXFillPump;
                case EDrabeBexPXPump.eDrabeBexPXRinsePump: return EDrabeBexErrorSource.eDrabeBexErrorSource_PXRinsePump;                
                case EDrabeBexPXPump.eDrabeBexPXDryPump: 
                default: return EDrabeBexErrorSource.eDrabeBexErrorSource_Unknown;                
            }
        }

        /// <summary>
        /// This must stay the exact inverse of convertErrorSourceToPXValve; valve n here must map
        /// back to the same valve there.
        /// </summary>
        public static EDrabeBexErrorSource getDrabeBexErrorSource(EDrabeBexPXValve valve)
        {
            // Maps each of the eight PX valves to its numbered valve source, so a valve failure
            // can be reported as a source. A valve without a case gives
            // eDrabeBexErrorSource_Unknown.
            switch (valve)
            {
                case EDrabeBexPXValve.eDrabeBexPXValve_Sample1: return EDrabeBexErrorSource.eDrabeBexErrorSource_PXValve1;
                case EDrabeBexPXValve.eDrabeBexPXValve_Sample2: return EDrabeBexErrorSource.eDrabeBexErrorSource_PXValve2;
                case EDrabeBexPXValve.eDrabeBexPXValve_Waste: return EDrabeBexErrorSource.eDrabeBexErrorSource_PXValve3;
                case EDrabeBexPXValve.eDrabeBexPXValve_Rinse1: return EDrabeBexErrorSource.eDrabeBexErrorSource_PXValve4;
                case EDrabeBexPXValve.eDrabeBexPXValve_Rinse2: return EDrabeBexErrorSource.eDrabeBexErrorSource_PXValve5;
                case EDrabeBexPXValve.eDrabeBexPXValve_Rinse3: return EDrabeBexErrorSource.eDrabeBexErrorSource_PXValve6;
                case EDrabeBexPXValve.eDrabeBexPXValve_Dry: return EDrabeBexErrorSource.eDrabeBexErrorSource_PXValve7;
                case EDrabeBexPXValve.eDrabeBexPXValve_RinseDry: return EDrabeBexErrorSource.eDrabeBexErrorSource_PXValve8;
                // An unmapped valve renders as "Unknown" through
                // convertDrabeBexErrorSourceToString.
                default: return EDrabeBexErrorSource.eDrabeBexErrorSource_Unknown;
            }
        }

        /// <summary>
        /// Sources other than the eight valve sources also return Sample1.
        /// </summary>
        internal static EDrabeBexPXValve convertErrorSourceToPXValve(EDrabeBexErrorSource source)
        {
            // The reverse of the valve mapping above. A source that came from
            // getDrabeBexErrorSource(valve) turns back into the same valve.
            switch (source)
            {
                case EDrabeBexErrorSource.eDrabeBexErrorSource_PXValve1: return EDrabeBexPXValve.eDrabeBexPXValve_Sample1;
                case EDrabeBexErrorSource.eDrabeBexErrorSource_PXValve2: return EDrabeBexPXValve.eDrabeBexPXValve_Sample2;
                case EDrabeBexErrorSource.eDrabeBexErrorSource_PXValve3: return EDrabeBexPXValve.eDrabeBexPXValve_Waste;
                case EDrabeBexErrorSource.eDrabeBexErrorSource_PXValve4: return EDrabeBexPXValve.eDrabeBexPXValve_Rinse1;
                case EDrabeBexErrorSource.eDrabeBexErrorSource_PXValve5: return EDrabeBexPXValve.eDrabeBexPXValve_Rinse2;
                case EDrabeBexErrorSource.eDrabeBexErrorSource_PXValve6: return EDrabeBexPXValve.eDrabeBexPXValve_Rinse3;
                case EDrabeBexErrorSource.eDrabeBexErrorSource_PXValve7: return EDrabeBexPXValve.eDrabeBexPXValve_Dry;
                case EDrabeBexErrorSource.eDrabeBexErrorSource_PXValve8: return EDrabeBexPXValve.eDrabeBexPXValve_RinseDry;
                // The fallback returns a real valve, so a result of Sample1 by itself does not
                // show whether the source was eDrabeBexErrorSource_PXValve1 or something else.
                default: return EDrabeBexPXValve.eDrabeBexPXValve_Sample1;
            }
        }

        /// <summary>
        /// Any result without a case, including a successful read, gives
        /// eDrabeBexErrorDetail_Unknown.
        /// </summary>
        internal static EDrabeBexErrorDetail convertSRRToErrorDetail(EModernTimes_SampleReaderResult srr)
        {
            // Only failure results have cases. Each one maps to the detail whose text quotes the
            // matching reader result.
            switch(srr){
                case EModernTimes_SampleReaderResult.eModernTimesSampleReader_Busy: return EDrabeBexErrorDetail.eDrabeBexErrorDetail_BarcodeRFID_ResultBusy;
                case EModernTimes_SampleReaderResult.eModernTimesSampleReader_NoData: return EDrabeBexErrorDetail.eDrabeBexErrorDetail_BarcodeRFID_ResultNoData;
                case EModernTimes_SampleReaderResult.eModernTimesSampleReader_Failure: return EDrabeBexErrorDetail.eDrabeBexErrorDetail_BarcodeRFID_ResultFailure;
                case EModernTimes_SampleReaderResult.eModernTimesSampleReader_TooManyDevices: return EDrabeBexErrorDetail.eDrabeBexErrorDetail_BarcodeRFID_TooManyDevices;
                case EModernTimes_SampleReaderResult.eModernTimesSampleReader_LayoutFailure: return EDrabeBexErrorDetail.eDrabeBexErrorDetail_BarcodeRFID_LayoutFailure;
                case EModernTimes_SampleReaderResult.eModernTimesSampleReader_DeviceTypeWrong: return EDrabeBexErrorDetail.eDrabeBexErrorDetail_BarcodeRFID_DeviceTypeWrong;
                case EModernTimes_SampleReaderResult.eModernTimesSampleReader_ChecksumFailure: return EDrabeBexErrorDetail.eDrabeBexErrorDetail_BarcodeRFID_ChecksumFailure;
                // A result without a case gives eDrabeBexErrorDetail_Unknown, whose text is "No
                // error details available".
                default: return EDrabeBexErrorDetail.eDrabeBexErrorDetail_Unknown;     
            }   
        }

        /// <summary>
        /// Only eDrabeBexErrorCode_NotPresent gets a message naming the source; every other code
        /// uses the fixed text for that code.
        /// </summary>
        private static string createErrorString(EDrabeBexErrorCode code, String source, String detail)
        {
            // NotPresent is the only code whose message depends on the source. Every other code
            // uses the fixed sentence, so passing a source or detail makes no difference to it.
            if (code == EDrabeBexErrorCode.eDrabeBexErrorCode_NotPresent)
                return createDynamicErrorString(code, source, detail);
            else 
                return DrabeBexError.convertDrabeBexErrorCodeToString(code);
        }
        /// <summary>
        /// Example: source "Pump" gives "Pump is not present. Please check if it is
        /// installed/connected correctly."
        /// </summary>
        private static string createDynamicErrorString(EDrabeBexErrorCode code, String source, String detail)
        {
            // Returned only when the code is not NotPresent.
            String errorString = "Unknown error code.";            
            if (code == EDrabeBexErrorCode.eDrabeBexErrorCode_NotPresent)
                return String.Format("{0} is not present. Please check if it is installed/connected correctly.", source);
            // createErrorString passes only NotPresent, so from that caller this line is not
            // reached.
            return errorString;
        }
        /// <summary>
        /// The first 13 characters, the length of "eModernTimes_", are removed whenever the name is
        /// longer than that; the method does not check that the prefix is actually there. Example:
        /// "eModernTimes_Foo" becomes "Foo". A name of 13 characters or fewer, such as the number
        /// that ToString gives for an undefined value, is returned as is.
        /// </summary>
        internal static string convertMessageIdToString(EModernTimes_MsgIdCode id)
        {                        
            // For a defined value ToString gives the member name. For a value that names no member
            // it gives the decimal number.
            String strSource = id.ToString();
            // The test is strictly greater than 13, so a 14-character name keeps just its last
            // character.
            if (strSource.Length > ("eModernTimes_".Length))
                strSource = strSource.Substring("eModernTimes_".Length);
            return strSource;
        }
        /// <summary>
        /// Reasons without a case give "unknown error reason". Several reasons share one text, so
        /// the text alone cannot tell them apart; the stored code can.
        /// </summary>
        private static string convertErrorReasonIdToString(EModernTimes_ErrorReason id)
        {
            // The fallback covers reason values that have no case below.
            String strReason = "unknown error reason";
            switch (id)
            {
                case EModernTimes_ErrorReason.eModernTimes_ErrorInternalError: strReason = "InternalError (software failure)"; break;
                case EModernTimes_ErrorReason.eModernTimes_ErrorMotorControlFailure: strReason = "Motor controller error. Check MotorDriver board."; break; 
                case EModernTimes_ErrorReason.eModernTimes_ErrorMotorHardwareFailure: strReason = "Motor hardware error. Check MotorDriver board, motor, Sensor board, cables."; break;  
                // Shares its text with the hardware failure above, so the operator sees the same
                // advice for a timeout as for a hardware fault.
                case EModernTimes_ErrorReason.eModernTimes_ErrorMotorTimeoutFailure: strReason = "Motor hardware error. Check MotorDriver board, motor, Sensor board, cables."; break;  
                case EModernTimes_ErrorReason.eModernTimes_ErrorRackBlocked: strReason = "Rack drive blocked. Check mechanics, electronics, sensors and cables."; break;  
                case EModernTimes_ErrorReason.eModernTimes_ErrorRackMovedInStopped: strReason = "Rack has been improperly moved."; break;  
                case EModernTimes_ErrorReason.eModernTimes_ErrorMotorLostHomePosition: strReason = "Motor controller error. Check MotorDriver board."; break;  
                case EModernTimes_ErrorReason.eModernTimes_ErrorMotorLostRotationPosition: strReason = "Tower lift is not in rotation position. Possibly moved by operator."; break; 
                case EModernTimes_ErrorReason.eModernTimes_ErrorMotorMissedRotationPosition: strReason = "Tower lift has not reached the rotation position. Check mechanics and electronics."; break; 
                case EModernTimes_ErrorReason.eModernTimes_ErrorHomingFailed: strReason = "Home position not reached. Check mechanics, sensor and sensor board. Check motor adjustment."; break; 
                // A lost life sign is reported as a communication error, the same wording family
                // as the connection-related codes elsewhere in this class.
                case EModernTimes_ErrorReason.eModernTimes_ErrorConnectionLost: strReason = "Communication error. Life sign missing."; break;       
                case EModernTimes_ErrorReason.eModernTimes_ErrorIOExpander: strReason = "IO expander error. Check FunctionOption board, DataOption board, MotorDriver boards. "; break; 
                case EModernTimes_ErrorReason.eModernTimes_ErrorStopInHoming: strReason = "StopInHoming (stop in homing not allowed)"; break;
                case EModernTimes_ErrorReason.eModernTimes_ErrorI2CEepromFailure: strReason = "EEProm access error. Check DrabeBex Main board and SensorTower board."; break; 
                case EModernTimes_ErrorReason.eModerntimes_ErrorRackParameterFailure: strReason = "Rack data is inconsistent. Re-install or exchange rack. "; break; 
                case EModernTimes_ErrorReason.eModerntimes_ErrorOverCurrent: strReason = "Over current detected. Possibly too many devices used simultaneously. Check electronics."; break;  
                case EModernTimes_ErrorReason.eModerntimes_ErrorRfidReaderFailure: strReason = "RFID reading/writing error."; break;                
                case EModernTimes_ErrorReason.eModerntimes_ErrorLongTermTestFailure: strReason = "eModerntimes_ErrorLongTermTestFailure (Long Term Test Stop with Failure)"; break; 
                case EModernTimes_ErrorReason.eModernTimes_ErrorLowVoltage: strReason = "Supply voltage is too low."; break;  
                case EModernTimes_ErrorReason.eModernTimes_ErrorConfigurationError: strReason = "Autosampler not correctly assembled."; break;                
                case EModernTimes_ErrorReason.eModernTimes_ErrorBarcodeReaderError: strReason = "Barcode reader error."; break;
                // Wrong PnP and wrong one-wire devices have separate texts, one pointing at the
                // ports and one at pump, stirrer and cables.
                case EModernTimes_ErrorReason.eModernTimes_ErrorWrongPnPDevice: strReason = "Device not correctly connected. Ensure that the devices are connected to the correct ports."; break;
                case EModernTimes_ErrorReason.eModernTimes_ErrorWrongOneWireDevice: strReason = "Unknown device detected. Check pump, stirrer and cables."; break;
                case EModernTimes_ErrorReason.eModernTimes_ErrorTooManyOneWireDevices: strReason = "Too many devices at pump or stirrer output detected."; break;
                case EModernTimes_ErrorReason.eModernTimes_ErrorNotTypification: strReason = "The type of the DrabeBex is not set. Define instrument type first."; break;
                case EModernTimes_ErrorReason.eModernTimes_ErrorCalibrationData: strReason = "SPR 200: Adjustment data missing or invalid. Replace pump."; break;
                case EModernTimes_ErrorReason.eModernTimes_ErrorMotorDriverBoardDefect: strReason = "Motor controller error. Check MotorDriver board."; break;
                case EModernTimes_ErrorReason.eModernTimes_ErrorMotorMoveFailed: strReason = "Positioning error."; break;
                case EModernTimes_ErrorReason.eModernTimes_ErrorTooManyOptionBoards: strReason = "Too many option boards detected. Remove one board."; break;
                case EModernTimes_ErrorReason.eModernTimes_ErrorKF_BoardFailure: strReason = "KF_BoardFailure (KF Function board defect failure)"; break; 
                case EModernTimes_ErrorReason.eModernTimes_ErrorKF_OvenTemperature: strReason = "KF_OvenTemperature (Temperature control failure)"; break;
                case EModernTimes_ErrorReason.eModernTimes_ErrorKF_TemperatureSensorFailure: strReason = "KF_TemperatureSensorFailure (PT100 defect)"; break;
                case EModernTimes_ErrorReason.eModernTimes_ErrorKF_MainsVoltageInstable: strReason = "KF_MainsVoltageInstable (Mains voltage detection instable)"; break;
                case EModernTimes_ErrorReason.eModernTimes_ErrorKF_MainsVoltageRelayFailure: strReason = "KF_MainsVoltageRelayFailure (Mains voltage relay setting failure)"; break;
                case EModernTimes_ErrorReason.eModernTimes_ErrorFirmwareUpdateNeededForHardware: strReason = "FirmwareUpdateNeededForHardware (Firmware update demanded for new boards)"; break;                
                case EModernTimes_ErrorReason.eModernTimes_ErrorKF_GasFlowSensorFailure: strReason = "KF_GasFlowSensorFailure (Gas flow control sensor reading failure)"; break;
                case EModernTimes_ErrorReason.eModernTimes_ErrorKF_GasFlowSensorOverFlow: strReason = "KF_GasFlowSensorOverFlow (Gas flow control sensor over flow failure)"; break;
                case EModernTimes_ErrorReason.eModernTimes_ErrorKF_GasFlowWrongDirection: strReason = "KF_GasFlowWrongDirection (Gas flow is negative)"; break;
                case EModernTimes_ErrorReason.eModernTimes_ErrorKF_GasFlowStaysAtZero: strReason = "KF_GasFlowStaysAtZero (Gas flow stays at zero)"; break;
                case EModernTimes_ErrorReason.eModernTimes_ErrorKF_GasFlowPressureTooLow: strReason = "KF_GasFlowPressureTooLow (Gas flow pressure too low)"; break;
                case EModernTimes_ErrorReason.eModernTimes_ErrorKF_WatchDogFailure: strReason = "KF_WatchDogFailure (Watchdog has been triggered)"; break;

                //PX modules
                case EModernTimes_ErrorReason.eModernTimes_ErrorPX_BoardFailure: strReason = "PX_FunctionBoardFailure (PX Function Board failure)"; break;
                // The PX reasons follow the same pattern as the KF ones: a short name, then an
                // explanation in parentheses.
                case EModernTimes_ErrorReason.eModernTimes_ErrorPX_PressureSensorFailure: strReason = "PX_PressureSensorFailure (PX pressure sensor reading failure)"; break;
                case EModernTimes_ErrorReason.eModernTimes_ErrorPX_HumiditySensorFailure: strReason = "PX_HumiditySensorFailure (PX humidity sensor reading failure)"; break;
                case EModernTimes_ErrorReason.eModernTimes_ErrorPX_HeatingTemperature: strReason = "PX_HeatingTemperature (PX Temperature control failure)"; break;                
                case EModernTimes_ErrorReason.eModernTimes_ErrorPX_TemperatureSensorFailure: strReason = "PX_TemperatureSensorFailure (PX temperature sensor defect)"; break;
                case EModernTimes_ErrorReason.eModernTimes_ErrorPX_SafetyCoverFailure: strReason = "PX_SafetyCoverFailure (PX safety cover defect failure)"; break;
                
                
                default: break;
            }
            // This result becomes errorMessage in setFatalError; the stored code carries the
            // reason's number plus 400.
            return strReason;
        }
        /// <summary>
        /// Sources without a case give "unknown error source".
        /// </summary>
        private static string convertErrorSourceIdToString(EModernTimes_ErrorSource id)
        {
            // Returned for firmware sources without a case.
            String strSource = "unknown error source";
            switch (id)
            {
                // Most labels are the member name without its prefix, e.g.
                // eModernTimes_ErrorSourceMotorX gives "MotorX". The KF and PX boards are written
                // out in full instead.
                case EModernTimes_ErrorSource.eModernTimes_ErrorSourceMainBoard: strSource = "MainBoard"; break;
                case EModernTimes_ErrorSource.eModernTimes_ErrorSourceRack: strSource = "Rack"; break;
                case EModernTimes_ErrorSource.eModernTimes_ErrorSourceTowerA: strSource = "TowerA"; break;
                case EModernTimes_ErrorSource.eModernTimes_ErrorSourceTowerB: strSource = "TowerB"; break;
                case EModernTimes_ErrorSource.eModernTimes_ErrorSourceXYZLogic: strSource = "XYZLogic"; break;
                case EModernTimes_ErrorSource.eModernTimes_ErrorSourceFunctionOptionBoard: strSource = "FunctionOptionBoard"; break;
                case EModernTimes_ErrorSource.eModernTimes_ErrorSourceDataOptionBoard: strSource = "DataOptionBoard"; break;
                case EModernTimes_ErrorSource.eModernTimes_ErrorSourceKFBoard: strSource = "KF Function Board"; break;
                case EModernTimes_ErrorSource.eModernTimes_ErrorSourcePXBoard: strSource = "PX Function Board"; break;
                case EModernTimes_ErrorSource.eModernTimes_ErrorSourceUSB: strSource = "USB"; break;
                case EModernTimes_ErrorSource.eModernTimes_ErrorSourceMotorX: strSource = "MotorX"; break;
                case EModernTimes_ErrorSource.eModernTimes_ErrorSourceMotorY1: strSource = "MotorY1"; break;
                case EModernTimes_ErrorSource.eModernTimes_ErrorSourceMotorZ1: strSource = "MotorZ1"; break;
                case EModernTimes_ErrorSource.eModernTimes_ErrorSourceMotorY2: strSource = "MotorY2"; break;
                case EModernTimes_ErrorSource.eModernTimes_ErrorSourceMotorZ2: strSource = "MotorZ2"; break;
                // Pumps, stirrers, LEDs, buzzers, cover-ups, RFID and barcode readers each get a
                // label with their number or tower letter, so the source text names the exact
                // unit.
                case EModernTimes_ErrorSource.eModernTimes_ErrorSourcePump1b: strSource = "Pump1b"; break;
                case EModernTimes_ErrorSource.eModernTimes_ErrorSourcePump2a: strSource = "Pump2a"; break;
                case EModernTimes_ErrorSource.eModernTimes_ErrorSourcePump2b: strSource = "Pump2b"; break;
                case EModernTimes_ErrorSource.eModernTimes_ErrorSourcePump3a: strSource = "Pump3a"; break;
                case EModernTimes_ErrorSource.eModernTimes_ErrorSourcePump3b: strSource = "Pump3b"; break;
                case EModernTimes_ErrorSource.eModernTimes_ErrorSourcePump4a: strSource = "Pump4a"; break;
                case EModernTimes_ErrorSource.eModernTimes_ErrorSourcePump4b: strSource = "Pump4b"; break;
                case EModernTimes_ErrorSource.eModernTimes_ErrorSourcePump5a: strSource = "Pump5a"; break;
                case EModernTimes_ErrorSource.eModernTimes_ErrorSourcePump5b: strSource = "Pump5b"; break;
                case EModernTimes_ErrorSource.eModernTimes_ErrorSourcePump6a: strSource = "Pump6a"; break;
                case EModernTimes_ErrorSource.eModernTimes_ErrorSourcePump6b: strSource = "Pump6b"; break;
                case EModernTimes_ErrorSource.eModernTimes_ErrorSourceStirrer1: strSource = "Stirrer1"; break;
                case EModernTimes_ErrorSource.eModernTimes_ErrorSourceStirrer2: strSource = "Stirrer2"; break;
                case EModernTimes_ErrorSource.eModernTimes_ErrorSourceStirrer3: strSource = "Stirrer3"; break;
                case EModernTimes_ErrorSource.eModernTimes_ErrorSourceStirrer4: strSource = "Stirrer4"; break;
                case EModernTimes_ErrorSource.eModernTimes_ErrorSourceStirrer5: strSource = "Stirrer5"; break;
                case EModernTimes_ErrorSource.eModernTimes_ErrorSourceStirrer6: strSource = "Stirrer6"; break;
                case EModernTimes_ErrorSource.eModernTimes_ErrorSourceLedGreenTowerA: strSource = "LedGreenTowerA"; break;
                case EModernTimes_ErrorSource.eModernTimes_ErrorSourceLedRedTowerA: strSource = "LedRedTowerA"; break;
                case EModernTimes_ErrorSource.eModernTimes_ErrorSourceLedGreenTowerB: strSource = "LedGreenTowerB"; break;
                case EModernTimes_ErrorSource.eModernTimes_ErrorSourceLedRedTowerB: strSource = "LedRedTowerB"; break;
                case EModernTimes_ErrorSource.eModernTimes_ErrorSourceBuzzerTowerA: strSource = "BuzzerTowerA"; break;
                case EModernTimes_ErrorSource.eModernTimes_ErrorSourceBuzzerTowerB: strSource = "BuzzerTowerB"; break;
                case EModernTimes_ErrorSource.eModernTimes_ErrorSourceCoverUp: strSource = "CoverUp (//row at handling station)"; break;
                case EModernTimes_ErrorSource.eModernTimes_ErrorSourceCoverUp1: strSource = "CoverUp1"; break;
                case EModernTimes_ErrorSource.eModernTimes_ErrorSourceCoverUp2: strSource = "CoverUp2"; break;
                case EModernTimes_ErrorSource.eModernTimes_ErrorSourceCoverUp3: strSource = "CoverUp3"; break;
                case EModernTimes_ErrorSource.eModernTimes_ErrorSourceCoverUp4: strSource = "CoverUp4"; break;
                case EModernTimes_ErrorSource.eModernTimes_ErrorSourceCoverUp5: strSource = "CoverUp5"; break;
                case EModernTimes_ErrorSource.eModernTimes_ErrorSourceRFID1: strSource = "RFID1"; break;                
                case EModernTimes_ErrorSource.eModernTimes_ErrorSourceRFID2: strSource = "RFID2"; break;
                case EModernTimes_ErrorSource.eModernTimes_ErrorSourceBarcode1: strSource = "Barcode1"; break;
                case EModernTimes_ErrorSource.eModernTimes_ErrorSourceBarcode2: strSource = "Barcode2"; break;
                case EModernTimes_ErrorSource.eModernTimes_ErrorSourceKF_TemperatureSensor: strSource = "KF_TemperatureSensor"; break;
                case EModernTimes_ErrorSource.eModernTimes_ErrorSourceKF_OvenPowerBoard: strSource = "KF_OvenPowerBoard"; break;
                case EModernTimes_ErrorSource.eModernTimes_ErrorSourceKF_RackSensorBoard: strSource = "KF_RackSensorBoard"; break;
                case EModernTimes_ErrorSource.eModernTimes_ErrorSourceKF_AirPump: strSource = "KF_AirPump"; break;
                case EModernTimes_ErrorSource.eModernTimes_ErrorSourceKF_StopValve: strSource = "KF_StopValve"; break;
                // Sources without a case keep the fallback text set above.
                default: break;
            }
            // This result becomes errorSource in setFatalError.
            return strSource;
        }

        /// <summary>
        /// Details without a case give "unknown error detail". eModernTimes_ErrorDetailNone gives
        /// "None".
        /// </summary>
        private static string convertErrorDetailIdToString(EModernTimes_ErrorDetail id)
        {
            // Returned for firmware details without a case.
            String strDetail = "unknown error detail";
            switch (id)
            {
                // "None" is a real text, not the fallback, so a fatal error that carries no detail
                // still shows a non-empty errorDetail.
                case EModernTimes_ErrorDetail.eModernTimes_ErrorDetailNone: strDetail = "None"; break;
                // Each text starts with the short name and adds an explanation in parentheses, so
                // the raw detail name stays searchable in logs.
                case EModernTimes_ErrorDetail.eModernTimes_ErrorDetailSteppermotor: strDetail = "Steppermotor (L6470 sent Motor error)"; break;
                case EModernTimes_ErrorDetail.eModernTimes_ErrorDetailGoUntil: strDetail = "GoUntil (L6470 GoUntil failed)"; break;
                case EModernTimes_ErrorDetail.eModernTimes_ErrorDetailGetParameter: strDetail = "GetParameter (L6470 GetParameter(x) failed)"; break;
                case EModernTimes_ErrorDetail.eModernTimes_ErrorDetailGetPosition: strDetail = "GetPosition (L6470 GetParameter(Position) failed)"; break;
                case EModernTimes_ErrorDetail.eModernTimes_ErrorDetailRun: strDetail = "Run (L6470 Run failed)"; break;
                case EModernTimes_ErrorDetail.eModernTimes_ErrorDetailSetParameter: strDetail = "SetParameter (L6470 SetParameter failed)"; break;
                case EModernTimes_ErrorDetail.eModernTimes_ErrorDetailQeiAtStart: strDetail = "QeiAtStart (QEI failed at start)"; break;
                case EModernTimes_ErrorDetail.eModernTimes_ErrorDetailQeiAtStopped: strDetail = "QeiAtStopped (QEI failed at stopped)"; break;
                case EModernTimes_ErrorDetail.eModernTimes_ErrorDetailQeiAtMoving: strDetail = "QeiAtMoving (QEI failed at moving)"; break;
                case EModernTimes_ErrorDetail.eModernTimes_ErrorDetailGoto: strDetail = "Goto (L6470 GoTo failed)"; break;
                case EModernTimes_ErrorDetail.eModernTimes_ErrorDetailStop: strDetail = "Stop (L6470 stop failed)"; break;
                case EModernTimes_ErrorDetail.eModernTimes_ErrorDetailReleaseSW: strDetail = "ReleaseSW (release home sensor failed)"; break;
                case EModernTimes_ErrorDetail.eModernTimes_ErrorDetailHomeSensorIntrDuringReleaseSW: strDetail = "HomeSensorIntrDuringReleaseSW (home sensor interrupt when leaving home sensor (ReleaseSW))"; break;
                case EModernTimes_ErrorDetail.eModernTimes_ErrorDetailHomeSensorIntrGoto: strDetail = "HomeSensorIntrGoto (home sensor interrupt when moving)"; break;
                case EModernTimes_ErrorDetail.eModernTimes_ErrorDetailHomingMove: strDetail = "HomingMove (homing failed)"; break;
                case EModernTimes_ErrorDetail.eModernTimes_ErrorDetailStopRack: strDetail = "StopRack (stop rack failed)"; break;
                case EModernTimes_ErrorDetail.eModernTimes_ErrorDetailStopLift: strDetail = "StopLift (stop lift failed)"; break;
                case EModernTimes_ErrorDetail.eModernTimes_ErrorDetailUserManipulation: strDetail = "UserManipulation (the user has probably lifted the titration head during homing)"; break;
                case EModernTimes_ErrorDetail.eModernTimes_ErrorDetailBeakerDetectionTooEarly: strDetail = "BeakerDetectionTooEarly (may be the beaker is too high)"; break;
                case EModernTimes_ErrorDetail.eModernTimes_ErrorDetailFlash: strDetail = "Flash (internal flash failure)"; break;
                case EModernTimes_ErrorDetail.eModernTimes_ErrorDetailOneWire: strDetail = "OneWire (internal one wire failure)"; break;
                case EModernTimes_ErrorDetail.eModernTimes_ErrorDetailIOExpanderError: strDetail = "IOExpanderError (external io-expander failure)"; break;
                case EModernTimes_ErrorDetail.eModernTimes_ErrorDetailIOExpanderParam: strDetail = "IOExpanderParam (external io-expander software failure)"; break;
                case EModernTimes_ErrorDetail.eModernTimes_ErrorDetailIOExpanderNotPresent: strDetail = "IOExpanderNotPresent (external io-expander not present)"; break;
                case EModernTimes_ErrorDetail.eModernTimes_ErrorDetailIOExpanderPlausibilityFailure: strDetail = "IOExpanderPlausibilityFailure (external io-expander and L6470 have different home sensor values)"; break;
                case EModernTimes_ErrorDetail.eModernTimes_ErrorDetailIOExpanderNotSupported: strDetail = "IOExpanderNotSupported (external too many io-expander)"; break;
                case EModernTimes_ErrorDetail.eModernTimes_ErrorDetailPWMExpanderError: strDetail = "PWMExpanderError (external PWM-expander software failure)"; break;
                case EModernTimes_ErrorDetail.eModernTimes_ErrorDetailMoveLiftUp: strDetail = "MoveLiftUp (go to next sample)"; break;
                case EModernTimes_ErrorDetail.eModernTimes_ErrorDetailMoveRack: strDetail = "MoveRack (go to next sample)"; break;
                case EModernTimes_ErrorDetail.eModernTimes_ErrorDetailMoveLiftDown: strDetail = "MoveLiftDown (go to next sample)"; break;
                case EModernTimes_ErrorDetail.eModernTimes_ErrorDetailYwithoutZ: strDetail = "YwithoutZ (Motor Control Y present without Z)"; break;
                case EModernTimes_ErrorDetail.eModernTimes_ErrorDetailYwithoutX: strDetail = "YwithoutX (Motor Control Y present without X (not used now))"; break;
                case EModernTimes_ErrorDetail.eModernTimes_ErrorDetailNoMotorDetected: strDetail = "NoMotorDetected (No Motor Control present)"; break;
                case EModernTimes_ErrorDetail.eModernTimes_ErrorDetailNoI2CEepromDetected: strDetail = "NoI2CEepromDetected (No I2C Eeprom present)"; break;                
                case EModernTimes_ErrorDetail.eModernTimes_ErrorDetailRackPlatformWrong: strDetail = "RackPlatformWrong (Rack Platform does not fit to the Device Platform)"; break;
                case EModernTimes_ErrorDetail.eModernTimes_ErrorDetailRfidInventaryFailure: strDetail = "RfidInventaryFailure (RFID Failure)"; break;
                case EModernTimes_ErrorDetail.eModernTimes_ErrorDetailRfidPollingFailure: strDetail = "RfidPollingFailure (RFID polling read Failure)"; break;
                case EModernTimes_ErrorDetail.eModernTimes_ErrorDetailRfidReadFailure: strDetail = "RfidReadFailure (RFID read Failure)"; break;
                case EModernTimes_ErrorDetail.eModernTimes_ErrorDetailRfidWriteFailure: strDetail = "RfidWriteFailure (RFID write Failure)"; break;
                case EModernTimes_ErrorDetail.eModernTimes_ErrorDetailRfidComFailure: strDetail = "RfidComFailure (RFID SPI communication Failure)"; break;
                case EModernTimes_ErrorDetail.eModernTimes_ErrorDetailRfidIntFailure: strDetail = "RfidIntFailure (RFID internal Failure)"; break;
                case EModernTimes_ErrorDetail.eModernTimes_ErrorDetailLifeSignMissing: strDetail = "LifeSignMissing (Life sign response from instrument missing)"; break;
                case EModernTimes_ErrorDetail.eModernTimes_ErrorDetailUSBConnectionLost: strDetail = "USBConnectionLost (USB connection lost)"; break;
                case EModernTimes_ErrorDetail.eModernTimes_ErrorDetailUserFailure: strDetail = "UserFailure (the user plugged the wrong device at the Autosampler)"; break;
                case EModernTimes_ErrorDetail.eModernTimes_ErrorDetailTypificationChecksum: strDetail = "TypificationChecksum (Typification Checksum not valid)"; break;
                case EModernTimes_ErrorDetail.eModernTimes_ErrorDetailTypificationDeviceType: strDetail = "TypificationDeviceType (Typification Device Type not valid)"; break;
                case EModernTimes_ErrorDetail.eModernTimes_ErrorDetailTypificationHWRevision: strDetail = "TypificationHWRevision (Typification Hardware Revision not valid)"; break;
                case EModernTimes_ErrorDetail.eModernTimes_ErrorDetailTypificationPlatform: strDetail = "TypificationPlatform (Typification Platform not valid)"; break;
                case EModernTimes_ErrorDetail.eModernTimes_ErrorDetailTypificationMissing: strDetail = "TypificationMissing"; break;
                case EModernTimes_ErrorDetail.eModernTimes_ErrorDetailTowerBwithoutA: strDetail = "TowerBwithoutA (Tower B)"; break;
                case EModernTimes_ErrorDetail.eModernTimes_ErrorDetailWithoutTowerA: strDetail = "WithoutTowerA (No tower A)"; break;
                case EModernTimes_ErrorDetail.eModernTimes_ErrorDetailWithoutX: strDetail = "WithoutX (No Rack MotorControl)"; break;
                case EModernTimes_ErrorDetail.eModernTimes_ErrorDetailWithoutRFIDreader: strDetail = "WithoutRFIDreader (No TRF796x detected)"; break;
                case EModernTimes_ErrorDetail.eModernTimes_ErrorDetailNoTowerTypification: strDetail = "NoTowerTypification (Tower is not typified)"; break;
                case EModernTimes_ErrorDetail.eModernTimes_ErrorDetailTowerTypificationWrong: strDetail = "TowerTypificationWrong (Tower is not typified)"; break;
                case EModernTimes_ErrorDetail.eModernTimes_ErrorDetailTowerOrientationWrong: strDetail = "TowerOrientationWrong (Tower is not typified)"; break;
                case EModernTimes_ErrorDetail.eModernTimes_ErrorDetailFlexWithY: strDetail = "FlexWithY (Flex Tower with Y)"; break;
                case EModernTimes_ErrorDetail.eModernTimes_ErrorDetailProMaxWithoutY: strDetail = "ProMaxWithoutY (Flex Tower with Y)"; break;

                case EModernTimes_ErrorDetail.eModernTimes_ErrorDetailKF_OvenTemperatureADC: strDetail = "KF_OvenTemperatureADC (ADC Failure)"; break;
                case EModernTimes_ErrorDetail.eModernTimes_ErrorDetailKF_OvenTemperatureSensor: strDetail = "KF_OvenTemperatureSensor (ADC PT100 failure)"; break;
                case EModernTimes_ErrorDetail.eModernTimes_ErrorDetailKF_BoardMissing: strDetail = "KF_BoardMissing (KF board missing)"; break;
                case EModernTimes_ErrorDetail.eModernTimes_ErrorDetailKF_ConfigurationFailed: strDetail = "KF_ConfigurationFailed (ADC PT100 configuration failure)"; break;
                // The two mains voltage texts differ only in the direction of the change, which
                // tells the operator which way the supply switched.
                case EModernTimes_ErrorDetail.eModernTimes_ErrorDetailKF_MainsVoltageTooLow: strDetail = "KF_MainsVoltageTooLow (Mains voltage changed from 230V to 110V)"; break;
                case EModernTimes_ErrorDetail.eModernTimes_ErrorDetailKF_MainsVoltageTooHigh: strDetail = "KF_MainsVoltageTooHigh (Mains voltage changed from 110V to 230V)"; break;
                case EModernTimes_ErrorDetail.eModernTimes_ErrorDetailKF_BoardRevisionTooHigh: strDetail = "KF_BoardRevisionTooHigh (Revision of KF board too high for Firmware)"; break;        
                case EModernTimes_ErrorDetail.eModernTimes_ErrorDetailKF_OvenTemperatureTooHigh: strDetail = "KF_OvenTemperatureTooHigh (ADC PT100 failure or Oven control failure)"; break; 
                case EModernTimes_ErrorDetail.eModernTimes_ErrorDetailKF_OvenTemperatureTooLow: strDetail = "KF_OvenTemperatureTooLow (ADC PT100 failure or Oven control failure)"; break;
                case EModernTimes_ErrorDetail.eModernTimes_ErrorDetailKF_OvenTemperatureSensorMissing: strDetail = "KF_OvenTemperatureSensorMissing (Temperature Sensor Resistor out of range)"; break;                
                case EModernTimes_ErrorDetail.eModernTimes_ErrorDetailKF_TypificationDongleFailure: strDetail = "KF_TypificationDongleFailure (Typification dongle found in standard device)"; break;  
                case EModernTimes_ErrorDetail.eModernTimes_ErrorDetailKF_GasFlowUserFailure: strDetail = "KF_GasFlowUserFailure (Gas flow user failure)"; break;
                case EModernTimes_ErrorDetail.eModernTimes_ErrorDetailKF_HeatingTubeFailure: strDetail = "KF_HeatingTubeFailure (Heating tube wrong connected)"; break;
                case EModernTimes_ErrorDetail.eModernTimes_ErrorDetailKF_RangeRelayNotOpen: strDetail = "KF_RangeRelayNotOpen (Range Relay not open)"; break;
                case EModernTimes_ErrorDetail.eModernTimes_ErrorDetailKF_RangeRelayNotClosed: strDetail = "KF_RangeRelayNotClosed (Range Relay not closed)"; break;
                case EModernTimes_ErrorDetail.eModernTimes_ErrorDetailKF_FanNotDetected: strDetail = "KF_FanNotDetected (Oven Fan or detection defect)"; break;

                case EModernTimes_ErrorDetail.eModernTimes_ErrorDetailPX_BoardMissing: strDetail = "PX_BoardMissing (PX Function Board missing)"; break;
                case EModernTimes_ErrorDetail.eModernTimes_ErrorDetailPX_HeatingTemperatureADC: strDetail = "PX_HeatingTemperatureADC (PX ADC failure)"; break;
                case EModernTimes_ErrorDetail.eModernTimes_ErrorDetailPX_HeatingTemperatureSensor: strDetail = "PX_HeatingTemperatureSensor (PX ADC PT100 failure)"; break;
                case EModernTimes_ErrorDetail.eModernTimes_ErrorDetailPX_HeatingTemperatureTooHigh: strDetail = "PX_HeatingTemperatureTooHigh (PX Temperature too high - ADC PT100 failure or heating control failure)"; break;
                case EModernTimes_ErrorDetail.eModernTimes_ErrorDetailPX_HeatingTemperatureTooLow: strDetail = "PX_HeatingTemperatureTooLow (PX Temperature too low - ADC PT100 failure or heating control failure)"; break;
                case EModernTimes_ErrorDetail.eModernTimes_ErrorDetailPX_HeatingTemperatureSensorMissing: strDetail = "PX_HeatingTemperatureSensorMissing (PX Temperature sensor not detected or resistor value out of range)"; break;
                case EModernTimes_ErrorDetail.eModernTimes_ErrorDetailPX_PressureSensorMissing: strDetail = "PX_PressureSensorMissing (PX Pressure sensor missing)"; break;
                case EModernTimes_ErrorDetail.eModernTimes_ErrorDetailPX_HumiditySensorMissing: strDetail = "PX_HumiditySensorMissing (PX Humidity sensor missing)"; break;
                case EModernTimes_ErrorDetail.eModernTimes_ErrorDetailPX_WithoutY: strDetail = "PX_WithoutY (No PX Arm detected)"; break;
                case EModernTimes_ErrorDetail.eModernTimes_ErrorDetailPX_SafetyCoverMissing: strDetail = "PX_SafetyCoverMissing (PX safety cover is missing)"; break;

                // Details without a case keep the fallback text set above.
                default: break;
            }
            // This result becomes errorDetail in setFatalError.
            return strDetail;
        }

        /// <summary>
        /// Results without a case give "Unknown Cmd Rejection". The accepted results also have
        /// texts, so a success value passed in reads as a normal sentence.
        /// </summary>
        private static string convertCmdResultToString(EModernTimes_CmdResult id)
        {
            // Returned for rejection results without a case.
            String errorString = "Unknown Cmd Rejection";
            switch (id)
            {
                case EModernTimes_CmdResult.eModernTimes_CmdAccepted: errorString = "Command successfully accepted."; break;
                case EModernTimes_CmdResult.eModernTimes_CmdAcceptedAndExecuted: errorString = "Command already executed at the same time as reply is sent"; break;
                case EModernTimes_CmdResult.eModernTimes_CmdRejectionUnknownCmd: errorString = "Command ID unknown"; break;
                case EModernTimes_CmdResult.eModernTimes_CmdRejectionNotImplemented: errorString = "Command not accepted in this version."; break;
                case EModernTimes_CmdResult.eModernTimes_CmdRejectionInternalError: errorString = "Software failure"; break;
                case EModernTimes_CmdResult.eModernTimes_CmdRejectionParameterRange: errorString = "Parameter values outside range."; break;
                case EModernTimes_CmdResult.eModernTimes_CmdRejectionWrongCmd: errorString = "Wrong command parameters"; break;
                case EModernTimes_CmdResult.eModernTimes_CmdRejectionDeviceNotPresent: errorString = "Device not present."; break;
                case EModernTimes_CmdResult.eModernTimes_CmdRejectionWrongConfig: errorString = "Wrong configuration data."; break;
                case EModernTimes_CmdResult.eModernTimes_CmdRejectionWrongState: errorString = "Device is not ready."; break;
                case EModernTimes_CmdResult.eModernTimes_CmdRejectionInvalidFwImage: errorString = "Firmware update image is invalid."; break;
                case EModernTimes_CmdResult.eModernTimes_CmdRejectionCrcError: errorString = "CRC error"; break;
                case EModernTimes_CmdResult.eModernTimes_CmdRejectionInternalFlashError: errorString = "Internal error at writing to internal flash"; break;
                case EModernTimes_CmdResult.eModernTimes_CmdRejectionExternalFlashError: errorString = "External error at writing to internal flash"; break;
                // Shares its text with eModerntimes_CmdRejectionRfidWriteError below, so both
                // results read identically in errorDetail.
                case EModernTimes_CmdResult.eModernTimes_CmdRejectionRackNotReady: errorString = "Error when writing DrabeBex rack data. Install rack correctly and reconfigure the rack again in the DrabeBex titration stand setup."; break;
                case EModernTimes_CmdResult.eModernTimes_CmdRejectionLiftNotReady: errorString = "Action not possible while tower lift is moving."; break;
                case EModernTimes_CmdResult.eModernTimes_CmdRejectionXYZNotReady: errorString = "Not ready for this command"; break;
                case EModernTimes_CmdResult.eModernTimes_CmdRejectionLiftInWrongPosition: errorString = "Lift in wrong position for this command"; break;
                case EModernTimes_CmdResult.eModernTimes_CmdRejectionRackInWrongPosition: errorString = "Rack in wrong position for this command"; break;                
                case EModernTimes_CmdResult.eModernTimes_CmdRejectionCalcTargetLiftFailed: errorString = "Calculation of Lift Target failed"; break;
                case EModernTimes_CmdResult.eModernTimes_CmdRejectionCalcTargetRackFailed: errorString = "Calculation of Rack Target failed"; break;
                case EModernTimes_CmdResult.eModernTimes_CmdRejectionWrongMotorState: errorString = "Command not possible in actual motor state"; break;
                case EModernTimes_CmdResult.eModernTimes_CmdRejectionGetPresentCallDenied: errorString = "Get Channel Present can't be called when channel is active"; break;
                case EModernTimes_CmdResult.eModernTimes_CmdRejectionOneWireNotPresent: errorString = "No OneWire EEPROM"; break;
                case EModernTimes_CmdResult.eModernTimes_CmdRejectionOneWireAccessError: errorString = "One wire file open failed"; break;
                case EModernTimes_CmdResult.eModernTimes_CmdRejectionOneWireReadError: errorString = "One wire file read failed"; break;
                case EModernTimes_CmdResult.eModernTimes_CmdRejectionOneWireWriteError: errorString = "One wire file write failed"; break;
                case EModernTimes_CmdResult.eModernTimes_CmdRejectionOneWireTypeWrong: errorString = "One wire typification failure"; break;
                case EModernTimes_CmdResult.eModernTimes_CmdRejectionChannelNotPresent: errorString = "Channel is not available"; break;
                case EModernTimes_CmdResult.eModernTimes_CmdRejectionChannelInUse: errorString = "Channel is already on by other command"; break;
                case EModernTimes_CmdResult.eModernTimes_CmdRejectionChannelLocked: errorString = "Channel is used by neighbor channel"; break;
                case EModernTimes_CmdResult.eModernTimes_CmdRejectionAliquotationDenied: errorString = "The aliquoting beaker is configured but not supported by this DrabeBex type. Change the configuration in the titration stand setup."; break;
                case EModernTimes_CmdResult.eModernTimes_CmdRejectionRackAtAliquotation: errorString = "Lift Position not possible at Aliquotation"; break;
                case EModernTimes_CmdResult.eModernTimes_CmdRejectionRfidUnknownReader: errorString = "Unknown RFID reader device"; break;
                case EModernTimes_CmdResult.eModernTimes_CmdRejectionRfidBadBlockAlign: errorString = "RFID reader bad memory block alignment"; break;
                case EModernTimes_CmdResult.eModernTimes_CmdRejectionRfidReaderError: errorString = "RFID reader does not work"; break;
                case EModernTimes_CmdResult.eModernTimes_CmdRejectionRfidNoContactlessDevice: errorString = "No contactless device in RFID reader range"; break;
                case EModernTimes_CmdResult.eModerntimes_CmdRejectionRfidReaderComm: errorString = "RFID reader communication error"; break;
                case EModernTimes_CmdResult.eModerntimes_CmdRejectionRfidTooManyContactlessDev: errorString = "RFID reader too many contactless devices"; break;
                case EModernTimes_CmdResult.eModerntimes_CmdRejectionRfidNoRespFromContactlessDev: errorString = "RFID reader no response from contactless device"; break;
                case EModernTimes_CmdResult.eModerntimes_CmdRejectionRfidBadRespFromContactlessDev: errorString = "RFID reader bad response from contactless device"; break;
                // These three VICC results all read "RFID reader". The detail text cannot separate
                // them, but the stored errorCode, which setCmdRejectionError and handleException
                // keep unshifted, still can.
                case EModernTimes_CmdResult.eModerntimes_CmdRejectionRfidViccCommandError: errorString = "RFID reader"; break;
                case EModernTimes_CmdResult.eModerntimes_CmdRejectionRfidViccBlockOutOfRange: errorString = "RFID reader"; break;
                case EModernTimes_CmdResult.eModerntimes_CmdRejectionRfidViccGeneralError: errorString = "RFID reader"; break;
                case EModernTimes_CmdResult.eModerntimes_CmdRejectionRfidWriteError: errorString = "Error when writing DrabeBex rack data. Install rack correctly and reconfigure the rack again in the DrabeBex titration stand setup."; break;
                case EModernTimes_CmdResult.eModerntimes_CmdRejectionSampleReaderDeviceBusy: errorString = "RFID/Barcode reader is busy (reading or writing)"; break;
                case EModernTimes_CmdResult.eModerntimes_CmdRejectionSampleReaderIsReadOnly: errorString = "Barcode reader can't write data)"; break;
                case EModernTimes_CmdResult.eModerntimes_CmdRejectionRackTypeNotValid: errorString = "No or incompatible rack in position on DrabeBex."; break;
                case EModernTimes_CmdResult.eModerntimes_CmdRejectionRackTypeHasNoCoverUp: errorString = "No CoverUp available for actual rack type"; break;
                case EModernTimes_CmdResult.eModerntimes_CmdRejectionRackTypeHasNoHandlingStation: errorString = "No Handling Station available for actual rack type"; break;
                case EModernTimes_CmdResult.eModerntimes_CmdRejectionLiftBlockedByBeaker: errorString = "Move lift down command when beaker detected"; break;
                case EModernTimes_CmdResult.eModerntimes_CmdRejectionNoDataAvailable: errorString = "No data available from barcode reader"; break;
                case EModernTimes_CmdResult.eModernTimes_CmdRejectionArmNotAtAliquotation: errorString = "Lift Position not possible if Y not at Aliquotation"; break;
                case EModernTimes_CmdResult.eModernTimes_CmdRejectionWrongDirection: errorString = "The pump direction is not supported by the connected pump."; break;
                case EModernTimes_CmdResult.eModernTimes_CmdRejectionWrongRate: errorString = "The pump rate is not supported by the connected pump."; break;
                case EModernTimes_CmdResult.eModernTimes_CmdRejectionWrongRowForSampleData: errorString = "Actual beaker is at wrong row for RFID or barcode reader"; break;
                case EModernTimes_CmdResult.eModernTimes_CmdRejectionCOD_Denied: errorString = "COD kit is configured but not supported by this DrabeBex type. Change the configuration in the titration stand setup."; break;
                case EModernTimes_CmdResult.eModernTimes_CmdRejectionMoveToAliquotationBeakerDenied: errorString = "Moving to Aliquotation beaker not possible."; break;
                case EModernTimes_CmdResult.eModerntimes_CmdRejectionPumpOutputUsedByKF_GasFlowControl: errorString = "Pump output is used by air pump or stop valve."; break;
                case EModernTimes_CmdResult.eModerntimes_CmdRejectionNotSupportedByKF_Type: errorString = "Command not supported by DrabeBexKF type."; break;
                case EModernTimes_CmdResult.eModerntimes_CmdRejectionWrongKF_GasFlowControl: errorString = "Wrong air pump or stop valve at pump output."; break;
                case EModernTimes_CmdResult.eModerntimes_CmdRejectionPumpOutputUsedByKF_HeatingTube: errorString = "Pump output is used by heating tube."; break;
                case EModernTimes_CmdResult.eModernTimes_CmdRejectionArmNotReady: errorString = "Arm must have stopped for this command."; break;
                case EModernTimes_CmdResult.eModernTimes_CmdRejectionArmInWrongPosition: errorString = "Arm in wrong position for this command."; break;
                case EModernTimes_CmdResult.eModernTimes_CmdRejectionCalcTargetArmFailed: errorString = "Calculation of Arm Target failed."; break;
                // Results without a case keep "Unknown Cmd Rejection".
                default: break;
            }
            // This result becomes errorDetail in setCmdRejectionError and in the parsed branch of
            // handleException.
            return errorString;
        }        
    }  
}
