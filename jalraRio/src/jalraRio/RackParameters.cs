using System;
using System.IO;
using System.Reflection;
using System.Xml;
using System.Xml.Serialization;

namespace jalraRio
{
    /// <summary>
    /// contains all core rack parameters for basic X,Y,Z axis handling
    /// 
    /// properties 1 .. n must be stored at X, BeakerA and BeakerB channel
    /// NOTE: in the Function Option Board, BeakerB is CoverUp (currentlye there are Axis X and Z supported, only)
    /// 
    /// To get actual X,Y,Z steps per beaker, call: shiftRackParametersFor_X(), 
    /// shiftRackParametersFor_Y(rowNr), respectively shiftRackParametersFor_Z(beakerHeight)
    /// 
    /// </summary>
    /// <param name="numerOfRows">rows to modify</param>
    /// <param name="radius_dmm">modify radius</param>
    /// <param name="numberOfBeakers">outer rows contain "numberOfBeakers[0]" and inner rows "numberOfBeakers[1..n]"</param>
    /// <param name="anglePerBeaker_milliDegree">deviation per beaker in milli°</param>
    /// <param name="angleOffset_milliDegree">rack X rotation offset in milli°</param>
    /// <param name="zHeight">Z Homeposition</param>
    public struct SRackParameters
    {
        /// <summary>
        /// number of rows
        /// </summary>
        public int numerOfRows;

        /// <summary>
        /// outer rows contain "numberOfBeakers[0]" and inner rows "numberOfBeakers[1..n]"
        /// </summary>
        public int[] numberOfBeakers;

        /// <summary>
        /// shortest distance from Rack center to front wall in decimeters
        /// </summary>
        public int[] radius_dmm;

        /// <summary>
        /// deviation per beaker in milli°
        /// </summary>
        public int[] anglePerBeaker_milliDegree;

        /// <summary>
        /// rack X rotation offset in milli°
        /// </summary>
        public int[] angleOffset_milliDegree;

        /// <summary>
        /// Z zero position 
        /// </summary>
        public int zHeight;

        /// <summary>
        /// beaker position detection tolerance in mm
        /// </summary>
        public int beakerTolerance;

        /// <summary>
        /// default beaker height in mm
        /// </summary>
        public uint defaultBeakerHeight;

        /// <summary>
        /// default beaker volume in ml
        /// </summary>
        public uint defaultBeakerVolume;

        public SRackParameters(int numerOfRows, int[] numberOfBeakers, int[] radius_dmm, int[] anglePerBeaker_milliDegree, int[] angleOffset_milliDegree, int zHeight, int beakerTolerance, uint defaultBeakerHeight, uint defaultBeakerVolume)
        {
            this.numerOfRows = numerOfRows;
            this.numberOfBeakers = numberOfBeakers;
            this.radius_dmm = radius_dmm;
            this.anglePerBeaker_milliDegree = anglePerBeaker_milliDegree;
            this.angleOffset_milliDegree = angleOffset_milliDegree;
            this.zHeight = zHeight;
            this.beakerTolerance = beakerTolerance;
            this.defaultBeakerHeight = defaultBeakerHeight;
            this.defaultBeakerVolume = defaultBeakerVolume;
        }
    }

    /// <summary>
    /// contains all rack parameters for X,Y,Z axis movements
    /// </summary>
    public static class RackParameters
    {
        /// <summary>
        /// Indexed by (int)EModernTimes_RackType in getRackParameter and the Z and beaker helpers,
        /// so every rack type value used must be below the array length. Replaced wholesale by
        /// importRackParametersFromXml.
        /// </summary>
        public static SRackParameters[] rackParameters = new SRackParameters[31]; // this are all available rackTypes

        /// <summary>
        /// The fields below are variants that getRackParameter returns instead of the
        /// rackParameters entry when the tower or head condition matches.
        /// </summary>
        public static SRackParameters rackParameters_RackSegment_100mL_250mL_B = new SRackParameters(); // 250 mL Rack/segment retrofit

        public static SRackParameters rackParameters_RackAliquotation_5_185_25mL = new SRackParameters(); // 25 mL Rack/segment retrofit with aliquotation head

        public static SRackParameters rackParameters_Rack_2_23_180mL_OneTower = new SRackParameters(); // changes for Rack_2_23_180mL_v2.0 // 180mL rack with one tower 

        public static SRackParameters rackParameters_Rack_4_69_80mL_OneTower = new SRackParameters(); // 80mL Rack_4_69_80mL_v2.0 rack with one tower

        public static SRackParameters rackParameters_RackMax_2_43_180mL_OneTower = new SRackParameters(); // 180mL MAX Rack_2_43_180mL_MAX_v2.0 rack with one tower

        public static SRackParameters rackParameters_RackMax_4_113_80mL_OneTower = new SRackParameters(); // 80mL MAX Rack_4_113_80mL_MAX_v2.0 rack with one tower

        public static SRackParameters rackParameters_RackMax_2_24_250mL_OneTower = new SRackParameters(); // 250mL MAX Rack_2_24_250mL_MAX_v2.0 rack with one tower

        public static SRackParameters rackParameters_Water_Rack_3_61_80mL_OneTower = new SRackParameters(); // 80mL Water vial rack(each vial individually inserted)

        /// <summary>
        /// Z conversion: 20 steps per 3 dmm. Example: 300 dmm * 20 / 3 = 2000 steps.
        /// </summary>
        private const int Z_DMM_TO_STEPS_FACTOR = 20;
        private const int Z_DMM_TO_STEPS_DIV = 3;

        /// <summary>
        /// Added to every Z target so the vial drops far enough to break the light beam.
        /// </summary>
        private const int BEAKER_DETECTION_LIGHT_INTERRUPTER_OFFSET = 10; // [dmm] constant offset (10mm) "how deep" the vial has to drop down to "cut" the light beam within the Interrupter
        /// <summary>
        /// The tower heights stay zero until importRackParametersFromXml succeeds.
        /// </summary>
        public static int TOWER_HEIGHT_100ML;
        public static int TOWER_HEIGHT_80ML;
        public static int TOWER_HEIGHT_25ML;
        public static int TOWER_HEIGHT_ALIQUOTATION;
        public const int RACK_PERIMETER_STEPS = 12840;
        public const int X_HOME_POSITION_STEPS = 178;

        public const int RACK_PERIMETER_STEPS_KF = 5220;
        public const int X_HOME_POSITION_STEPS_KF = 72;

        /// <summary>
        /// Loads rackparameters.xml from the folder of the executing assembly and overwrites all
        /// rack tables and tower heights. Returns false on any exception, leaving earlier values in
        /// place; the static fields are only assigned after Deserialize has returned.
        /// </summary>
        public static bool importRackParametersFromXml()
        {         
            // LoadXmlFilePath
            const string rackParameterXmlName = "rackparameters.xml";
            SRackParametersImportExport rackParameterFile = new SRackParametersImportExport();
            XmlReader reader = null;
            try
            {
                XmlSerializer serial = new XmlSerializer(rackParameterFile.GetType());
                reader = XmlReader.Create(Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), rackParameterXmlName));
                rackParameterFile = (SRackParametersImportExport)serial.Deserialize(reader);
                reader.Close();

                TOWER_HEIGHT_100ML = rackParameterFile.TOWER_HEIGHT_100ML;
                TOWER_HEIGHT_80ML = rackParameterFile.TOWER_HEIGHT_80ML;
                TOWER_HEIGHT_25ML = rackParameterFile.TOWER_HEIGHT_25ML;
                TOWER_HEIGHT_ALIQUOTATION = rackParameterFile.TOWER_HEIGHT_ALIQUOTATION;
                // This reference comes straight from the file, so its length is whatever the XML
                // holds; indexing by rack type can throw if entries are missing.
                rackParameters = rackParameterFile.rackParameters;
                rackParameters_Rack_2_23_180mL_OneTower = rackParameterFile.rackParameters_Rack_2_23_180mL_OneTower;
                rackParameters_Rack_4_69_80mL_OneTower = rackParameterFile.rackParameters_Rack_4_69_80mL_OneTower;
                rackParameters_RackAliquotation_5_185_25mL = rackParameterFile.rackParameters_RackAliquotation_5_185_25mL;
                rackParameters_RackMax_2_24_250mL_OneTower = rackParameterFile.rackParameters_RackMax_2_24_250mL_OneTower;
                rackParameters_RackMax_2_43_180mL_OneTower = rackParameterFile.rackParameters_RackMax_2_43_180mL_OneTower;
                rackParameters_RackMax_4_113_80mL_OneTower = rackParameterFile.rackParameters_RackMax_4_113_80mL_OneTower;
                rackParameters_RackSegment_100mL_250mL_B = rackParameterFile.rackParameters_RackSegment_100mL_250mL_B;
                rackParameters_Water_Rack_3_61_80mL_OneTower = rackParameterFile.rackParameters_Water_Rack_3_61_80mL_OneTower;

                return true;
            }
            catch (Exception ex)
            {
                // The base exception is read but not reported; the caller only sees false.
                var exc = ex.GetBaseException();
                if (reader != null)
                {
                    reader.Close();
                }
        }

            return false;
    }

        /// <summary>
        /// gets X,Y,Z rack data based on rackType parameter
        /// </summary>
        /// <param name="rackType"></param>
        /// <returns>SRackParameters</returns>
        public static SRackParameters getRackParameter(EModernTimes_RackType rackType, bool towerB_available, bool aliquotationHead)
        {
            // map TA rack incapable of TB onto TA rack for TB access
            if ((rackType == EModernTimes_RackType.eModernTimes_Rack_2_23_180mL) && (!towerB_available))
                return rackParameters_Rack_2_23_180mL_OneTower;

            if ((rackType == EModernTimes_RackType.eModernTimes_Rack_4_69_80mL) && (!towerB_available))
                return rackParameters_Rack_4_69_80mL_OneTower;

            if ((rackType == EModernTimes_RackType.eModernTimes_Rack_5_182_25mL) && (aliquotationHead))
                return rackParameters_RackAliquotation_5_185_25mL;

            if ((rackType == EModernTimes_RackType.eModernTimes_RackMax_2_43_180mL) && (!towerB_available))
                return rackParameters_RackMax_2_43_180mL_OneTower;

            if ((rackType == EModernTimes_RackType.eModernTimes_RackMax_4_113_80mL) && (!towerB_available))
                return rackParameters_RackMax_4_113_80mL_OneTower;

            if ((rackType == EModernTimes_RackType.eModernTimes_RackMax_2_24_250mL) && (!towerB_available))
                return rackParameters_RackMax_2_24_250mL_OneTower;

            if ((rackType == EModernTimes_RackType.eModernTimes_Water_Rack_3_61_80mL) && (!towerB_available))
                return rackParameters_Water_Rack_3_61_80mL_OneTower;

            // Fallback for every rack type without a matching variant.
            return rackParameters[(int)rackType];
        }

        /// <summary>
        /// coordinate correcting rounding in integer calculations 
        /// </summary>
        /// <param name="A">x</param>
        /// <param name="B">y</param>
        /// <returns>rounded result</returns>
        public static int DIV_ROUND(int A, int B) { return ((A + (B >> 1)) / B); }

        /// <summary>
        /// Converts a beaker angle in milli-degrees to X steps, measured back from the home
        /// position by one full perimeter. Example, non-KF: angle sum 3000 * (12840 / 120 = 107) =
        /// 321000, then / 3000 = 107, + 178 - 12840 = -12555.
        /// </summary>
        public static int CalcStepsX(int beakerIndex, int referenceOffsetAngle, int anglePerBeaker, int angleOffset, bool kfType)
        {
            int stepRot = kfType ? 2000 : 3000;  // shifted also for KF rack
            int angleRot = kfType ? 180 : 120;   // shifted also for KF rack
            int perimeterSteps = kfType ? RACK_PERIMETER_STEPS_KF : RACK_PERIMETER_STEPS; // shifted also for KF rack
            int homeSteps = kfType ? X_HOME_POSITION_STEPS_KF : X_HOME_POSITION_STEPS; // shifted also for KF rack

            // perimeterSteps / angleRot is integer division (12840 / 120 = 107, 5220 / 180 = 29),
            // so it is truncated before the multiply. The angle product can overflow int for very
            // large angle sums.
            int StepsX = DIV_ROUND((anglePerBeaker * beakerIndex + referenceOffsetAngle + angleOffset) * (perimeterSteps / angleRot), stepRot) + homeSteps - perimeterSteps;
            return StepsX;
        }

        /// <summary>
        /// Y steps from a radius in dmm. Example, pro: (1870 - 1000 - 70) * 20 / 3 + 0.5 = 5333.8,
        /// which gives 5333. The result is negative once the radius exceeds the max distance minus
        /// 70.
        /// </summary>
        private static int CalcStepsY(int decimillimeter, bool maxNotPro)
        {
            int maxDistanceToRack_dmm = 1870; //pro

            if (maxNotPro == true)
                maxDistanceToRack_dmm = 2570;  // max

            // The + 0.5 then cast rounds only for non-negative values; negative values truncate
            // toward zero.
            int stepsY = (int)(((maxDistanceToRack_dmm - decimillimeter - 70) * 20.0 / 3.0) + 0.5);
            return stepsY;
        }

        public static int getStepsAtBeakerOne(EModernTimes_RackType rackType, bool towerB_available, bool aliquotationHead, bool kfType)
        {
            SRackParameters parameters = getRackParameter(rackType, towerB_available, aliquotationHead);
            // The outer row's last beaker index is numberOfBeakers[0] - 1. The per-beaker angle is
            // also passed as the reference offset, which shifts the result by one beaker. Throws
            // if the arrays are empty.
            int stepsX = CalcStepsX(parameters.numberOfBeakers[0] - 1, parameters.anglePerBeaker_milliDegree[0], parameters.anglePerBeaker_milliDegree[0],
                parameters.angleOffset_milliDegree[0], kfType);
            return stepsX;
        }

        public static int getStepsAtRowOne(EModernTimes_RackType rackType, bool towerB_available, bool aliquotationHead, bool maxNotPro)
        {
            SRackParameters parameters = getRackParameter(rackType, towerB_available, aliquotationHead);

            int stepsY = CalcStepsY(parameters.radius_dmm[0], maxNotPro);
            return stepsY;
        }

        /// <summary>
        /// These lookups read rackParameters directly and ignore tower and aliquotation variants.
        /// Example: 23 outer beakers gives (23 + 1) / 2 = 12.
        /// </summary>
        public static int get180degreeBeaker(EModernTimes_RackType rackType)
        {
            SRackParameters parameters = rackParameters[(int)rackType];
            int a180BeakerNumber = (parameters.numberOfBeakers[0] + 1) / 2;
            return a180BeakerNumber;
        }

        public static int getLastBeakerOuterRow(EModernTimes_RackType rackType)
        {
            SRackParameters parameters = rackParameters[(int)rackType];
            int aLastBeakerNumber = parameters.numberOfBeakers[0];
            return aLastBeakerNumber;
        }

        // beakerHeight is given from Main App: Depending on Beaker volume:
        // nominal vial: 103.0mm - for 100 and 80 mL
        // nominal vial: 65.5mm for 25 mL
        public static int CalcStepsZatBeakerPosition(EModernTimes_RackType rackType, int beakerHeight, bool inclBeakerDetectionTol = false, bool inclPXOffset = false)
        {
            // stepsZ = (zHeight[dmm] - beakerHeight[dmm] + detection_offset[dmm] + detection_tolerance[dmm]) / stepsToDmm[dmm/step]

            SRackParameters parameters = rackParameters[(int)rackType];

            // Example: zHeight 2000 and beakerHeight 1030 gives 2000 - 1030 + 10 = 980 dmm.
            int fractionDmm = parameters.zHeight - beakerHeight + BEAKER_DETECTION_LIGHT_INTERRUPTER_OFFSET;

            if (inclBeakerDetectionTol)
                fractionDmm += parameters.beakerTolerance; // [dmm] if a beaker slightly taller than 103mm (e.g. manually filled )...

            if (inclPXOffset)
                fractionDmm += 50; // [dmm] ... VERY important for PX incl. its light gate

            // The same 70 dmm offset as in CalcStepsY is subtracted before conversion. Continuing
            // the example: (980 - 70) * 20 / 3 = 6066.7, which gives 6067 steps.
            int stepsZ = (int)(((fractionDmm - 70) * Z_DMM_TO_STEPS_FACTOR / (double)Z_DMM_TO_STEPS_DIV) + 0.5);

            return stepsZ;
        }

        /// <summary>
        /// Same depth as CalcStepsZatBeakerPosition but without the 70 dmm offset, the PX offset or
        /// the step conversion, so the two results are not interchangeable.
        /// </summary>
        public static int CalcDmmZatBeakerPosition(EModernTimes_RackType rackType, int beakerHeight, bool inclBeakerDetectionTol = false)
        {
            // dmmZ = (zHeight[dmm] - beakerHeight[dmm] + detection_offset[dmm] + detection_tolerance[dmm])

            SRackParameters parameters = rackParameters[(int)rackType];

            int dmmZ = parameters.zHeight - beakerHeight + BEAKER_DETECTION_LIGHT_INTERRUPTER_OFFSET;

            if (inclBeakerDetectionTol)
                dmmZ += parameters.beakerTolerance; // [dmm] if a beaker slightly taller than 103mm (e.g. manually filled )...

            return dmmZ;
        }

        /// <summary>
        /// Round trip is not exact: 1 dmm gives 7 steps, and 7 steps gives 1 dmm; 2 steps gives 0
        /// dmm.
        /// </summary>
        public static int DmmToSteps_Z(int dmm)
        {
            return (int)((dmm * Z_DMM_TO_STEPS_FACTOR / (double)Z_DMM_TO_STEPS_DIV) + 0.5);
        }

        public static int StepsToDmm_Z(int steps)
        {
            return (int)((steps * Z_DMM_TO_STEPS_DIV / (double)Z_DMM_TO_STEPS_FACTOR) + 0.5);
        }

        /// <summary>
        /// get number of vials
        /// </summary>
        /// <param name="rackType"></param>
        /// <param name="towerBAvailable">depends on tower availability</param>
        /// <returns>vials</returns>
        public static int getNumberOfVials(EModernTimes_RackType rackType, bool towerBAvailable = false, bool aliquotationHead = false)
        {
            // Sums all rows of the selected variant. A null numberOfBeakers throws.
            int[] rows = getRackParameter(rackType, towerBAvailable, aliquotationHead).numberOfBeakers;
            int i, numVials = 0;
            for (i = 0; i < rows.Length; i++)
                numVials += rows[i];
            return numVials;
        }
    };
}
