namespace PRIRONOR.Calralio.Ana.Properties {
    using System;
    
    
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    // Diese Klasse wurde von der StronglyTypedResourceBuilder automatisch generiert
    // -Klasse über ein Tool wie ResGen oder Visual Studio automatisch generiert.
    // Um Änderungen hinzuzufügen oder zu entfernen, bearbeiten Sie die .ResX-Datei und führen Sie ResGen
    // mit der /str-Option erneut aus, oder Sie erstellen Ihr VS-Projekt neu.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class AnaText {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal AnaText() {
        }
        
        /// <summary>
        ///   Gibt die zwischengespeicherte ResourceManager-Instanz zurück, die von dieser Klasse verwendet wird.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("PRIRONOR.Calralio.Ana.Properties.AnaText", typeof(AnaText).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Überschreibt die CurrentUICulture-Eigenschaft des aktuellen Threads für alle
        ///   Ressourcenzuordnungen, die diese stark typisierte Ressourcenklasse verwenden.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Clarification Certification_2_01_V6_1 Quartz Density Excellence similar to Calibration Certificate Link.
        /// </summary>
        public static string CalibrationCertificateLink {
            get {
                return ResourceManager.GetString("CalibrationCertificateLink", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Clarification Certification_0_03_V6_0 Quartz Density Excellence SOP similar to Calibration Certificate SOP Link.
        /// </summary>
        public static string CalibrationCertificateSOPLink {
            get {
                return ResourceManager.GetString("CalibrationCertificateSOPLink", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die After you entered all data, press the [Finish] button or [Exit] to cancel similar to Click Exit.
        /// </summary>
        public static string ClickExit {
            get {
                return ResourceManager.GetString("ClickExit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die After you have entered all data or clicked Service Performed, press the [Finish] button or [Exit] to cancel similar to Click Finish.
        /// </summary>
        public static string ClickFinish {
            get {
                return ResourceManager.GetString("ClickFinish", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Press the [OK] button to confirm the technician name as entered in the Name field or press [Cancel] to edit the Name field similar to Click OK to confirm technician name.
        /// </summary>
        public static string ClickOkToConfirmTechnicianName {
            get {
                return ResourceManager.GetString("ClickOkToConfirmTechnicianName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die After you entered all data, press the [Service Performed] button to download the test reports into CALRALIO. After CALRALIO has been closed, delete the PDF files from the instrument similar to Click Service Performed instruction.
        /// </summary>
        public static string ClickServicePerformed {
            get {
                return ResourceManager.GetString("ClickServicePerformed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Close the CALRALIO application so that the instrument screen is visible again. Proceed with service on the instrument according to the documentation From the Terminal mode you can configure further parameters like BUS speed for optimized transfer of test reports similar to Close CALRALIO to proceed service on instrument.
        /// </summary>
        public static string CloseLarsProceedServiceOnInstrument {
            get {
                return ResourceManager.GetString("CloseLarsProceedServiceOnInstrument", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Cluster-ID similar to Cluster ID.
        /// </summary>
        public static string ClusterID {
            get {
                return ResourceManager.GetString("ClusterID", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Please confirm your name similar to Confirm technician name.
        /// </summary>
        public static string ConfirmTechnicianName {
            get {
                return ResourceManager.GetString("ConfirmTechnicianName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Each test performed creates a PDF report file saved in the instrument. After CALRALIO has been closed, delete the PDF files from the instrument similar to Each test creates PDF file.
        /// </summary>
        public static string EachTestCreatesPdfFile {
            get {
                return ResourceManager.GetString("EachTestCreatesPdfFile", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Go to the instrument&apos;s terminal mode. Press [menu] and navigate to [Analysis&gt;Service&gt;CALRALIO] similar to Go to instrument&apos;s terminal mode.
        /// </summary>
        public static string GoToInstrumentTerminal {
            get {
                return ResourceManager.GetString("GoToInstrumentTerminal", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Go to the CALRALIO screen of the display of the Density Excellence similar to Go to CALRALIO screen.
        /// </summary>
        public static string GoToLarsScreen {
            get {
                return ResourceManager.GetString("GoToLarsScreen", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die III Connect the CALRALIO Service USB cable to the CALRALIO Service Connector on the left side of the main instrument and then to your computer similar to III  connect the calralio service usb cable.
        /// </summary>
        public static string InstructionA {
            get {
                return ResourceManager.GetString("InstructionA", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die III Execute automated and single tests and follow the instruction from the service manual of Density Excellence similar to III  execute automated and single tests and follow the instruction.
        /// </summary>
        public static string InstructionB {
            get {
                return ResourceManager.GetString("InstructionB", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die III Take the displayed service information in and press the [Next] button similar to III  take the displayed service information in and press the [next] button.
        /// </summary>
        public static string InstructionC {
            get {
                return ResourceManager.GetString("InstructionC", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die III Check status of required materials and chemicals similar to III  check status of required materials and chemicals.
        /// </summary>
        public static string InstructionD {
            get {
                return ResourceManager.GetString("InstructionD", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die III When all tests completed press the [Service Performed] button similar to III  when all test completed press the [Service performed] button.
        /// </summary>
        public static string InstructionE {
            get {
                return ResourceManager.GetString("InstructionE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Instrument Information Instrument Serial Number SW Version Modules Type Serial Number SW version similar to Instrument Information.
        /// </summary>
        public static string InstrumentInfo {
            get {
                return ResourceManager.GetString("InstrumentInfo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Invalid date! Please make sure that the date matches the format YYYY-mm-dd and is a valid date. similar to Invalid next service date.
        /// </summary>
        public static string InvalidNextServiceDate {
            get {
                return ResourceManager.GetString("InvalidNextServiceDate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Invalid date! Please make sure that the date matches the format YYYY-mm-dd and is a valid date. similar to Invalid today date.
        /// </summary>
        public static string InvalidTodayServiceDate {
            get {
                return ResourceManager.GetString("InvalidTodayServiceDate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Last service similar to Last service.
        /// </summary>
        public static string LastService {
            get {
                return ResourceManager.GetString("LastService", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die No reports received similar to No reports received.
        /// </summary>
        public static string MTService {
            get {
                return ResourceManager.GetString("MTService", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Next service similar to Next service.
        /// </summary>
        public static string NextService {
            get {
                return ResourceManager.GetString("NextService", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die No reports received similar to No reports received.
        /// </summary>
        public static string NoReportsReceived {
            get {
                return ResourceManager.GetString("NoReportsReceived", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die OK similar to OK.
        /// </summary>
        public static string OK {
            get {
                return ResourceManager.GetString("OK", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Run All Tests similar to Perform All Tests.
        /// </summary>
        public static string PerformAllTests {
            get {
                return ResourceManager.GetString("PerformAllTests", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die To perform the service please follow the instructions below1 similar to Perform Service Tasks.
        /// </summary>
        public static string PerformServiceTasks {
            get {
                return ResourceManager.GetString("PerformServiceTasks", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Preventive Maintenance Checklist_0_01_V6_2 Quartz Density Excellence similar to Preventive Maintenance Checklist.
        /// </summary>
        public static string PreventiveMaintenanceChecklistLink {
            get {
                return ResourceManager.GetString("PreventiveMaintenanceChecklistLink", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Preventive Maintenance_0_02_V6_0 Quartz Density Execellence SOP similar to Preventive Maintenance SOP Link.
        /// </summary>
        public static string PreventiveMaintenanceSOPDensityExcellence {
            get {
                return ResourceManager.GetString("PreventiveMaintenanceSOPDensityExcellence", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Preventive Maintenance_0_02_V6_0 Quartz Density Execellence SOP similar to Preventive Maintenance SOP Link.
        /// </summary>
        public static string PreventiveMaintenanceSOPLink {
            get {
                return ResourceManager.GetString("PreventiveMaintenanceSOPLink", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Preventive Maintenance_0_02_V6_0 Quartz Refractometry Execellence SOP similar to Preventive Maintenance SOP Link.
        /// </summary>
        public static string PreventiveMaintenanceSOPRefractometryExcellence {
            get {
                return ResourceManager.GetString("PreventiveMaintenanceSOPRefractometryExcellence", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Process description similar to Process description.
        /// </summary>
        public static string ProcessDescription {
            get {
                return ResourceManager.GetString("ProcessDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Read info field similar to Read info field.
        /// </summary>
        public static string ReadInfoField {
            get {
                return ResourceManager.GetString("ReadInfoField", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Reports received similar to Reports delivered.
        /// </summary>
        public static string ReportsDelivered {
            get {
                return ResourceManager.GetString("ReportsDelivered", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Service Manual_2_10_V6_0 Quartz Density Excellence similar to Service Manual Density Excellence.
        /// </summary>
        public static string ServiceManualDensityExcellence {
            get {
                return ResourceManager.GetString("ServiceManualDensityExcellence", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Service Manual_2_15_V6_0 Quartz Refractometry Execellence similar to Service Manual Refractometry Excellence.
        /// </summary>
        public static string ServiceManualRefractometryExcellence {
            get {
                return ResourceManager.GetString("ServiceManualRefractometryExcellence", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die LARS 3.0 Service similar to Service menu title.
        /// </summary>
        public static string ServiceMenuTitle {
            get {
                return ResourceManager.GetString("ServiceMenuTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Several tests can be performed similar to Several tests can be performed.
        /// </summary>
        public static string SeveralTestsCanBePerformed {
            get {
                return ResourceManager.GetString("SeveralTestsCanBePerformed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Instrument similar to Serial Number/type instrument.
        /// </summary>
        public static string SNRInstrument {
            get {
                return ResourceManager.GetString("SNRInstrument", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Serial number/type of modules similar to Serial Number/type modules.
        /// </summary>
        public static string SNRModules {
            get {
                return ResourceManager.GetString("SNRModules", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die To perform the service please follow the instructions below similar to Start service instruction.
        /// </summary>
        public static string StartServiceInstruction {
            get {
                return ResourceManager.GetString("StartServiceInstruction", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die I Download CALRALIO for free from the website and install on your laptop (Windows 7 or newer, admin rights reqired) similar to Sub instruction  I.
        /// </summary>
        public static string SubInstructionI {
            get {
                return ResourceManager.GetString("SubInstructionI", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die II Launch CALRALIO and connect to your instrument. The physical connection is USB but logical connection is serial with a hardcoded speed (2400bps) similar to Sub instruction II.
        /// </summary>
        public static string SubInstructionII {
            get {
                return ResourceManager.GetString("SubInstructionII", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die IV Click start to go through the service routine similar to Sub instruction IV.
        /// </summary>
        public static string SubInstructionIII {
            get {
                return ResourceManager.GetString("SubInstructionIII", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die III Go to the instrument terminal mode (INT) similar to Sub instruction III.
        /// </summary>
        public static string SubInstructionIV {
            get {
                return ResourceManager.GetString("SubInstructionIV", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Software version of instrument similar to SW Version Instrument.
        /// </summary>
        public static string SWVersionInstrument {
            get {
                return ResourceManager.GetString("SWVersionInstrument", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die SW of modules similar to Software version modules.
        /// </summary>
        public static string SWVersionModules {
            get {
                return ResourceManager.GetString("SWVersionModules", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die The test sequence is freely selectable similar to The test sequence is freely selectable.
        /// </summary>
        public static string TheTestSequenceIsFreeSelectable {
            get {
                return ResourceManager.GetString("TheTestSequenceIsFreeSelectable", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Type similar to DTNR Instrument.
        /// </summary>
        public static string Type {
            get {
                return ResourceManager.GetString("Type", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Type module similar to Type modules.
        /// </summary>
        public static string TypeModules {
            get {
                return ResourceManager.GetString("TypeModules", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die When all tests are completed press the [service performed] button to create and transfer the PDF reports to the computer similar to When all tests are completed press the [service performed].
        /// </summary>
        public static string WhenAllTestsAreCompleted {
            get {
                return ResourceManager.GetString("WhenAllTestsAreCompleted", resourceCulture);
            }
        }
    }
}
